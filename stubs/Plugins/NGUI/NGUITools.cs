// Stand-in for NGUI's NGUITools (Tasharen Entertainment): the helpers the game calls, including the
// project's extra SetActive overloads. State only, no drawing.
using UnityEngine;

static public class NGUITools
{
	static public void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	static public void SetActive(Component component, bool state)
	{
		if (component != null)
		{
			SetActive(component.gameObject, state);
		}
	}

	static public void SetActive(GameObject[] gos, bool state)
	{
		if (gos == null)
		{
			return;
		}
		for (int i = 0; i < gos.Length; ++i)
		{
			SetActive(gos[i], state);
		}
	}

	static public void SetActive<T>(T[] components, bool state) where T : Component
	{
		if (components == null)
		{
			return;
		}
		for (int i = 0; i < components.Length; ++i)
		{
			SetActive(components[i], state);
		}
	}

	/// <summary>
	/// Sets the layer of the object and of its whole hierarchy.
	/// </summary>
	static public void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	static public T FindInParents<T>(GameObject go) where T : Component
	{
		return (go == null) ? null : FindInParents<T>(go.transform);
	}

	/// <summary>
	/// The first T on the transform itself or on one of its parents.
	/// </summary>
	static public T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}
}
