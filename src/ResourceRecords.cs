/*
 * Maps numeric resource ids to paths under Unity's Resources folder through one fixed table,
 * reached through a lazily created shared instance. Ids are grouped by kind: UI prefabs from 0,
 * icons from 100, gameplay pieces, projectiles, meteors, status visuals and maps from 200, levels
 * from 300 and world objects from 400. get_path is the only lookup, and it returns null rather
 * than throwing for a null or unknown id.
 */
using System.Collections.Generic;

/// <summary>
/// The record of assets: ResourceID to Resources path. A path's last segment is the prefab's name,
/// which for a prefab carrying a component is that component's type name.
/// </summary>
public class ResourceRecords
{
	#region Constants
	/// <summary>
	/// Keys must stay unique: a repeated key makes the initializer's Add throw while the type
	/// initializes, which breaks every lookup. Gaps are allowed, so ids such as 81 to 99, 241, 243
	/// to 249 and 404 have no entry and resolve to null. Existing numbers should not be given to
	/// other assets, because ResourceID fields serialized in the inspector store the bare number
	/// and would then point somewhere else.
	/// </summary>
	static readonly Dictionary<int, string> PATHS = new Dictionary<int, string>()
	{
		// UI prefabs, in UIPrefabReferences.setup order (0-80)
		{ 0, "UI/FlyoffPopupCurrencyPremium00" },
		{ 1, "UI/FlyoffPopupCurrencyPremium01" },
		{ 2, "UI/FlyoffScreenCurrencyPremium" },
		{ 3, "UI/FlyoffScreenLevelBall" },
		{ 4, "UI/FlyoffScreenLevelScore00" },
		{ 5, "UI/FlyoffScreenLevelScore01" },
		{ 6, "UI/FlyoffScreenLevelScore02" },
		{ 7, "UI/FlyoffTextDown" },
		{ 8, "UI/FlyoffTextDownPaddle" },
		{ 9, "UI/FlyoffTextUp" },
		{ 10, "UI/HUDBottom" },
		{ 11, "UI/HUDTop" },
		{ 12, "UI/PopupBootstrap" },
		{ 13, "UI/PopupCurrencyPremium" },
		{ 14, "UI/PopupFacebookConnected" },
		{ 15, "UI/PopupFacebookConnecting" },
		{ 16, "UI/PopupFacebookInfo" },
		{ 17, "UI/PopupFacebookInbox" },
		{ 18, "UI/PopupFacebookInvite" },
		{ 19, "UI/PopupFacebookSend" },
		{ 20, "UI/PopupGenericMessage" },
		{ 21, "UI/PopupLevelComplete" },
		{ 22, "UI/PopupLevelFailed" },
		{ 23, "UI/PopupLevelLose" },
		{ 24, "UI/PopupLevelObjective" },
		{ 25, "UI/PopupLevelReady" },
		{ 26, "UI/PopupLevelWon" },
		{ 27, "UI/PopupLives" },
		{ 28, "UI/PopupNoInternet" },
		{ 29, "UI/PopupOutOfBalls" },
		{ 30, "UI/PopupPaused" },
		{ 31, "UI/PopupPowerUpPreLaunch" },
		{ 32, "UI/PopupPowerUpPreLevel" },
		{ 33, "UI/PopupPowerUpTip" },
		{ 34, "UI/PopupPowerUpUnlocked" },
		{ 35, "UI/PopupPurchaseFailed" },
		{ 36, "UI/PopupPurchaseSuccessful" },
		{ 37, "UI/PopupQuitGame" },
		{ 38, "UI/PopupQuitLevel" },
		{ 39, "UI/PopupRateUs" },
		{ 40, "UI/PopupSettings" },
		{ 41, "UI/PopupSoClose" },
		{ 42, "UI/PopupSpecialOffer" },
		{ 43, "UI/PopupStoryProgression" },
		{ 44, "UI/PopupUnlockLevel" },
		{ 45, "UI/PopupUnlockLevelComplete" },
		{ 46, "UI/ScreenLogin" },
		{ 47, "UI/ScreenMap" },
		{ 48, "UI/Toaster" },
		{ 49, "UI/TutorialPowerUpExplosiveBarrel" },
		{ 50, "UI/TutorialPowerUpFireball" },
		{ 51, "UI/TutorialPowerUpLightningBall" },
		{ 52, "UI/TutorialPowerUpMagnetPaddle" },
		{ 53, "UI/TutorialPowerUpMeteorStorm" },
		{ 54, "UI/TutorialLevelTypeDestroyAll" },
		{ 55, "UI/TutorialLevelTypeDestroyBoss" },
		{ 56, "UI/TutorialLevelTypeDestroyMinions" },
		{ 57, "UI/TutorialLevelTypeDestroyTargets" },
		{ 58, "UI/TutorialLevelTypeRescueTargets" },
		{ 59, "UI/TutorialWorldObjectAirJet" },
		{ 60, "UI/TutorialWorldObjectAnisotropic" },
		{ 61, "UI/TutorialWorldObjectElemental" },
		{ 62, "UI/TutorialWorldObjectExplosive" },
		{ 63, "UI/TutorialWorldObjectLock" },
		{ 64, "UI/TutorialWorldObjectSpawnerMushroom" },
		{ 65, "UI/TutorialWorldObjectSpawnerDesert" },
		{ 66, "UI/TutorialWorldObjectSwitch" },
		{ 67, "UI/TutorialWorldObjectTurretDumbfire" },
		{ 68, "UI/TutorialWorldObjectTurretHoming" },
		{ 69, "UI/TutorialInputGesture" },
		{ 70, "UI/WidgetDebug" },
		{ 71, "UI/PopupConfirmation" },
		{ 72, "UI/PopupFacebookShare" },
		{ 73, "UI/PopupPlayerResourceOffer" },
		{ 74, "UI/PopupSaleCurrencyPremium" },
		{ 75, "UI/PopupStarterPack" },
		{ 76, "UI/PopupVideoNotReady" },
		{ 77, "UI/PopupWatchVideos" },
		{ 78, "UI/FlyoffPopupPoints" },
		{ 79, "UI/FlyoffPopupPointsBonus" },
		{ 80, "UI/FlyoffPowerUp" },
		// Product and power-up icons for UIHelper.attach_widget (100-111)
		{ 100, "UI/Icons/CurrencyPremium/WidgetIcon2D" },
		{ 101, "UI/Icons/LevelBalls/WidgetIcon2D" },
		{ 102, "UI/Icons/Lives/WidgetIcon2D" },
		{ 103, "UI/Icons/PowerUpExplosiveBarrel/WidgetIcon2D" },
		{ 104, "UI/Icons/PowerUpFireball/WidgetIcon2D" },
		{ 105, "UI/Icons/PowerUpMultiBall/WidgetIcon2D" },
		{ 106, "UI/Icons/PowerUpLightningBall/WidgetIcon2D" },
		{ 107, "UI/Icons/PowerUpMagnetPaddle/WidgetIcon2D" },
		{ 108, "UI/Icons/PowerUpMeteorStorm/WidgetIcon2D" },
		{ 109, "UI/Icons/PowerUpMagicMissile/WidgetIcon2D" },
		{ 110, "UI/Icons/PowerUpLevelBalls/WidgetIcon2D" },
		{ 111, "UI/Icons/PowerUpSlowField/WidgetIcon2D" },
		// Gameplay (200-203)
		{ 200, "Gameplay/Ball" },
		{ 201, "Gameplay/ProjectileTarget" },
		{ 202, "Gameplay/LootBase" },
		{ 203, "Levels/LevelLock" },
		// Projectiles by ProjectileType (210-226)
		{ 210, "Projectiles/Turret_00/ProjectileBase" },
		{ 211, "Projectiles/Turret_01/ProjectileBase" },
		{ 212, "Projectiles/Turret_02/ProjectileBase" },
		{ 213, "Projectiles/Turret_03/ProjectileBase" },
		{ 214, "Projectiles/Turret_04/ProjectileBase" },
		{ 215, "Projectiles/MinotaurCrack/ProjectileBase" },
		{ 216, "Projectiles/MinotaurCharge/ProjectileBase" },
		{ 217, "Projectiles/MinotaurReturn/ProjectileBase" },
		{ 218, "Projectiles/SlimeMinion/ProjectileBase" },
		{ 219, "Projectiles/SlimeSpit/ProjectileBase" },
		{ 220, "Projectiles/SpiderMinion/ProjectileBase" },
		{ 221, "Projectiles/SpiderWeb/ProjectileBase" },
		{ 222, "Projectiles/SpiderLeap/ProjectileBase" },
		{ 223, "Projectiles/SpiderReturn/ProjectileBase" },
		{ 224, "Projectiles/Snowball/ProjectileBase" },
		{ 225, "Projectiles/MagicMissile/ProjectileBase" },
		{ 226, "Projectiles/YetiIceBlock/ProjectileIceBlock" },
		// Meteors of the meteor storm (230-232)
		{ 230, "PowerUps/Meteor00/PowerUpMeteor" },
		{ 231, "PowerUps/Meteor01/PowerUpMeteor" },
		{ 232, "PowerUps/Meteor02/PowerUpMeteor" },
		// Status effect visuals: stun and slow (240, 242)
		{ 240, "StatusEffects/Stun/StatusEffectVisual" },
		{ 242, "StatusEffects/Slow/StatusEffectVisual" },
		// Kingdom maps by KingdomType (250-254)
		{ 250, "Maps/Forest/WidgetMap" },
		{ 251, "Maps/Mushroom/WidgetMap" },
		{ 252, "Maps/Desert/WidgetMap" },
		{ 253, "Maps/Tundra/WidgetMap" },
		{ 254, "Maps/ComingSoon/WidgetMap" },
		// Levels (300-303)
		{ 300, "Levels/Level01/LevelBase" },
		{ 301, "Levels/Level02/LevelBase" },
		{ 302, "Levels/Level03/LevelBase" },
		{ 303, "Levels/Level04/LevelBase" },
		// World objects by type and footprint (400-408)
		{ 400, "WorldObjects/Brick_1x1/WorldObjectBrick" },
		{ 401, "WorldObjects/Brick_1x2/WorldObjectBrick" },
		{ 402, "WorldObjects/Brick_2x1/WorldObjectBrick" },
		{ 403, "WorldObjects/Brick_2x2/WorldObjectBrick" },
		{ 405, "WorldObjects/Anisotropic_1x1/WorldObjectAnisotropic" },
		{ 406, "WorldObjects/Enemy_1x1/WorldObjectEnemy" },
		{ 407, "WorldObjects/BossSlime_3x3/WorldObjectBossSlime" },
		{ 408, "WorldObjects/BossSlimeDoppelganger_2x2/WorldObjectBossSlimeDoppelganger" },
	};
	#endregion

	#region Attributes
	/// <summary>
	/// Stays null until Instance is first read.
	/// </summary>
	static ResourceRecords s_instance;
	#endregion

	#region Properties
	/// <summary>
	/// Created on first read and kept for the life of the process; the class holds no per-instance
	/// state, and the table it reads is shared static data, so every caller gets the same answers.
	/// </summary>
	public static ResourceRecords Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new ResourceRecords();
			return s_instance;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// The Resources path of the id, or null when the id is none or unknown.
	/// </summary>
	public string get_path(ResourceID resource_id)
	{
		// Checks for null before reading ID, so a null handle returns null instead of throwing; an
		// invalid handle reads -1, which has no entry, so it also returns null. For example, 202
		// gives Gameplay/LootBase, a path without file extension, while 241 gives null, so callers
		// must handle null before loading.
		string path;
		return (resource_id != null && PATHS.TryGetValue(resource_id.ID, out path)) ? path : null;
	}
	#endregion
}
