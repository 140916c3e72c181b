/*
 * Shows or hides a target object depending on whether the current progression index lies in an
 * inclusive level range. The check runs whenever this widget is enabled or its owner calls
 * refresh.
 */
using UnityEngine;

public class WidgetLevelRequirement : MonoBehaviour
{
    #region Inspector
    [SerializeField] GameObject m_target;
    [SerializeField] int m_level_min;
    [SerializeField] int m_level_max;
    #endregion

    #region Methods
    public void refresh()
    {
        bool active = false;
        // A max below min, or a max that is not positive, means no requirement and always shows
        // the target; min 5 with max 10 shows it for indexes 5 through 10.
        if (m_level_max < m_level_min || m_level_max <= 0)
        {
            active = true;
        }
        else
        {
            active = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= m_level_min &&
                     MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex <= m_level_max;
        }

        NGUITools.SetActive(m_target, active);
    }
    #endregion

    #region Mono
    void OnEnable()
    {
        refresh();
    }
    #endregion
}
