using UnityEngine;

/// <summary>
/// Holds a camera transform field and no behaviour.
/// </summary>
public class LookAtCamera : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[LookAtCamera] ";

	private Transform _cameraTrans;
}
