/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum SoundType
{
	/// <summary>
	/// Invalid is -1, the only negative value; every other member is zero or above.
	/// </summary>
	Invalid = -1,
	/// <summary>
	/// Variants of one sound count up from 00 by one, so ButtonAccept00 to ButtonAccept02 take 0, 1
	/// and 2.
	/// </summary>
	ButtonAccept00 = 0,
	ButtonAccept01 = 1,
	ButtonAccept02 = 2,
	/// <summary>
	/// Many kinds start on a multiple of ten, which leaves room for more variants: ButtonDismiss00
	/// is 10 and ButtonUnavailable is 20.
	/// </summary>
	ButtonDismiss00 = 10,
	ButtonUnavailable = 20,
	ButtonPowerUpToggle = 30,
	WidgetScoreTier00 = 50,
	WidgetMapPip = 60,
	LootCurrencyPremium00 = 100,
	LootPowerUp00 = 110,
	LootScore00 = 120,
	LootScore01 = 121,
	LootScore02 = 122,
	LootSpawn00 = 150,
	LootSpawn01 = 151,
	FlyoffCurrencyPremium00 = 200,

	/// <summary>
	/// From here, blank lines split the members into groups by hundreds: power-ups in the 300s,
	/// projectiles in the 400s, impacts in the 500s, murders in the 600s, events in the 700s,
	/// status effects in the 800s and music from 1000.
	/// </summary>
	PowerUpFireball = 300,
	PowerUpLightningBall = 310,
	PowerUpMagnetPaddle = 320,
	PowerUpSlowField = 330,
	/// <summary>
	/// The enter and exit variants sit right after their base sound, taking 331 and 332 after
	/// PowerUpSlowField at 330.
	/// </summary>
	PowerUpSlowFieldEnter = 331,
	PowerUpSlowFieldExit = 332,

	PowerUpCastSpell = 390,


	ProjectileEnemy00 = 400,
	ProjectileEnemy01 = 401,
	ProjectileMinotaurCrack = 420,
	ProjectileSlimeSpit = 425,
	ProjectileSpiderSpit = 426,
	ProjectileTurret00 = 450,
	ProjectileMagicMissle00 = 470,
	ProjectileMagicMissle01 = 471,

	ImpactDefault = 500,
	ImpactWorldEdge = 501,
	ImpactPaddle00 = 510,
	ImpactPaddle01 = 511,
	ImpactMetal00 = 520,
	ImpactMetal01 = 521,
	ImpactMetal02 = 522,
	ImpactStone00 = 530,
	ImpactStone01 = 531,
	ImpactStone02 = 532,
	ImpactWood00 = 540,
	ImpactWood01 = 541,
	ImpactWood02 = 542,
	ImpactLightning00 = 550,
	ImpactEnemy00 = 560,
	ImpactEnemy01 = 561,
	ImpactEnemy02 = 562,
	ImpactEnemy03 = 563,

	MurderDefault = 600,
	MurderDoomAll = 601,
	MurderChest00 = 610,
	MurderSwitch00 = 620,
	MurderExplosive00 = 630,
	MurderSquishy00 = 640,
	MurderShatter00 = 645,
	MurderLeaf00 = 650,
	MurderBranch00 = 655,
	MurderEnemy00 = 670,
	MurderEnemy01 = 671,
	MurderEnemy02 = 672,
	MurderEnemy03 = 673,
	MurderBoss00 = 680,

	EventBallLaunchedDefault = 700,
	EventBallLost = 710,
	EventCelebrationBall00 = 720,
	EventCelebrationExplosion00 = 730,
	EventFireworks00 = 740,
	EventFireworks01 = 741,
	EventVillagerCheer00 = 750,
	EventMinotaurYell = 760,
	EventSlimeYell = 765,

	StatusEffectSlowed00 = 800,
	StatusEffectStunned00 = 810,

	/// <summary>
	/// Music members step by ten from 1000, so 1010, 1020 and 1030 follow MusicFanfare00.
	/// </summary>
	MusicFanfare00 = 1000,
	MusicGameOver00 = 1010,
	MusicGameplay00 = 1020,
	MusicOverworld00 = 1030,
}
