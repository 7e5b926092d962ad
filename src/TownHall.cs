/*
 * Switches the town hall's building model and entrance to the current level, and pays that level's
 * coin reward after a pop animation. Every two seconds it moves helpers in and out to keep a fixed
 * number roaming. Helpers that walk into its trigger while it sits under a home raft are told to
 * visit.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TownHall : MonoBehaviour
{
	private void Start()
	{
		ConfigureForLevel(_level);
		StartCoroutine(MaintainRoamingHelperPopulation());
	}

	private void OnTriggerEnter(Collider other)
	{
		Helper helper = other.GetComponentInParent<Helper>();
		HomeRaft homeRaft = GetComponentInParent<HomeRaft>();
		// Ignores colliders with no Helper above them, helpers that have already visited, and a
		// town hall that is not under a home raft.
		if (helper == null || helper._pVisitedTownHall || homeRaft == null)
			return;

		// The visit tells the home raft, which pays for it.
		helper.VisitTownHall();
	}

	public void ConfigureForLevel(int level, bool anim = false)
	{
		// Out-of-range levels are clamped: with three building levels, 5 becomes 2 and -1 becomes
		// 0.
		_level = Mathf.Clamp(level, 0, _buildingLevels.Length - 1);
		for (int i = 0; i < _buildingLevels.Length; ++i)
		{
			_buildingLevels[i].SetActive(i == _level);
			// The entrance array may be shorter than the building levels, so missing entrances are
			// skipped.
			if (i < _entrance.Length)
				_entrance[i].SetActive(i == _level);
		}

		if (anim)
			StartCoroutine(LevelUpSequence());
	}

	public bool AllLevelsUnlocked()
	{
		return _level >= _buildingLevels.Length - 1;
	}

	public GameObject GetEntranceObj()
	{
		return _entrance[Mathf.Min(_level, _entrance.Length - 1)];
	}

	public int GetRewardForLevel(int level)
	{
		// With no rewards set this gives 0, and levels past the table reuse its last entry.
		return _rewardAmountLevels.Length == 0 ? 0 : _rewardAmountLevels[Mathf.Clamp(level, 0, _rewardAmountLevels.Length - 1)];
	}

	private IEnumerator MaintainRoamingHelperPopulation()
	{
		// Keeps HELPER_ROAM_HOME_RAFT_COUNT helpers about the home raft: extras go inside, and those
		// inside come out once their time is up and there is room.
		while (true)
		{
			yield return new WaitForSeconds(ROAM_CHECK_INTERVAL);
			int roaming = 0;
			Helper[] helpers = FindObjectsOfType<Helper>();
			foreach (Helper helper in helpers)
			{
				if (!helper._pIsAtTownHall)
					++roaming;
			}

			foreach (Helper helper in helpers)
			{
				// roaming is updated as helpers move, so with a limit of 3 and 5 roaming, only the
				// first two found go inside.
				if (!helper._pIsAtTownHall && roaming > GlobalDefines.HELPER_ROAM_HOME_RAFT_COUNT)
				{
					helper.EnterTownHall();
					--roaming;
				}
				else if (helper._pIsAtTownHall && roaming < GlobalDefines.HELPER_ROAM_HOME_RAFT_COUNT && Time.time >= helper._pLeaveTownHallTime)
				{
					helper.ExitTownHall();
					++roaming;
				}
			}
		}
	}

	private IEnumerator LevelUpSequence()
	{
		// The new building pops up, and the level's reward is paid out from the entrance.
		Transform building = _buildingLevels[_level].transform;
		Vector3 scale = building.localScale;
		building.localScale = Vector3.zero;
		building.DOScale(scale, LEVEL_UP_POP_TIME).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(LEVEL_UP_POP_TIME);
		// Only animated level changes pay the reward, and only once the pop has had time to
		// finish.
		CurrencyManager.AddCoin(GetEntranceObj().transform.position, GetRewardForLevel(_level));
	}

	private const string DEBUG_LOG_PREFIX = "[TownHall] ";

	private const float ROAM_CHECK_INTERVAL = 2f;

	private const float LEVEL_UP_POP_TIME = 0.5f;

	[SerializeField]
	private GameObject[] _buildingLevels;

	[SerializeField]
	private GameObject[] _entrance;

	[SerializeField]
	private int[] _rewardAmountLevels;

	public Transform _camTargetTransform;

	private int _level;
}
