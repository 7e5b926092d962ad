/*
 * Shows and hides scene objects by camera visibility. Static members register into a shared list
 * that Awake creates, and at start-up their positions and radii are copied once into a Unity
 * CullingGroup, whose state-change callback maps each event index back to its member. Dynamic
 * members live in a set and are tested every frame against the camera's frustum planes, with their
 * own flags tracking each change. A registration made before Awake is dropped by the null checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class CullingGroupManager : InitialisationObject
{
	private const string DEBUG_LOG_PREFIX = "[CullingGroupManager] ";

	/// <summary>
	/// A member's index in this list is its bounding-sphere index in the culling group, which is
	/// how OnStateChanged finds it.
	/// </summary>
	private static List<IStaticMember> _staticMembers;
	/// <summary>
	/// A set, so registering the same dynamic member twice keeps one entry.
	/// </summary>
	private static HashSet<IDynamicMember> _dynamicMembers;

	private CullingGroup _group;
	private Plane[] _planes;
	private Camera _camera;

	protected override void Awake()
	{
		base.Awake();
		_staticMembers = new List<IStaticMember>();
		_dynamicMembers = new HashSet<IDynamicMember>();
	}

	protected void Update()
	{
		// The camera is found when this step starts.
		if (_camera == null) return;

		if (_planes == null)
		{
			// The first pass allocates the six planes, and later frames refill the same array so
			// that no new array is made each frame.
			_planes = GeometryUtility.CalculateFrustumPlanes(_camera);
		}
		else
		{
			GeometryUtility.CalculateFrustumPlanes(_camera, _planes);
		}
		TestDynamicMembers();
	}

	protected override void OnDestroy()
	{
		if (_group != null)
		{
			_group.onStateChanged -= OnStateChanged;
			_group.Dispose();
			_group = null;
		}
		base.OnDestroy();
	}

	public override void startInitialising()
	{
		_group = new CullingGroup();
		_group.onStateChanged = OnStateChanged;
		_group.targetCamera = _camera;
		_group.SetBoundingDistances(new float[] { 500f });

		_camera = Camera.main;
		_group.targetCamera = _camera;
		if (_camera != null)
		{
			_planes = GeometryUtility.CalculateFrustumPlanes(_camera);
		}

		// The spheres are a snapshot: a static member that moves or registers after this point is
		// not read again.
		int count = _staticMembers.Count;
		BoundingSphere[] boundingSpheres = new BoundingSphere[count];
		for (int i = 0; i < count; i++)
		{
			IStaticMember member = _staticMembers[i];
			boundingSpheres[i] = new BoundingSphere(member._pCullingPosition, member._pCullingRadius);
		}

		_group.SetBoundingSpheres(boundingSpheres);
		_group.SetBoundingSphereCount(count);
	}

	public static void RegisterStaticCullingMember(IStaticMember member)
	{
		if (member == null || _staticMembers == null) return;
		_staticMembers.Add(member);
	}

	public static void RegisterDynamicCullingMember(IDynamicMember member)
	{
		if (member == null || _dynamicMembers == null) return;
		_dynamicMembers.Add(member);
	}

	public static void UnRegisterDynamicCullingMember(IDynamicMember member)
	{
		if (member == null || _dynamicMembers == null) return;
		_dynamicMembers.Remove(member);
	}

	private void OnStateChanged(CullingGroupEvent evt)
	{
		if (_group == null) return;

		int staticCount = _staticMembers != null ? _staticMembers.Count : 0;

		// An index past the static count is not a static member, so the event only triggers a
		// fresh dynamic test.
		if (evt.index < staticCount)
		{
			IStaticMember member = _staticMembers[evt.index];
			if (evt.isVisible)
			{
				if (!evt.wasVisible)
					member.OnVisible();
			}
			else
			{
				if (evt.wasVisible)
					member.OnInvisible();
			}
		}
		else
		{
			TestDynamicMembers();
		}
	}

	private void TestDynamicMembers()
	{
		if (_dynamicMembers == null) return;

		foreach (IDynamicMember member in _dynamicMembers)
		{
			if (member == null) continue;

			bool checkVisibilityResult;
			if (_camera != null && _planes != null)
			{
				// Tests the member's axis-aligned bounds against the frustum planes, and a box
				// that is partly inside counts as visible.
				checkVisibilityResult = GeometryUtility.TestPlanesAABB(_planes, member._pBounds);
			}
			else
			{
				// With no camera or planes the current flag is kept, so no member changes state.
				checkVisibilityResult = member._pIsVisible;
			}

			if (member._pIsVisible != checkVisibilityResult)
			{
				if (checkVisibilityResult)
				{
					member._pIsVisible = true;
					if (!member._pWasVisible)
						member.OnVisible();
				}
				else
				{
					member._pIsVisible = false;
					if (member._pWasVisible)
						member.OnInvisible();
				}

				// Copying the flag here gives the next transition check the right previous state.
				member._pWasVisible = member._pIsVisible;
			}
		}
	}

	public interface IStaticMember
	{
		Vector3 _pCullingPosition { get; }
		float _pCullingRadius { get; }
		void OnVisible();
		void OnInvisible();
	}

	public interface IDynamicMember
	{
		Bounds _pBounds { get; }
		bool _pIsVisible { get; set; }
		bool _pWasVisible { get; set; }
		void RegisterCullingMember();
		void UnRegisterCullingMember();
		void OnVisible();
		void OnInvisible();
	}
}
