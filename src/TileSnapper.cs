using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Declares no instance fields. SnapToGrid is its only public entry point.
/// </summary>
public class TileSnapper : MonoBehaviour
{
	public void SnapToGrid()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[TileSnapper] ";
}
