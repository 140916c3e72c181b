/// <summary>
/// The store's offers and sales as data. An offer's name is its store product id. An offer tied to
/// a sale is flipped while that sale is active: the regular packs go off and their sale packs on.
/// </summary>
public static class IAPOfferConfiguration
{
	public class Offer
	{
		public readonly string Name;
		public readonly string Price;
		public readonly bool Enabled;
		public readonly string Sale;
		/// <summary>
		/// Action names, each followed by the value its action is initialized with.
		/// </summary>
		public readonly string[] Actions;

		public Offer(string name, string price, bool enabled, string sale, params string[] actions)
		{
			Name = name;
			Price = price;
			Enabled = enabled;
			Sale = sale;
			Actions = actions;
		}
	}

	const string SALE = "SaleCurrencyPremium01";
	const string CURRENCY_PREMIUM = "CurrencyPremium";

	/// <summary>
	/// Checked in this order; the first whose rule holds is the active sale.
	/// </summary>
	public static readonly string[] SALES = { SALE };

	public static readonly Offer[] OFFERS =
	{
		new Offer("CurrencyPremiumVariantOne",		"0.99",		true,	SALE,	CURRENCY_PREMIUM, "100"),
		new Offer("CurrencyPremiumVariantTwo",		"4.99",		true,	SALE,	CURRENCY_PREMIUM, "550"),
		new Offer("CurrencyPremiumVariantThree",	"9.99",		true,	SALE,	CURRENCY_PREMIUM, "1200"),
		new Offer("CurrencyPremiumVariantFour",		"19.99",	true,	SALE,	CURRENCY_PREMIUM, "2500"),
		new Offer("CurrencyPremiumVariantFive",		"49.99",	true,	SALE,	CURRENCY_PREMIUM, "6500"),
		new Offer("CurrencyPremiumVariantSix",		"99.99",	true,	SALE,	CURRENCY_PREMIUM, "14000"),
		new Offer("CurrencyPremiumSaleOne",			"0.99",		false,	SALE,	CURRENCY_PREMIUM, "150"),
		new Offer("CurrencyPremiumSaleTwo",			"4.99",		false,	SALE,	CURRENCY_PREMIUM, "825"),
		new Offer("CurrencyPremiumSaleThree",		"9.99",		false,	SALE,	CURRENCY_PREMIUM, "1800"),
		new Offer("CurrencyPremiumSaleFour",		"19.99",	false,	SALE,	CURRENCY_PREMIUM, "3750"),
		new Offer("CurrencyPremiumSaleFive",		"49.99",	false,	SALE,	CURRENCY_PREMIUM, "9750"),
		new Offer("CurrencyPremiumSaleSix",			"99.99",	false,	SALE,	CURRENCY_PREMIUM, "21000"),
		new Offer("CurrencyPremiumPackOne",			"2.99",		true,	null,	CURRENCY_PREMIUM, "500"),
	};
}
