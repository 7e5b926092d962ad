using UnityEngine;

public class CullingGroupMember : MonoBehaviour, CullingGroupManager.IStaticMember
{
	private const string DEBUG_LOG_PREFIX = "[CullingGroupMember] ";

	/// <summary>
	/// This is the radius of the sphere around transform.position. It is read only when the manager
	/// builds its spheres.
	/// </summary>
	[SerializeField] private float _cullingRadius = 0.5f;
	private Renderer[] _renderers;

	public Vector3 _pCullingPosition
	{
		get { return transform.position; }
	}

	public float _pCullingRadius
	{
		get { return _cullingRadius; }
	}

	private void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Registers after every Awake of the scene, the manager's included, and before the manager builds
	/// its spheres when its start-up step begins.
	/// </summary>
	private void Start()
	{
		CullingGroupManager.RegisterStaticCullingMember(this);
	}

	public void OnInvisible()
	{
		if (_renderers != null)
		{
			foreach (var ren in _renderers)
			{
				if (ren != null)
					ren.enabled = false;
			}
		}
	}

	public void OnVisible()
	{
		if (_renderers != null)
		{
			foreach (var ren in _renderers)
			{
				if (ren != null)
					ren.enabled = true;
			}
		}
	}
}
