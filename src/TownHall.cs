using System.Collections;
using UnityEngine;

public class TownHall : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
	}

	/// <summary>
	/// anim is optional and is false unless a caller passes it.
	/// </summary>
	public void ConfigureForLevel(int level, bool anim = false)
	{
	}

	public bool AllLevelsUnlocked()
	{
		return default(bool);
	}

	public GameObject GetEntranceObj()
	{
		return null;
	}

	public int GetRewardForLevel(int level)
	{
		return default(int);
	}

	private IEnumerator MaintainRoamingHelperPopulation()
	{
		return null;
	}

	private IEnumerator LevelUpSequence()
	{
		return null;
	}

	private const string DEBUG_LOG_PREFIX = "[TownHall] ";

	/// <summary>
	/// _buildingLevels, _entrance and _rewardAmountLevels are separate Inspector arrays. Nothing in
	/// the type ties their lengths together.
	/// </summary>
	[SerializeField]
	private GameObject[] _buildingLevels;

	[SerializeField]
	private GameObject[] _entrance;

	[SerializeField]
	private int[] _rewardAmountLevels;

	public Transform _camTargetTransform;

	private int _level;
}
