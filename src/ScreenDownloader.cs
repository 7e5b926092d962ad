using UnityEngine;

/// <summary> Loads a given screen prefab from the build asset bundles specified on the definitionsList.
/// Current definition being set on property setter will be instantiated. if one is already instantiated, the first
/// known instance of the definition will be destroyed before instantiating a new one. </summary>
public class ScreenDownloader : MonoBehaviour
{
    private const string LOG_TAG = "[ScreenDownloader] ";

    /// <summary>
    /// This field is private but serialized, so it is assigned in the Inspector and stays null
    /// until set there.
    /// </summary>
    [SerializeField] private ScreenLoader _loader;
}
