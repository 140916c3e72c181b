/*
 * Builds an int-to-float lookup table from two inspector lists. One list gives explicit values per
 * index. The other gives index ranges in which each entry is the previous index's value times a
 * multiplier. Awake calls setup, which fills m_table, and get_value then reads it. Until setup has
 * run, m_table is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndexBasedFloat : MonoBehaviour
{
    [System.Serializable]
    private class DefinitionManual
    {
        [SerializeField] private int    m_index = 0;
        [SerializeField] private float  m_value = 0f;

        public int      Index   { get { return m_index; } }
        public float    Value   { get { return m_value; } }
    }

    [System.Serializable]
    private class DefinitionMultiplier
    {
        [SerializeField] private int    m_start         = 0;
        [SerializeField] private int    m_end           = 0;
        [SerializeField] private float  m_multiplier    = 0f;

        public int      Start       { get { return m_start; } }
        public int      End         { get { return m_end; } }
        public float    Multiplier  { get { return m_multiplier; } }
    }

    [SerializeField] private List<DefinitionManual> m_manual_definitions = null;
    [SerializeField] private List<DefinitionMultiplier> m_multiplier_definitions = null;

    private Dictionary<int, float> m_table = null;

    public float get_value(int index)
    {
        // An index with no table entry returns 0.
        float result = 0f;

        m_table.TryGetValue(index, out result);

        return result;
    }

    public void setup()
    {
        // Ranges are sorted by start so earlier ranges fill first, and a later range can continue
        // from the last value of an earlier one.
        m_multiplier_definitions.Sort((DefinitionMultiplier x, DefinitionMultiplier y) =>
        {
            return x.Start.CompareTo(y.Start);
        });

        m_table = new Dictionary<int, float>();

        foreach (DefinitionManual def in m_manual_definitions)
        {
            // When the same index appears more than once, the first manual entry wins.
            if (m_table.ContainsKey(def.Index))
            {
                continue;
            }
            m_table[def.Index] = def.Value;
        }

        foreach (DefinitionMultiplier def in m_multiplier_definitions)
        {
            for (int i = def.Start; i <= def.End; ++i)
            {
                if (m_table.ContainsKey(i))
                {
                    continue; // if there's a manual def for this index, continue to the next one
                }
                float prev_val = 0f;
                // An index whose predecessor has no value is skipped, so a range needs a value at
                // Start-1 to begin. Example: manual {0:10} with range 1..3 at x2 gives 20, 40, 80.
                // Adding a manual {2:5} gives 1→20, 2→5, 3→10.
                if (!m_table.TryGetValue(i - 1, out prev_val))
                {
                    continue;
                }
                m_table[i] = prev_val * def.Multiplier;
            }
        }
    }

    //
    // Monobehaviour
    //
    private void Awake()
    {
        setup();
    }
}
