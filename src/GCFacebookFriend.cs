/// <summary>
/// A Facebook friend who plays the game; the friends are counted by id.
/// </summary>
public class GCFacebookFriend
{
}
