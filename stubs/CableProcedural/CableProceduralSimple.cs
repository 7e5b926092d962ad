// Stand-in for the procedural cable asset's CableProceduralSimple: the player holds one for the hook's
// line; the game calls none of its members, and nothing is drawn here.
using UnityEngine;

public class CableProceduralSimple : MonoBehaviour
{
}
