// Stand-in for NGUI's UIToggle: the checked state.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
}
