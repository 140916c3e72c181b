/*
 * Shows the objective icon for a level type. populate walks the inspector list and enables each
 * definition's display object only when its level type matches the given one, disabling all
 * others. If several definitions share the type, they all show. If none match, every icon is
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetObjectiveIcon : MonoBehaviour 
{
	#region Nested Classes

	[System.Serializable]
	private class ObjectiveIconDefinition
	{
		#region Private Serialized Variables

		[SerializeField] private LevelType m_level_type = LevelType.Invalid;
		
		[SerializeField] private GameObject m_display = null;

		#endregion

		#region Properties

		public LevelType LevelType
		{
			get { return m_level_type; }
		}

		public GameObject Display
		{
			get { return m_display; }
		}
		
		#endregion
	}

	#endregion

	#region Private Serialized Variables

	[SerializeField] private List<ObjectiveIconDefinition> m_definitions = null;

	#endregion

	#region Main Methods
	
	public void populate(LevelType level_type)
	{
		foreach (ObjectiveIconDefinition definition in m_definitions)
		{
			NGUITools.SetActive(definition.Display, definition.LevelType == level_type);
		}
	}
	
	#endregion
}
