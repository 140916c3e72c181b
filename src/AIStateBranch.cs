/*
 * Names one AI state an enemy may move to next and weights that choice for IWeightedObject
 * selection; the weight is a difficulty-scaled float rounded to an int, so 2.6 counts as 3.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class AIStateBranch : IWeightedObject
{
    [SerializeField] private AIStateType m_state_type = AIStateType.Invalid;

    [SerializeField] DynamicDifficultyFloat m_weight;

    public AIStateType AIStateType
    {
        get
        {
            return m_state_type;
        }
    }

    public List<DynamicDifficultyFloat> fetch_dynamic_dificulty_floats()
    {
        return new List<DynamicDifficultyFloat>() { m_weight };
    }

    public int Weight
    {
        get
        {
            return Mathf.RoundToInt(m_weight.Value);
        }
    }
} 
