using UnityEngine;

/// <summary>
/// Keeps facing the way the main camera faces, as a billboard does.
/// </summary>
public class LookAtCamera : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[LookAtCamera] ";

	private Transform _cameraTrans;

	private void Start()
	{
		_cameraTrans = Camera.main.transform;
	}

	private void LateUpdate()
	{
		transform.rotation = _cameraTrans.rotation;
	}
}
