/*
 * Saves which dynamic table variant a world object uses. m_is_valid starts false and only the
 * constructor sets it, so only records made from a table entry report valid.
 */
using UnityEngine;
using System;

[Serializable]
public class WorldObjectSaveDataDynamicDifficulty
{
    [SerializeField]
    private DynamicWorldObjectTableVariant m_variant = DynamicWorldObjectTableVariant.Invalid;

    [SerializeField]
    [HideInInspector]
    private bool m_is_valid = false;

    public WorldObjectSaveDataDynamicDifficulty(DynamicWorldObjectTableEntryData table_entry_data)
    {
        m_variant = table_entry_data.DynamicWorldObjectTableVariant;
        m_is_valid = true;
    }

    public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant { get { return m_variant; } }

    public bool IsValid { get { return m_is_valid; } }
}
