/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum SpriteSwapType
{
	/// <summary>
	/// Here Invalid is 0, not -1, so a default value reads as Invalid.
	/// </summary>
	Invalid = 0,
	MouthOpen = 1,
	MouthClose = 2,
	/// <summary>
	/// The eyes use 100-102, in the order open, partial, closed.
	/// </summary>
	EyesOpen = 100,
	EyesPartial = 101,
	EyesClosed = 102,

	Arms = 200,
	Legs = 300,
	Tail = 400,
	EyeWinkOpen = 500,
	EyeWinkPartial = 501,
	EyeWinkClosed = 502,
	/// <summary>
	/// The mouth talk shapes run 600-604.
	/// </summary>
	MouthTalkAH = 600,
	MouthTalkEEE = 601,
	MouthTalkFFF = 602,
	MouthTalkOH = 603,
	MouthTalkUH = 604,
}
