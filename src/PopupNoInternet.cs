/*
 * Connectivity-error popup, shown when a web redirect starts while offline.
 */
using UnityEngine;

public class PopupNoInternet : PopupBase
{
}
