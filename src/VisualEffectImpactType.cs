/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectImpactType
{
	/// <summary>
	/// Invalid is -1. Single impacts come first, then each material gets a block of ten.
	/// </summary>
	Invalid = -1,
	Default = 0,
	Leaves_00 = 1,
	Leaves_01 = 2,
	Melon_00 = 3,
	Melon_01 = 4,
	WorldEdge = 5,
	/// <summary>
	/// Rock uses 10-12 and Wood uses 20-21.
	/// </summary>
	Rock_00 = 10,
	Rock_01 = 11,
	Rock_02 = 12,
	Wood_00 = 20,
	Wood_01 = 21,
	Slime = 30,
	Meteor = 40,
	Anisotropic = 50,
	Treasure = 51,
	Boss_00 = 60,
	Boss_01 = 61,
	Boss_02 = 62,
	Boss_03 = 63,
	Minion_00 = 70,
	Minion_01 = 71,
	Rescue_00 = 80,

	/// <summary>
	/// Each biome has ten variants, suffixed AA to AJ. Mushroom is 90-99, Desert 100-109 and Tundra
	/// 110-119.
	/// </summary>
	Mushroom_AA = 90,
	Mushroom_AB = 91,
	Mushroom_AC = 92,
	Mushroom_AD = 93,
	Mushroom_AE = 94,
	Mushroom_AF = 95,
	Mushroom_AG = 96,
	Mushroom_AH = 97,
	Mushroom_AI = 98,
	Mushroom_AJ = 99,

	Desert_AA = 100,
	Desert_AB = 101,
	Desert_AC = 102,
	Desert_AD = 103,
	Desert_AE = 104,
	Desert_AF = 105,
	Desert_AG = 106,
	Desert_AH = 107,
	Desert_AI = 108,
	Desert_AJ = 109,


	Tundra_AA = 110,
	Tundra_AB = 111,
	Tundra_AC = 112,
	Tundra_AD = 113,
	Tundra_AE = 114,
	Tundra_AF = 115,
	Tundra_AG = 116,
	Tundra_AH = 117,
	Tundra_AI = 118,
	Tundra_AJ = 119,
}
