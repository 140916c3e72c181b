/// <summary>
/// What a Facebook feed post shares; reported with the post to the metrics.
/// </summary>
public enum FeedPostType
{
	Invalid = -1,
	LevelComplete = 0,
}
