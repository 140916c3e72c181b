/*
 * A pooled map prefab for one kingdom. On Awake it collects its pip and level requirement
 * children, then fills the pips with that kingdom's levels and maps absolute level indexes to
 * pips. show_celebration raises static start and complete events around a timed celebration node.
 * While inactive, the map destroys itself when a level setup starts, and OnDestroy removes that
 * subscription.
 */
using System;
using UnityEngine;

public class WidgetMap : MonoBehaviour, IPoolResource
{
    /// <summary>
    /// Identifies the kingdom of this prefab; WidgetMapScrollable matches it against the kingdom
    /// definition when reusing cached maps.
    /// </summary>
    [SerializeField] KingdomType    m_kingdom_type = KingdomType.Invalid;

                     KingdomDefinition m_kindom_definition;

    #region Inspector
    [SerializeField] BezierPath         m_hero_path;
    [SerializeField] Transform          m_celebration_center;
    [SerializeField] GameObject         m_celebration_node;
    [SerializeField] float              m_celebration_duration;
    #endregion

    #region Widgets
                     /// <summary>
                     /// Filled in Awake from child components, in the order SortingHelper returns
                     /// them.
                     /// </summary>
                     WidgetLevelRequirement[] m_widgets_level_requirement;
                     WidgetMapPip[]           m_widgets_map_pip;
    #endregion

    #region Event Handling
    public static event Action<WidgetMap> on_map_celebration_start_event;
    public static event Action<WidgetMap> on_map_celebration_complete_event;
    #endregion

    #region IPoolResource
    public int ResourceID { get; set; }
    #endregion

    #region Properties
    public KingdomType KingdomType
    {
        get
        {
            return m_kingdom_type;
        }
    }
    
    public BezierPath BezierPath
    {
        get
        {
            return m_hero_path;
        }
    }

    public Transform CelebrationCenter
    {
        get
        {
            return m_celebration_center.transform;
        }
    }
    #endregion

    #region Methods
    public void populate(KingdomDefinition kindom_definition)
    {
        if (kindom_definition == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(this, true);
        // Populating again with the same definition skips rebuilding the pips.
        if (m_kindom_definition == kindom_definition)
            return ;
        m_kindom_definition = kindom_definition;

        // populate pips
        var level_definitions = MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.FindAll(x => m_kindom_definition.contains_level_index(x.Index));
        // Pips are filled in weight order, and pips beyond the level count receive null, which
        // hides them; 12 pips for 10 levels leaves pips 10 and 11 hidden.
        SortingHelper.sort(level_definitions, SortType.Weight);
        for (int i = 0; i < m_widgets_map_pip.Length; ++i)
        {
            m_widgets_map_pip[i].populate(i < level_definitions.Count ? level_definitions[i] : null);
        }
    }

    public void refresh()
    {
        Array.ForEach(m_widgets_map_pip, x => x.refresh());
        Array.ForEach(m_widgets_level_requirement, x => x.refresh());
    }

    public WidgetMapPip get_pip(int absolute_index)
    {
        // The index is clamped to the full level list first, so an out-of-range index becomes the
        // first or last level before the kingdom check.
        absolute_index = Mathf.Clamp(absolute_index, 0, MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count - 1);
        if (!m_kindom_definition.contains_level_index(absolute_index))
            return null;

        // The local index is the offset from the kingdom's first level: with LevelIndexMin 20,
        // absolute index 23 gives pip 3.
        int local_index = absolute_index - m_kindom_definition.LevelIndexMin;
        if (!GameHelper.is_index_valid(m_widgets_map_pip, local_index))
            return null;

        return m_widgets_map_pip[local_index];
    }

    public float show_celebration()
    {
        // The start event fires before the node is shown; the returned duration lets callers wait
        // the same time as the completion callback.
        if (on_map_celebration_start_event != null)
        {
            on_map_celebration_start_event(this);
        }

        // animate node in
        NGUITools.SetActive(m_celebration_node, true);

        // wait
        GameHelper.wait_to_call(this, on_celebration_complete, m_celebration_duration);

        // return time
        return m_celebration_duration;
    }
    #endregion

    #region Event Handling
    void on_celebration_complete()
    {
        // animate node out
        NGUITools.SetActive(m_celebration_node, false);

        if (on_map_celebration_complete_event != null)
        {
            on_map_celebration_complete_event(this);
        }
    }

    void on_level_setup_start_listener()
    {
        // Only inactive maps, such as those deactivated before going back to the pool, are
        // destroyed when a level setup starts.
        if (gameObject.activeSelf)
            return ;
        GameHelper.destroy_object(this);
    }
    #endregion

    #region Mono
    void OnDestroy()
    {
        LevelManager.on_level_setup_start_event -= on_level_setup_start_listener;
    }

    void Awake()
    {
        m_widgets_map_pip = SortingHelper.get_sorted_component_list<WidgetMapPip>(this);
        m_widgets_level_requirement = SortingHelper.get_sorted_component_list<WidgetLevelRequirement>(this);
        LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
    }
    #endregion
}
