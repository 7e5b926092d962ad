using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Declares no instance fields. SnapToGrid is its only public entry point.
/// </summary>
public class TileSnapper : MonoBehaviour
{
	/// <summary> Rounds x and z to whole tiles; the height is kept. </summary>
	public void SnapToGrid()
	{
		Vector3 position = transform.position;
		position.x = Mathf.Round(position.x / GlobalDefines.TILE_SIZE) * GlobalDefines.TILE_SIZE;
		position.z = Mathf.Round(position.z / GlobalDefines.TILE_SIZE) * GlobalDefines.TILE_SIZE;
		transform.position = position;
	}

	private const string DEBUG_LOG_PREFIX = "[TileSnapper] ";
}
