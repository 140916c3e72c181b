/// <summary>
/// A Facebook friend who plays the game.
/// </summary>
public class GCFacebookFriend
{
	#region Properties
	public string Id { get; private set; }
	public string Name { get; private set; }
	#endregion

	public GCFacebookFriend(string id, string name)
	{
		Id = id;
		Name = name;
	}
}
