using UnityEngine;

/// <summary>
/// The animator and moving flag are set in the Inspector. Awake and Update do nothing here.
/// </summary>
public class JetEngine_Controller : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Update()
	{
	}

	[SerializeField]
	private Animator _Animator;

	[SerializeField]
	private bool _isMoving;
}
