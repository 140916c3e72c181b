public enum LevelQuitSource
{
	Invalid = -1,
	LevelAbandoned = 0,
	LevelComplete = 1,
	LevelFailed = 2,
	LevelRetry = 3,
	/// <summary>
	/// The player's own quit, from the quit popup: the same value as LevelAbandoned.
	/// </summary>
	Manual = LevelAbandoned,
}
