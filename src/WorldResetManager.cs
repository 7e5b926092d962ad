using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating origin. Once the raft has gone _resetDistance along z, everything is moved back by the
/// raft's z: each registered IWorldResetMember moves itself, the loose world objects (characters,
/// havens, chests, coins, pickups, at the top or out of a pool) and the cameras are moved here.
/// </summary>
public class WorldResetManager : MirevexMonoSingleton<WorldResetManager>
{
	private const string DEBUG_LOG_PREFIX = "[WorldResetManager] ";

	[SerializeField]
	private float _resetDistance = 1000f;

	private readonly List<IWorldResetMember> _members = new List<IWorldResetMember>();

	/// <summary> Raised before anything moves; characters stop their navigation here. </summary>
	public static event Action _OnWorldResetBegin;

	/// <summary> Raised once everything has moved. </summary>
	public static event Action _OnWorldResetEnd;

	public void AddWorldResetMember(IWorldResetMember member)
	{
		if (!_members.Contains(member))
			_members.Add(member);
	}

	public void RemoveWorldResetMember(IWorldResetMember member)
	{
		_members.Remove(member);
	}

	private void LateUpdate()
	{
		Raft raft = GameManager._pRaft;
		if (raft && raft.transform.position.z >= _resetDistance)
			ResetWorld(raft.transform.position.z);
	}

	public void ResetWorld(float offset)
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Moving the world back by " + offset);
		_OnWorldResetBegin?.Invoke();

		Vector3 delta = Vector3.back * offset;
		foreach (IWorldResetMember member in _members.ToArray())
			member.ResetWorldPosition(offset);

		foreach (Component loose in FindObjectsOfType<Component>())
		{
			if ((loose.transform.parent == null || loose.transform.parent.GetComponent<PrefabPool>() != null) && loose.GetComponent<IWorldResetMember>() == null && (loose is CharacterBase || loose is SafeHaven || loose is Chest || loose is Coin || loose is ResourcePickup))
				loose.transform.position += delta;
		}

		GameManager.WarpCameras(delta);
		_OnWorldResetEnd?.Invoke();
	}
}
