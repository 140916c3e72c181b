/*
 * Plain popup with no behavior beyond what PopupBase provides.
 */
using UnityEngine;

public class PopupPurchaseFailed : PopupBase
{
}
