using UnityEngine;

/// <summary>
/// Loads screens for a ScreenDownloader, which references it in the Inspector.
/// </summary>
public class ScreenLoader : MonoBehaviour
{
    private const string LOG_TAG = "[ScreenLoader] ";
}
