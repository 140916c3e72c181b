/*
 * Shows the Facebook panel in one of its states (connecting, login, login with reward, invite,
 * logout) and reacts to Facebook, network, save and premium-currency events. The buttons start the
 * login, logout and invite flows. Almost every event ends in refresh, which recomputes each
 * display from the logged-in flag and from whether the login reward was collected. A
 * premium-currency gain tagged as Facebook first plays flyoffs on whichever of the login screen or
 * settings popup is active and locks that screen's input. After the flyoff time it restores input,
 * refreshes, and asks the popup manager to dismiss all popups with the invite popup's show method.
 */
using UnityEngine;

public class WidgetFacebook : MonoBehaviour
{
    #region Inspector
    /// <summary>
    /// Holds the login reward amount with a plus sign and thousands separators; refresh sets it.
    /// </summary>
    [SerializeField] UILabel    m_label_currency_limited;
    [SerializeField] GameObject m_display_connecting;
    [SerializeField] GameObject m_display_invite;
    [SerializeField] GameObject m_display_login;
    [SerializeField] GameObject m_display_login_reward;
    [SerializeField] GameObject m_display_logout;

    /// <summary>
    /// Anchor that the premium-currency flyoffs start from.
    /// </summary>
    [SerializeField] Transform  m_flyoff_origin;
    #endregion

    #region Callbacks
    public void on_invite_click()
    {
        // Resets the animation that refresh plays when the highest friend count is above zero,
        // then opens the invite popup.
        UIHelper.reset(m_display_invite.animation);
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInvite>().show();
    }

