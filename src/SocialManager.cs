/*
 * Connects the Facebook wrapper to the game's saving, reward, resource and pause systems. setup()
 * subscribes to the wrapper's login and friends-loaded events and then starts it. The first
 * completed login grants a one-time reward, and a saved flag records that it was granted. Each
 * friends-list load raises a high-water mark of the friend count. A feed post pauses the world
 * until a success or failure callback unsubscribes its handlers and unpauses. save() and load()
 * persist the high-water mark, and Awake registers the singleton.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using DalraTec;

public class SocialManager : MonoBehaviourSingleton<SocialManager>
{
    #region Save keys

    private const string HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY = "SocialManager:HighestAppUserFriendCount";

    #endregion

    #region URLs

    private const string FACEBOOK_URL_BASE = null;
    private const string APP_URL_IOS = null;
    private const string APP_URL_AMAZON = null;
    private const string APP_URL_GOOGLE = "https://play.google.com/store/apps/details?id=com.dalratec.boa";
    private const string MARKET_URL_GOOGLE = "https://play.google.com/store/apps/details?id=com.dalratec.boa";

    #endregion

    private const string GAME_NAME = "TODO";
    
    private const string FACEBOOK_LOGIN_REWARD_SAVE_KEY = "Social::FacebookLoginReward";

    private const string FACEBOOK_SCOPE = "email,user_likes,publish_actions";

    /// <summary>
    /// The argument is the increase over the previous highest count, not the new total.
    /// </summary>
    public static event Action<int> on_highest_app_user_friend_count_changed_event;
    public static event Action<FeedPostType> on_post_to_feed_event;

    [SerializeField]
    private PlayerResourceChangeData m_facebook_login_reward;

    /// <summary>
    /// Changes go through the HighestAppUserFriendCount setter, which only lets it grow; load()
    /// writes it directly.
    /// </summary>
    private int m_highest_app_user_friend_count;

    #region Properties

    public string MarketURL
    {
        get
        {
            if (Platforms.IsiOS)
            {
                return APP_URL_IOS;
            }
            else if (Platforms.IsAmazon)
            {
                return APP_URL_AMAZON;
            }
            else
            {
                return MARKET_URL_GOOGLE;
            }
        }
    }

    public string AppPageURL
    {
        get
        {
            if (Platforms.IsiOS)
            {
                return APP_URL_IOS;
            }
            else if (Platforms.IsAmazon)
            {
                return APP_URL_AMAZON;
            }
            else
            {
                return APP_URL_GOOGLE;
            }
        }
    }
    
    public PlayerResourceChangeData FacebookLoginReward
    {
        get
        {
            return m_facebook_login_reward;
        }
    }

    /// <summary>
    /// The flag is stored in SaveSystem the moment it is set, so save() does not need to write it;
    /// it reads false until first set.
    /// </summary>
    public bool HasCollectedFacebookLoginReward
    {
        get
        {
            return SaveSystem.get_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, false);
        }
        private set
        {
            SaveSystem.set_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, value);
        }
    }

    public int HighestAppUserFriendCount
    {
        get
        {
            return m_highest_app_user_friend_count;
        }
        // Keeps the larger of the old and new values and fires the event only on growth. For
        // example, at 5, setting 3 leaves 5 and fires nothing, while setting 8 stores 8 and fires
        // with 3.
        private set
        {
            int prev_count = m_highest_app_user_friend_count;

            m_highest_app_user_friend_count = Mathf.Max(m_highest_app_user_friend_count, value);

            if (prev_count != m_highest_app_user_friend_count)
            {
                if (on_highest_app_user_friend_count_changed_event != null)
                {
                    on_highest_app_user_friend_count_changed_event(m_highest_app_user_friend_count - prev_count);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The listeners are attached before the wrapper's setup runs, so events that setup raises
    /// reach this class.
    /// </summary>
    public void setup()
    {
	    // Setup Facebook.
        GCFacebookManager.on_login_complete_event += on_login_complete_listener;
        GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;

        GCFacebookManager.Instance.setup();
    }
    
    public void send_app_request()
    {
        GCFacebookManager.Instance.send_app_request("Come play with me!",
                                                    "Invite friends to play " + GAME_NAME,
                                                    null);
    }

    public void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
    {
        // If any of the three strings is null or empty, the call does nothing: there is no post,
        // no pause and no event.
        if (!string.IsNullOrEmpty(picture_name) &&
            !string.IsNullOrEmpty(post_name) &&
            !string.IsNullOrEmpty(description))
        {
            Dictionary<string, string> entries = new Dictionary<string, string>();
            entries.Add("link", AppPageURL);
            entries.Add("picture",  FACEBOOK_URL_BASE + picture_name);
            entries.Add("name", post_name);
            entries.Add("caption", GAME_NAME);
            entries.Add("description", description);
            
            GCFacebookManager.Instance.post_to_feed(entries);

            // The pause is keyed on this object and is released in on_post_complete when either
            // callback arrives.
            Main.pause_world(this);

            // These handlers are attached for each post and detached in on_post_complete, so they
            // do not build up across posts.
            GCFacebookManager.on_feed_post_failed_event += on_post_to_feed_failed_listener;
            GCFacebookManager.on_feed_post_successful_event += on_post_to_feed_successful_listener;
            
            // Subscribers hear that a post was requested, not whether it succeeded.
            if (on_post_to_feed_event != null)
            {
                on_post_to_feed_event(type);
            }
        }
    }

    //
    //SAVE AND LOAD
    //

    public void save()
    {
        SaveSystem.set_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, HighestAppUserFriendCount);
    }

    public void load()
    {
        // Writing the field directly skips the setter's max check and change event, so the loaded
        // value replaces the current one outright.
        m_highest_app_user_friend_count = SaveSystem.get_int(HIGHEST_APP_USER_FRIEND_COUNT_SAVE_KEY, 0);
    }

    //
    //PRIVATE
    //

	private void on_login_complete_listener()
    {
        // The saved flag makes the reward one-time across sessions; it is set before the resources
        // are added.
        if (!HasCollectedFacebookLoginReward)
        {
            HasCollectedFacebookLoginReward = true;
            PlayerResourceManager.Instance.add_amount(m_facebook_login_reward, PlayerResourceSource.Facebook);
        }
    }

    private void on_friends_loaded_listener()
    {
        Dictionary<string, GCFacebookFriend> friends = GCFacebookManager.Instance.Friends;

        // A null or empty friends list is ignored, so the stored high-water mark is left
        // unchanged.
        if (friends == null || friends.Count == 0)
        {
            return;
        }

        // The setter compares this count against the stored maximum.
        HighestAppUserFriendCount = friends.Count();
    }

    /// <summary>
    /// The error text is not used; failure and success share the same cleanup.
    /// </summary>
    private void on_post_to_feed_failed_listener(string error)
    {
        on_post_complete();
    }

    private void on_post_to_feed_successful_listener()
    {
        on_post_complete();
    }
    
    /// <summary>
    /// The handlers are detached first so later posts start with a fresh pair of handlers. The
    /// unpause matches the pause made with the same key in post_to_feed.
    /// </summary>
    private void on_post_complete()
    {
        GCFacebookManager.on_feed_post_failed_event -= on_post_to_feed_failed_listener;
        GCFacebookManager.on_feed_post_successful_event -= on_post_to_feed_successful_listener;
        
        Main.unpause_world(this);
    }

    #region MonoBehaviour

    private void Awake()
    {    
        Instance = this;
    }

    #endregion
}
