/*
 * MonoBehaviour holding an Image and a Button as public fields Unity serializes; it adds no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;


public class TileSpawnerOption : MonoBehaviour
{

    #region Debugging

    private const string DEBUG_LOG_PREFIX = "[TileSpawnerOption] ";

    #endregion


    public Image _spawnerIconImg;
    public Button _spawnerButton;
}
