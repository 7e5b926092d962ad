/*
 * Drives a spike trap on a tile: when primed, it kills a zombie that enters its trigger, then
 * stays sprung until PrimeTrap is called again. Awake builds the save key from the parent Tile and
 * records the spikes' primed angle, so it must run before Initialise loads the saved state. The
 * primed flag is stored in PlayerPrefs as 1 or 0. While sprung, the NavMeshObstacle is enabled.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

using DG.Tweening;
using Input = UnityEngine.Input;
 
public class HBDTrap : MonoBehaviour
{
	#region trap properties
	#region serialized
	private const string DEBUG_LOG_PREFIX = "[HBDTrap] ";
	[SerializeField] private GameObject _dustCloudFX;
	[SerializeField] private GameObject _trapResetFX;
	[SerializeField] private GameObject _leavesFX;
	[SerializeField] private GameObject _spikes;
	[SerializeField] private NavMeshObstacle _obstruction;
	#endregion

	private Tile _tile;
	#endregion

	float _trapTriggeredTimer;
	float _pauseTime;
	bool _trapPrimed;
	float _trapAnimTime;
	/// <summary>
	/// This is the spikes' local x angle at Awake, used as the primed (down) pose. Triggering lerps
	/// from this angle to 0.
	/// </summary>
	float _trapStartAngle;

	public string _pSaveKey { get; private set; }

	public bool _pPileTrapSet => _trapPrimed;

	void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		// The key reuses the parent Tile's key, so that Tile must exist and have its key ready by
		// this point.
		_pSaveKey = _tile._pSaveKey + "_hbd";
		_trapStartAngle = _spikes.transform.localEulerAngles.x;
		_trapAnimTime = 0.2f;
	}

	public void Initialise()
	{
		Load();
	}

	public void ZombieTrapped(Zombie zombie)
	{
		// StartCoroutine runs TrapTriggered up to its first yield at once, so the trap is unprimed
		// before this returns. A second zombie in the same frame is therefore ignored.
		if (_trapPrimed && !zombie._pIsDead)
			StartCoroutine(TrapTriggered(zombie));
	}

	void Update()
	{
		// A primed trap keeps its spikes down.
		if (_trapPrimed)
			_spikes.transform.localRotation = Quaternion.Euler(_trapStartAngle, 0f, 0f);
	}

	public void PrimeTrap(bool doFX = true)
	{
		SetTrapPrimed(true);

		if (doFX)
		{
			if (_trapResetFX != null)
			{
				Instantiate(_trapResetFX, _trapResetFX.transform.position, _trapResetFX.transform.rotation, _trapResetFX.transform.parent);
			}

			if (_leavesFX != null)
			{
				Instantiate(_leavesFX, _leavesFX.transform.position, _leavesFX.transform.rotation, _leavesFX.transform.parent);
			}

			if (_dustCloudFX != null)
			{
				// The template is moved to the spikes only for this Instantiate. Afterwards it is
				// left at the trap's own position.
				_dustCloudFX.transform.position = _spikes.transform.position;
				Instantiate(_dustCloudFX, _dustCloudFX.transform.position, _dustCloudFX.transform.rotation, _dustCloudFX.transform.parent);
				_dustCloudFX.transform.position = transform.position;
			}
		}

		Save();
	}

	/// <summary>
	/// Springs the spikes up through the zombie, which dies. The trap stays sprung until a helper
	/// primes it again.
	/// </summary>
	IEnumerator TrapTriggered(Zombie zombie)
	{
		// The sprung state is saved before the kill.
		SetTrapPrimed(false);
		Save();
		zombie.Kill();
		if (_dustCloudFX != null)
			Instantiate(_dustCloudFX, _spikes.transform.position, _dustCloudFX.transform.rotation, _dustCloudFX.transform.parent);

		// With an animation time of 0.2, at 0.1s the fraction is 0.5, so a start angle of 60 gives
		// 30. The loop stops before the fraction reaches 1.
		for (_trapTriggeredTimer = 0f; _trapTriggeredTimer < _trapAnimTime; _trapTriggeredTimer += Time.deltaTime)
		{
			_spikes.transform.localRotation = Quaternion.Euler(Mathf.Lerp(_trapStartAngle, 0f, _trapTriggeredTimer / _trapAnimTime), 0f, 0f);
			yield return null;
		}
		// Snaps to exactly 0 after the lerp loop ends short of it.
		_spikes.transform.localRotation = Quaternion.identity;
	}
	
	public void DeleteSaveData()
	{
		PlayerPrefs.DeleteKey(_pSaveKey);
	}

	void Load()
	{
		// A missing key defaults to 0, so the trap then stays sprung.
		if (PlayerPrefs.GetInt(_pSaveKey, 0) == 1)
		{
			// Rearms without effects when it was saved primed; PrimeTrap also saves again.
			PrimeTrap(false);
		}
	}

	void Save()
	{
		PlayerPrefs.SetInt(_pSaveKey, _trapPrimed ? 1 : 0);
	}

	void OnTriggerEnter(Collider other)
	{
		Zombie zombie = other.GetComponentInParent<Zombie>();
		// A hit needs both the Zombie tag on the collider and a Zombie component on it or a
		// parent.
		if (other.CompareTag(GlobalDefines.TAG_ZOMBIE) && zombie != null)
			ZombieTrapped(zombie);
	}

	void SetTrapPrimed(bool primed)
	{
		_trapPrimed = primed;
		// Sprung spikes block the way.
		if (_obstruction != null)
			_obstruction.enabled = !primed;
	}
}
