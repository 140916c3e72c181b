/*
 * A scrollable list entry that shows one kingdom's map and moves the hero along its path. populate
 * returns any previous map to the pool and calls refresh, which loads a map from the UI cache or
 * the resource pool and restarts the map coroutine. That coroutine waits for the map screen to
 * load, then either plays a pending kingdom celebration or walks the hero from its last path
 * position to the current level's pip. After a walk, pending popups run, and if the hero moved,
 * the current pip is clicked once no popup or tutorial is active. The static s_pending_celebration
 * links the kingdom progression event to whichever instance shows that kingdom.
 */
using System.Collections;
using UnityEngine;

public class WidgetMapScrollable : WidgetScrollable
{
    KingdomDefinition m_kindom_definition;
    /// <summary>
    /// Shared by all instances: the progression event sets it to the previous kingdom, and it is
    /// cleared after that kingdom's celebration wait.
    /// </summary>
    static KingdomDefinition s_pending_celebration = null;

    #region Components
    WidgetMap       m_widget_map;
    Transform       m_transform;
    #endregion

    #region Hero
    /// <summary>
    /// Path positions from 0 to 1; -1 marks a newly populated entry whose start position has not
    /// been recorded yet.
    /// </summary>
    float                   m_hero_progress_previous;
    float                   m_hero_progress_current;
    #endregion

    #region Properties
    /// <summary>
    /// Assigned from outside; animate_hero_coroutine does nothing while it is null.
    /// </summary>
    public WidgetMapHero Hero
    {
        get;
        set;
    }

    public override ISortable Data
    {
        get { return m_kindom_definition; }
    }

    public bool IsMapLoaded
    {
        get
        {
            return m_widget_map != null;
        }
    }
    #endregion

