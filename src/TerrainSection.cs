/*
 * Gives a pooled terrain section its setup for each use. When taken from the pool, it joins the
 * world reset manager and marks every child Vegetation, inactive ones included, to stay active.
 * When returned, it leaves the manager and then releases and hides that vegetation. World resets
 * move it back along z by the given offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainSection : MonoBehaviour, PrefabPool.IPoolCallbacks, IWorldResetMember
{
	private const string DEBUG_LOG_PREFIX = "[TerrainSection] ";

	private List<Vegetation> _vegetation;

	private void AddVegetation()
	{
		_vegetation = new List<Vegetation>(GetComponentsInChildren<Vegetation>(includeInactive: true));
		_vegetation.ForEach(delegate(Vegetation x)
		{
			x.SetKeepVegetationActive(isKeepActive: true);
		});
	}

	private void ResetVegetation()
	{
		_vegetation.ForEach(delegate(Vegetation x)
		{
			x.SetKeepVegetationActive(isKeepActive: false);
			x.gameObject.SetActive(value: false);
		});
	}

	public void OnAllocatedFromPool()
	{
		RegisterWorldResetMember();
		AddVegetation();
	}

	public void OnInstantiated(PrefabPool pool)
	{
	}

	public void OnReturnToPool()
	{
		UnRegisterWorldResetMember();
		ResetVegetation();
	}

	public void RegisterWorldResetMember()
	{
		WorldResetManager._pInstance.AddWorldResetMember(this);
	}

	public void UnRegisterWorldResetMember()
	{
		if (WorldResetManager._pInstance)
		{
			WorldResetManager._pInstance.RemoveWorldResetMember(this);
		}
	}

	public void ResetWorldPosition(float offsetPosition)
	{
		// Vector3.back is (0,0,-1), so an offset of 100 moves a section at z 250 to z 150.
		transform.position += Vector3.back * offsetPosition;
	}
}
