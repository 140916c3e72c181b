/*
 * One level on the map. populate binds a level definition and fills its number, objective icon and
 * score tier. refresh picks buttons and lock displays by comparing the level index with the
 * current progression index. on_click runs a chain of checks (level not reached, level lock,
 * lives, pending level) and shows the first popup that applies, or else the level ready popup.
 */
using UnityEngine;

public class WidgetMapPip : MonoBehaviour
{
    #region Inspector
    [SerializeField] WidgetObjectiveIcon    m_widget_objective_icon;
    [SerializeField] WidgetScoreTier        m_widget_score_tier;

    [SerializeField] UIButton   m_button_active;
    [SerializeField] UIButton   m_button_completed;
    [SerializeField] UIButton   m_button_inactive;
    [SerializeField] UILabel    m_label_level;

    [SerializeField] GameObject m_display_level;
    [SerializeField] GameObject m_display_locked;
    [SerializeField] GameObject m_display_unlocked;

    /// <summary>
    /// Position along the map's Bezier path as a percentage from 0 to 100; BezierValue exposes it
    /// as 0 to 1, so 25 reads as 0.25.
    /// </summary>
    [SerializeField] [Range(0f, 100f)]
                     float      m_bezier_value;
    #endregion

    LevelDefinition m_level_definition;
    
    #region Properties
    public float BezierValue
    {
        get
        {
            return m_bezier_value / 100f;
        }
        set
        {
            // Writes take effect only in the editor outside play mode; at runtime the setter does
            // nothing.
            if (!Application.isPlaying && Application.isEditor)
            {
                m_bezier_value = value * 100f;
            }
        }
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Levels past the current progression index only show an unlock message with their display
    /// index.
    /// </summary>
    public void on_click()
    {
        // prompt to unlock
        if (m_level_definition.Index > MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, string.Format("Unlocks at Level {0}", m_level_definition.DisplayIndex));
            return;
        }

        // prep_level runs before the lock and lives checks; its effect is read back through
        // LevelLock and PendingLevel.
        MonoBehaviourSingleton<LevelManager>.Instance.prep_level(m_level_definition);

        // prompt to wait
        if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null)
        {
            // A lock with no time left ends the click without any popup.
            if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds > 0f)
            {
                MonoBehaviourSingleton<PopupManager>.Instance.get<PopupUnlockLevel>().show();
            }
            return;
        }

        // no lives
        if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.Lives, 1))
        {
            // At least one life is needed to continue.
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>().show();
            return;
        }

        // show level start popup
        if (MonoBehaviourSingleton<LevelManager>.Instance.PendingLevel == null)
        {
            // If prep_level left no pending level, an error popup shows the definition's text.
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", string.Format("Invalid data:\n\n{0}", m_level_definition.ToString()));
            return;
        }

        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
    }
    #endregion

    #region Methods
    public void populate(LevelDefinition level_definition)
    {
        if (level_definition == null)
        {
            NGUITools.SetActive(this, false);
            return;
        }

        NGUITools.SetActive(this, true);
        m_level_definition = level_definition;

        m_label_level.text = m_level_definition.DisplayIndex.ToString("N0");
        m_widget_objective_icon.populate(m_level_definition.LevelType);
        m_widget_score_tier.populate(m_level_definition.ScoreTier, false);
        
        refresh();
    }

    public void refresh()
    {
        if (m_level_definition == null)
            return ;

        // Exactly one button is active; with progression 7, level 7 is active, level 5 completed
        // and level 9 inactive.
        NGUITools.SetActive(m_button_active,    MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex == m_level_definition.Index);
        NGUITools.SetActive(m_button_completed, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >  m_level_definition.Index);
        NGUITools.SetActive(m_button_inactive,  MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex <  m_level_definition.Index);
        
        NGUITools.SetActive(m_display_level,    m_level_definition.LevelType != LevelType.UnlockLevel);
        // Unlock levels show as locked up to and including the current index, and as unlocked only
        // once passed.
        NGUITools.SetActive(m_display_locked,   m_level_definition.LevelType == LevelType.UnlockLevel && MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex <= m_level_definition.Index);
        NGUITools.SetActive(m_display_unlocked, m_level_definition.LevelType == LevelType.UnlockLevel && MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >  m_level_definition.Index);
        
        // The score tier gets priority only for the level equal to PreviousLevelDefinition.
        bool has_priority = m_level_definition == MonoBehaviourSingleton<LevelManager>.Instance.PreviousLevelDefinition;
        m_widget_score_tier.populate(m_level_definition.ScoreTier, has_priority);
    }
    #endregion
}