    #region overrides
    public override void populate(object data)
    {
        m_kindom_definition = data as KingdomDefinition;
        if (m_kindom_definition == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        if (m_transform == null)
            m_transform = transform;

        // return map to pool
        if (m_widget_map != null)
        {
            // The old map is deactivated before it goes back to the pool.
            NGUITools.SetActive(m_widget_map, false);
            MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(m_widget_map);
        }
        m_widget_map = null;
        // The reset lets load_map seed both progress values from the current pip, placing the hero
        // there without a walk.
        m_hero_progress_previous = -1f;
        
        // Hides the hero only if this entry currently holds it.
        if (Hero != null && Hero.transform.parent == m_transform)
        {
            Hero.gameObject.SetActive(false);
        }

        // refresh
        refresh();
    }
    
    public override void refresh()
    {
        // Stopping first keeps an earlier refresh's celebration or walk from running alongside the
        // new one.
        StopAllCoroutines();
        if (m_widget_map == null)
        {
            load_map();
        }
        StartCoroutine(refresh_widget_map_coroutine());
    }
    #endregion

    #region Methods
    public WidgetMapPip get_pip(int absolute_index)
    {
        if (m_widget_map == null)
            return null;

        return m_widget_map.get_pip(absolute_index);
    }
    #endregion

    #region Helpers
    float get_bezier_value()
    {
        var pip = m_widget_map.get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        // -1 when the current progression index has no pip on this map, which
        // animate_hero_coroutine treats as nothing to do.
        return pip == null ? -1f : pip.BezierValue;
    }

    void load_map()
    {
        // Cached maps, inactive ones included, are searched first; if several match, the last one
        // found is kept.
        WidgetMap[] maps = UIManager.CacheRoot.GetComponentsInChildren<WidgetMap>(true);
        for (int i = 0; i < maps.Length; ++i)
        {
            if (maps[i].KingdomType != m_kindom_definition.KingdomType)
                continue;
            
            m_widget_map = maps[i];
            m_widget_map.transform.parent = m_transform;
            GameHelper.reset_locals(m_widget_map.transform);
        }

        if (m_widget_map == null)
        {
            // Otherwise creates a map from the kingdom's resource under this transform.
            m_widget_map = MonoBehaviourSingleton<ResourceManager>.Instance.create<WidgetMap>(m_kindom_definition.ResourceMap, m_transform);
        }
        
        if (m_widget_map == null)
            return ;
        
        m_widget_map.populate(m_kindom_definition);
        // Only right after populate are previous and current both set to the current pip, so the
        // first walk has zero length.
        if (m_hero_progress_previous == -1f)
        {
            m_hero_progress_previous = m_hero_progress_current = get_bezier_value();
        }
    }

    IEnumerator refresh_widget_map_coroutine()
    {
        m_widget_map.refresh();
        // Waits while the map screen is loading before celebrating or walking.
        while (ScreenMap.IsLoading || m_widget_map == null)
        {
            yield return new WaitForFixedUpdate();
        }

        // Celebrates only when this entry shows the kingdom set by the progression event, waiting
        // for the longer of the map node and hero clip durations; clearing the shared field
        // afterwards releases entries waiting in animate_hero_coroutine.
        if (s_pending_celebration == m_kindom_definition)
        {
            float delay = Mathf.Max(m_widget_map.show_celebration(), Hero.celebrate());
            yield return new WaitForSeconds(delay);

            // clear event data
            s_pending_celebration = null;
            yield break;
        }

        yield return StartCoroutine(animate_hero_coroutine());
    }

    IEnumerator animate_hero_coroutine()
    {
        if (Hero == null)
            yield break;
        
        // Waits while the hero celebrates or any instance has a celebration pending.
        while (Hero.IsCelebrating || s_pending_celebration != null)
        {
            yield return new WaitForFixedUpdate();
        }
        
        float bezier_value = get_bezier_value();
        if (bezier_value < 0f)
            yield break;
        
        // The start is the smaller of the new value and the last current one, so the hero never
        // walks backwards: 0.3 to 0.45 walks that span, while a drop to 0.2 starts and ends at
        // 0.2.
        m_hero_progress_previous = Mathf.Min(bezier_value, m_hero_progress_current);
        m_hero_progress_current  = bezier_value;
        
        m_widget_map.BezierPath.Target = Hero.transform;
        // Moves the shared hero under this entry; populate later hides it only if it is still
        // parented here.
        Hero.transform.parent = m_transform;
        Hero.gameObject.SetActive(true);
        
        var options = new BezierPath.Options();
            options.T_Start = m_hero_progress_previous;
            options.T_End = m_hero_progress_current;
            options.FaceNextPoint = true;
        options.OnFinishedEvent += Hero.on_path_finished_listener;
        options.OnFinishedEvent += on_hero_path_finished_listener;
        // The walking animation is hooked only when the start and end differ.
        if (m_hero_progress_previous != m_hero_progress_current)
        {                                                              
            options.OnPlayEvent += Hero.on_path_start;
        }
        m_widget_map.BezierPath.play(options);
    }

    IEnumerator click_next_pip_coroutine()
    {
        yield return new WaitForFixedUpdate();

        do
        {
            // After one fixed-update wait, polls every half second until no popup or tutorial is
            // active.
            yield return new WaitForSeconds(0.5f);
        }
        while (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active());

        var pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        if (pip == null)
            yield break;

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.WidgetMapPip);
        pip.on_click();
    }
    #endregion

    #region Event Handlers
    void on_hero_path_finished_listener()
    {
        // Runs after every hero path finish, whether the hero moved or not.
        PopupPowerUpUnlocked.check_status();
        PopupRateUs.check_status();
        MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();

        // Stops this entry's other coroutines; the current pip is clicked automatically only when
        // the hero actually moved.
        StopAllCoroutines();
        if (m_hero_progress_previous != m_hero_progress_current)
        {
            StartCoroutine(click_next_pip_coroutine());
        }
    }

    void on_kingdom_progression_listner(KingdomDefinition current, KingdomDefinition previous)
    {
        // let the widget know when the previous kingdom is receiving a celebration
        s_pending_celebration = previous;

        // A null current or previous kingdom ends here, after the pending celebration has been
        // set.
        if (current == null || previous == null)
            return ;

        // If this entry shows the current kingdom and its last level index is below the previous
        // kingdom's, the hero is placed at the path's end (1) with no walk.
        if (current.LevelIndexMax < previous.LevelIndexMax && current == m_kindom_definition)
        {
            m_hero_progress_current = m_hero_progress_previous = 1f;
        }
    }
    #endregion

    #region Mono
    void Awake()
    {
        KingdomManager.on_kingdom_progression_event += on_kingdom_progression_listner;
    }

    void OnDestroy()
    {
        KingdomManager.on_kingdom_progression_event -= on_kingdom_progression_listner;
    }
    #endregion
}
