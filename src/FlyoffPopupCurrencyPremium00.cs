/// <summary>
/// Premium-currency popup flyoff used when a screen is open.
/// </summary>
public class FlyoffPopupCurrencyPremium00 : FlyoffPlayerResource 
{
}
