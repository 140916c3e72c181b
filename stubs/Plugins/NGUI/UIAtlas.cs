// Stand-in for NGUI's UIAtlas. The game only passes atlases around.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
