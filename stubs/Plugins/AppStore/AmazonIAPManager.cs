// Stands in for the Amazon in-app purchasing plug-in's event receiver, which the game only needs to
// exist in the scene on Amazon builds; purchases go through AppStoreBilling.
using UnityEngine;

public class AmazonIAPManager : MonoBehaviour
{
}
