using UnityEngine;

/// <summary>
/// The animator and moving flag are set in the Inspector. The animator's isMoving follows the raft.
/// </summary>
public class JetEngine_Controller : MonoBehaviour
{
	private void Awake()
	{
		if (_Animator == null)
			_Animator = GetComponent<Animator>();
	}

	private void Update()
	{
		bool isMoving = GameManager._pRaft && GameManager.IsRaftMoving();
		if (isMoving == _isMoving)
			return;

		_isMoving = isMoving;
		_Animator.SetBool("isMoving", isMoving);
	}

	[SerializeField]
	private Animator _Animator;

	[SerializeField]
	private bool _isMoving;
}
