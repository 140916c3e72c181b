// Stand-in for NGUI's UICenterOnChild. The game only fetches it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
