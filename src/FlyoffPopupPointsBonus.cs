/// <summary>
/// Bonus points popup with the same particle handling as its base.
/// </summary>
public class FlyoffPopupPointsBonus : FlyoffPopupPoints 
{
}
