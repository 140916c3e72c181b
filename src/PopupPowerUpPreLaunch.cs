/*
 * Power-up product popup using PopupPowerUpProduct's behavior with no changes.
 */
using UnityEngine;

public class PopupPowerUpPreLaunch : PopupPowerUpProduct
{
}
