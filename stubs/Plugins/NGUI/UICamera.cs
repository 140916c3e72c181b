// Stand-in for NGUI's UICamera: the object under the pointer. No UI raycasts happen here, so it
// stays null unless the host sets it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static public GameObject hoveredObject;

	static public bool isOverUI
	{
		get { return hoveredObject != null; }
	}
}
