/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum LootTableVariant
{
	/// <summary>
	/// Invalid is -1, below every other member, so no value from zero up can be Invalid.
	/// </summary>
	Invalid = -1,
	/// <summary>
	/// Every member has an explicit value, so adding or moving a member does not change the numbers
	/// of the others.
	/// </summary>
	AirJet_1x1_VitalityThree = 12,
	Anisotropic_1x1_VitalityOne = 40,
	Anisotropic_2x2_VitalityOne = 50,
	/// <summary>
	/// Within one object and size, values rise by one per vitality step: Brick_1x1 runs 70, 71, 72
	/// for VitalityOne to VitalityThree.
	/// </summary>
	Brick_1x1_VitalityOne = 70,
	Brick_1x1_VitalityTwo = 71,
	Brick_1x1_VitalityThree = 72,
	/// <summary>
	/// Values can skip: Brick_2x2 starts at VitalityTwo with 81, and no member takes 80.
	/// </summary>
	Brick_2x2_VitalityTwo = 81,
	Brick_2x2_VitalityThree = 82,
	Enemy_1x1_VitalityOne = 90,
	Enemy_1x1_VitalityTwo = 91,
	Enemy_1x1_VitalityThree = 92,
	Enemy_1x1_VitalityFour = 93,
	Enemy_2x2_VitalityOne = 100,
	Enemy_2x2_VitalityTwo = 101,
	Enemy_2x2_VitalityThree = 102,
	Enemy_2x2_VitalityFour = 103,
	Explosive_1x1_VitalityOne = 110,
	Rescue_2x2_VitalityFive = 134,
	Spawner_1x1_VitalityOne = 140,
	Spawner_2x2_VitalityOne = 150,
	Switch_1x1_VitalityOne = 170,
	Switch_2x2_VitalityOne = 180,
	TreasureChest_1x1_VitalityOne = 190,
	TreasureChest_1x1_VitalityTwo = 191,
	TreasureChest_1x1_VitalityThree = 192,
	Turret_1x1_VitalityThree = 222,
	/// <summary>
	/// Members from 400 on carry no size or vitality in their names; the celebration balls take 400
	/// to 405 and the explosions 410 to 415.
	/// </summary>
	Celebration_Ball_A = 400,
	Celebration_Ball_B = 401,
	Celebration_Ball_C = 402,
	Celebration_Ball_D = 403,
	Celebration_Ball_E = 404,
	Celebration_Ball_F = 405,
	Celebration_Explosion_A = 410,
	Celebration_Explosion_B = 411,
	Celebration_Explosion_C = 412,
	Celebration_Explosion_D = 413,
	Celebration_Explosion_E = 414,
	Celebration_Explosion_F = 415,
	BossMinotaur_A = 500,
	BossMinotaur_B = 501,
	BossSlime_A = 510,
	BossSlime_B = 511,
	BossSpider_A = 520,
	BossSpider_B = 521,
	BossYeti_A = 530,
	BossYeti_B = 531,
	/// <summary>
	/// The single-letter members run from 1000 to 1025, one per letter from A to Z in order.
	/// </summary>
	A = 1000,
	B = 1001,
	C = 1002,
	D = 1003,
	E = 1004,
	F = 1005,
	G = 1006,
	H = 1007,
	I = 1008,
	J = 1009,
	K = 1010,
	L = 1011,
	M = 1012,
	N = 1013,
	O = 1014,
	P = 1015,
	Q = 1016,
	R = 1017,
	S = 1018,
	T = 1019,
	U = 1020,
	V = 1021,
	W = 1022,
	X = 1023,
	Y = 1024,
	Z = 1025,
}
