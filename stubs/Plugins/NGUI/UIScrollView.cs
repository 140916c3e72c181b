// Stand-in for NGUI's UIScrollView. Dragging is off while the component is disabled.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
