/*
 * Saves an enemy's AI variant and waypoints. Both constructors copy the source's waypoints into
 * this record's own list instead of keeping the source list, so later edits to one list do not
 * change the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldObjectSaveDataEnemy
{
    [SerializeField]
    private List<IntVector2> m_waypoints = new List<IntVector2>();

    [SerializeField]
    private AIVariant m_ai_variant = AIVariant.Invalid;

    public WorldObjectSaveDataEnemy(WorldObjectSaveDataEnemy save_data)
    {
        m_ai_variant = save_data.AIVariant;
        m_waypoints.Clear();
        m_waypoints.AddRange(save_data.Waypoints);
    }

    public WorldObjectSaveDataEnemy(WorldObjectEnemy world_object)
    {
        m_ai_variant = world_object.AIVariant;
        m_waypoints.Clear();
        m_waypoints.AddRange(world_object.Waypoints);
    }

    public List<IntVector2> Waypoints { get { return m_waypoints; } }
    public AIVariant AIVariant { get { return m_ai_variant; } }
}
