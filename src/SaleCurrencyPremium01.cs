/*
 * Concrete premium-currency sale tagged by IAPSaleName; all behaviour comes from its base.
 */
using UnityEngine;

[IAPSaleName("SaleCurrencyPremium01")]
public class SaleCurrencyPremium01 : SaleCurrencyPremiumBase
{
}
