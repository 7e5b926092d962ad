using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds only a log prefix and an initialisation flag.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[LevelSelect] ";

	private bool _initialised;
}
