public enum LevelQuitSource
{
	Invalid = -1,
	LevelAbandoned = 0,
	LevelComplete = 1,
	LevelFailed = 2,
	LevelRetry = 3,
	Manual = 4,
}