    public void on_login_click()
    {
        // Without a connection only the no-internet popup appears and the panel keeps its current
        // state.
        if (!NetworkStateManager.isConnected)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
            return;
        }
        // Switches to the connecting display until a login complete or failed event calls refresh,
        // which always hides it again.
        NGUITools.SetActive(m_display_connecting, true);
        NGUITools.SetActive(m_display_login, false);
        NGUITools.SetActive(m_display_login_reward, false);
        MonoBehaviourSingleton<GCFacebookManager>.Instance.login();
    }

    public void on_logout_click()
    {
        MonoBehaviourSingleton<GCFacebookManager>.Instance.logout();
    }
    #endregion

    #region Event Handling
    void on_player_resource_currency_premium_changed_listener(int amount, int delta, PlayerResourceSource source)
    {
        // Handlers stay subscribed while inactive, so a hidden widget ignores the gain; gains from
        // other sources are ignored as well.
        if (!gameObject.activeInHierarchy || source != PlayerResourceSource.Facebook)
            return ;

        // show flyoffs
        float duration = 0f;
        // If neither the login screen nor the settings popup is active, duration stays 0, no input
        // is locked, and completion runs after a zero wait with no flyoffs.
        if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenLogin>())
        {
            MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().disable_input(this);
            // The flyoff call receives delta, the size of the gain, and returns how long the
            // flyoffs last; that value becomes the wait.
            duration =  MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyPremium>(delta, 0f, m_flyoff_origin, false);
        }
        else if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupSettings>())
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().disable_input(this);
            duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffPopupCurrencyPremium00>(delta, 0f, m_flyoff_origin, false);
        }

        // wait till flyoff is complete
        GameHelper.wait_to_call(this, on_flyoffs_complete, duration);
    }

    void on_flyoffs_complete()
    {
        refresh();
        // Which screen gets its input back is checked again here rather than remembered from when
        // input was disabled.
        if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenLogin>())
        {
            MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().enable_input(this);
        }
        else if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupSettings>())
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().enable_input(this);
        }
        // Passes the invite popup's show method to dismiss_all.
        MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInvite>().show);
    }

    void on_facebook_login_complete_listener()
    {
        // While the login reward display is still active, the refresh is left to
        // on_flyoffs_complete, which runs after a Facebook currency gain.
        if (m_display_login_reward.gameObject.activeSelf)
            return;

        refresh();
    }

    void on_facebook_login_failed_listener(string error)
    {
        refresh();
    }

    void on_facebook_logout_complete_listener()
    {
        refresh();
    }

    void on_initialize_complete_listener()
    {
        refresh();
    }

    /// <summary>
    /// The connected flag, like the success flag below, is ignored; refresh reads the current state
    /// itself.
    /// </summary>
    void on_network_connected_listener(bool connected)
    {
        refresh();
    }

    void on_load_game_state_finished_listener(bool success)
    {
        refresh();
    }
    #endregion

    #region Mono
    void OnEnable()
    {
        refresh();
    }

    /// <summary>
    /// Subscribed in Awake and released in OnDestroy, so handlers keep firing while the object is
    /// inactive; the currency listener guards on activeInHierarchy for that reason.
    /// </summary>
    void Awake()
    {
        GCFacebookManager.on_login_complete_event           += on_facebook_login_complete_listener;
        GCFacebookManager.on_login_failed_event             += on_facebook_login_failed_listener;
        GCFacebookManager.on_logout_complete_event          += on_facebook_logout_complete_listener;
        GCFacebookManager.on_initialize_complete_event      += on_initialize_complete_listener;
        NetworkStateManager.OnConnectedEvent                += on_network_connected_listener;
        SaveSystem.on_load_game_state_finished_event        += on_load_game_state_finished_listener;
        PlayerResource.on_currency_premium_changed_event    += on_player_resource_currency_premium_changed_listener;
    }

    /// <summary>
    /// Removes the same seven handlers added in Awake, so the static events stop calling a
    /// destroyed widget.
    /// </summary>
    void OnDestroy()
    {
        GCFacebookManager.on_login_complete_event           -= on_facebook_login_complete_listener;
        GCFacebookManager.on_login_failed_event             -= on_facebook_login_failed_listener;
        GCFacebookManager.on_logout_complete_event          -= on_facebook_logout_complete_listener;
        GCFacebookManager.on_initialize_complete_event      -= on_initialize_complete_listener;
        NetworkStateManager.OnConnectedEvent                -= on_network_connected_listener;
        SaveSystem.on_load_game_state_finished_event        -= on_load_game_state_finished_listener;
        PlayerResource.on_currency_premium_changed_event    -= on_player_resource_currency_premium_changed_listener;
    }
    #endregion

    void refresh()
    {
        // The connecting display set by on_login_click is always cleared here.
        NGUITools.SetActive(m_display_connecting, false);
        // Invite needs both the AB flag and a login; when logged out, the plain login display
        // shows once the reward is collected and the reward variant shows before that.
        NGUITools.SetActive(m_display_invite, ABVariables.FACEBOOK_INVITE_AVAILABILITY.Value && MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn);
        NGUITools.SetActive(m_display_login, !MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn && MonoBehaviourSingleton<SocialManager>.Instance.HasCollectedFacebookLoginReward);
        NGUITools.SetActive(m_display_login_reward, !MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn && !MonoBehaviourSingleton<SocialManager>.Instance.HasCollectedFacebookLoginReward);
        // Reads the invite display's state set on the line above, so the order matters: logged in
        // with invite shown hides logout, while logged in with invite off shows logout.
        NGUITools.SetActive(m_display_logout, MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn && (m_display_invite == null || !m_display_invite.activeSelf));
        // For example, a change amount of 1500 becomes "+1,500" under a culture that uses comma
        // group separators.
        m_label_currency_limited.text = "+" + MonoBehaviourSingleton<SocialManager>.Instance.FacebookLoginReward.ChangeAmount.ToString("N0");
        
        // Only the animation step needs the invite display; the toggles above have already run.
        if (m_display_invite == null)
            return ;
        
        if (MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount > 0)
        {
            m_display_invite.animation.Play();
        }
        else
        {
            UIHelper.reset(m_display_invite.animation);
        }
    }
}
