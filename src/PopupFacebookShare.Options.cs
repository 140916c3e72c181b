/// <summary>
/// The post a share popup offers. The default value means nothing is pending.
/// </summary>
public partial class PopupFacebookShare
{
	#region Types
	public struct Options
	{
		public string PictureName;
		public string PostName;
		public string Description;
		public FeedPostType Type;
	}
	#endregion

	#region Attributes
	private Options m_options;
	#endregion

	#region Private Methods
	private void try_post_to_feed()
	{
		post_to_feed(m_options.PictureName, m_options.PostName, m_options.Description, m_options.Type);
	}
	#endregion
}
