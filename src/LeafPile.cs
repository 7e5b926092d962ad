using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Exposes whether the trap is primed, and a save key only this class can assign.
/// </summary>
public class LeafPile : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[LeafPile] ";

	[SerializeField]
	private GameObject _dustCloudFX;

	[SerializeField]
	private GameObject _trapResetFX;

	[SerializeField]
	private GameObject _leavesFX;

	[SerializeField]
	private GameObject _leaves;

	[SerializeField]
	private NavMeshObstacle _hole;

	private Tile _tile;

	private float _trapTriggeredTimer;

	private float _pauseTime;

	private bool _trapPrimed;

	public string _pSaveKey { get; private set; }

	public bool _pPileTrapSet => _trapPrimed;

	private void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		_pSaveKey = _tile._pSaveKey + "_leafpile";
	}

	public void Initialise()
	{
		Load();
	}

	/// <summary> A primed pile hides its pit: a zombie walking on it falls in and dies. </summary>
	public void ZombieTrapped(Zombie zombie)
	{
		if (!_trapPrimed || zombie._pIsDead)
			return;

		SetTrapPrimed(false);
		zombie.Kill();
		if (_dustCloudFX != null)
			Instantiate(_dustCloudFX, transform.position, _dustCloudFX.transform.rotation, _dustCloudFX.transform.parent);
		Save();
	}

	/// <summary> Covers the pit with leaves again (a helper's job). </summary>
	public void PrimeTrap(bool doFX = true)
	{
		SetTrapPrimed(true);
		if (doFX && _trapResetFX != null)
			Instantiate(_trapResetFX, _trapResetFX.transform.position, _trapResetFX.transform.rotation, _trapResetFX.transform.parent);
		if (doFX && _leavesFX != null)
			Instantiate(_leavesFX, _leavesFX.transform.position, _leavesFX.transform.rotation, _leavesFX.transform.parent);
		Save();
	}

	public void DeleteSaveData()
	{
		PlayerPrefs.DeleteKey(_pSaveKey);
	}

	private void OnTriggerEnter(Collider other)
	{
		Zombie zombie = other.GetComponentInParent<Zombie>();
		if (other.CompareTag(GlobalDefines.TAG_ZOMBIE) && zombie != null)
			ZombieTrapped(zombie);
	}

	private void Load()
	{
		SetTrapPrimed(PlayerPrefs.GetInt(_pSaveKey, 0) == 1);
	}

	private void Save()
	{
		PlayerPrefs.SetInt(_pSaveKey, _trapPrimed ? 1 : 0);
	}

	/// <summary> The leaves show while primed; the open pit is an obstacle to walkers. </summary>
	private void SetTrapPrimed(bool primed)
	{
		_trapPrimed = primed;
		_leaves.SetActive(primed);
		if (_hole != null)
			_hole.enabled = !primed;
	}
}
