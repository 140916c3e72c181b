// Stand-in for NGUI's UIButton: current names the button whose click is being handled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	static public UIButton current;
}
