/// <summary>
/// A plain destructible brick that follows the default damage and death rules.
/// </summary>
public class WorldObjectBrick : WorldObjectBase
{
	#region Properties
	public override WorldObjectType WorldObjectType { get { return WorldObjectType.Brick; } }
	#endregion
}
