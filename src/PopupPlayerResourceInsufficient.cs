/*
 * Popup type with no behaviour beyond PopupBase.
 */
using UnityEngine;

public class PopupPlayerResourceInsufficient : PopupBase 
{
}
