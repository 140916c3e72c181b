/*
 * Holds the fields that every saved world object shares: type, vitality, visual variant, grid
 * cell, resource id and horizontal flip. One constructor reads them from a live object and the
 * other copies another record. change_world_object_type later replaces type, vitality and id
 * together. The id is stored as a plain int and is wrapped in a ResourceID object only on its
 * first read.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldObjectSaveDataCommon
{
    [SerializeField]
    [HideInInspector]
    protected int m_resource_id = ResourceID.INVALID_ID;

    [SerializeField]
    [HideInInspector]
    protected int m_column = -1;

    [SerializeField]
    [HideInInspector]
    protected int m_row = -1;

    [SerializeField]
    protected bool m_flipped = false;

    [SerializeField]
    protected WorldObjectType m_world_object_type = WorldObjectType.Invalid;

    [SerializeField]
    protected Vitality m_vitality = Vitality.Invulnerable;

    [SerializeField]
    protected VisualVariant m_visaul_variant = VisualVariant.Invalid;

    /// <summary>
    /// Not serialized; the ResourceID getter builds it lazily from m_resource_id, and
    /// change_world_object_type replaces it.
    /// </summary>
    private ResourceID m_resource_id_object;

    public WorldObjectSaveDataCommon(WorldObjectBase world_object)
    {
        m_world_object_type = world_object.WorldObjectType;
        m_vitality = world_object.Vitality;
        m_visaul_variant = world_object.VisualVariant;
        // The cell at [0,0] supplies the saved column and row, so the object needs at least one
        // cell.
        m_column = world_object.Cells[0, 0].Column;
        m_row = world_object.Cells[0, 0].Row;
        m_resource_id = world_object.ResourceID;

        SpriteRenderer sprite_renderer = world_object.GetComponentInChildren<SpriteRenderer>();
        if (sprite_renderer != null)
        {
            // Only an exact x scale of -1 counts as flipped; without a child SpriteRenderer the
            // flag keeps its false default.
            m_flipped = sprite_renderer.transform.localScale.x == -1.0f;
        }
    }

    public WorldObjectSaveDataCommon(WorldObjectSaveDataCommon world_object_save_data)
    {
        m_world_object_type = world_object_save_data.WorldObjectType;
        m_vitality = world_object_save_data.Vitality;
        m_visaul_variant = world_object_save_data.VisualVariant;
        m_flipped = world_object_save_data.Flipped;
        m_column = world_object_save_data.Column;
        m_row = world_object_save_data.Row;
        m_resource_id = world_object_save_data.ResourceID.ID;
    }

    public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
    public Vitality Vitality { get { return m_vitality; } }
    public VisualVariant VisualVariant { get { return m_visaul_variant; } }
    public bool Flipped { get { return m_flipped; } }

    public ResourceID ResourceID
    {
        get
        {
            if (m_resource_id_object == null)
            {
                m_resource_id_object = new ResourceID(m_resource_id);
            }

            return m_resource_id_object;
        }
    }

    public int Column { get { return m_column; } }
    public int Row { get { return m_row; } }

    public void change_world_object_type(ResourceID resource_id, WorldObjectType world_object_type, Vitality vitality)
    {
        // An invalid request leaves every field unchanged. Otherwise the id, the cached id object,
        // the type and the vitality are all replaced together so they stay in step.
        if (world_object_type == WorldObjectType.Invalid ||
            resource_id == null ||
            !resource_id.IsValid)
        {
            return;
        }

        m_resource_id = resource_id.ID;
        m_resource_id_object = new ResourceID(resource_id);
        m_world_object_type = world_object_type;
        m_vitality = vitality;
    }
}
