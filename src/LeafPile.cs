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
}
