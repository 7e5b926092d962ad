using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene Loader for the game. This class is static as there should not be a reason to change it ingame.
/// </summary>
public static class DefaultSceneLoader
{
    private const string LOG_TAG = "[DefaultSceneLoader]";

    private static SceneLoader _instance;
    private static readonly string[] _scenesInBuildSettings;


    /// <summary>
    /// Build scene paths are read once, on first use of the class, and cached by build index.
    /// </summary>
    static DefaultSceneLoader()
    {
        _scenesInBuildSettings = new string[SceneManager.sceneCountInBuildSettings];

        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            _scenesInBuildSettings[i] = SceneUtility.GetScenePathByBuildIndex(i);
    }

    /// <summary>
    ///     Requests a transition to the given scene.
    /// </summary>
    /// <param name="sceneName">Name of scene to load to</param>
    /// <param name="isAsync">Load asynchronously</param>
    /// <param name="isAdditive">Additively show only</param>
    /// <param name="isReload">Indiscriminate reload (By default it will not change scenes if the target scene is already loaded)</param>
    /// <param name="onComplete">Optional callback once scene has loaded</param>
    /// <param name="isWaitForSceneInit">Waits for scene's init delegate to fire</param>
    public static bool LoadLevel (string sceneName, bool isAsync = true, bool isAdditive = false, bool isReload = false, Action onComplete = null, bool isWaitForSceneInit = false, bool isIgnoreScreenFlowInit = false)
    {
        // Unless isReload is set, a scene that is already active or loaded under this name is
        // refused, and false is returned.
        if (!isReload
         && (SceneManager.GetActiveScene ()
                         .name ==
                     sceneName ||
                 SceneManager.GetSceneByName (sceneName).isLoaded == true))
        {
            Debug.LogWarning (LOG_TAG +
                    "Trying to load scene that is already loaded! Switch to an explicit reload method if this is needed.");

            return false;
        }

        CheckCreateInstance ();

        if (IsInBuildSettings (sceneName) == false)
        {
            Debug.LogError (LOG_TAG + "Scene " + sceneName + " is not in the build settings.");

            return false;
        }

        _instance.Load (sceneName, isAsync, isAdditive, onComplete, isWaitForSceneInit, isIgnoreScreenFlowInit);

        return true;
    }

    /// <summary>
    ///     Clears open scenes.
    /// </summary>
    public static bool ClearScene (bool isAsync = true, Action onComplete = null)
    {
        // Leaves only the build's empty scene (GlobalDefines.EMPTY_SCENE_NAME) open.
        return LoadLevel ("Empty", isAsync, false, true, onComplete);
    }

    /// <summary>
    ///     Reloads the current level
    /// </summary>
    /// <param name="onComplete">Optional callback once scene has loaded</param>
    public static bool ReloadLevel (Action onComplete = null, bool isWaitForSceneInit = false, bool isIgnoreScreenFlowInit = false)
    {
        // Passing isReload true lets the active scene through the already-loaded check above;
        // reload is always async and single, not additive.
        return LoadLevel (SceneManager.GetActiveScene ().name, true, false, true, onComplete, isWaitForSceneInit, isIgnoreScreenFlowInit);
    }

    #region Utils

    private static void CheckCreateInstance ()
    {
        // Created lazily on the first call and then kept for the rest of the session.
        if (_instance == null)
            _instance =
                    new SceneLoader ();
    }

    private static bool IsInBuildSettings (string sceneName)
    {
        // The editor asks Unity directly; a player build compares file names without extension, so
        // "Assets/Scenes/Menu.unity" matches "Menu", case-sensitively.
        if (Application.isEditor == true)
        {
            if (Application.CanStreamedLevelBeLoaded (sceneName))
                return true;
        }
        else
        {
            for (int i = 0; i < _scenesInBuildSettings.Length; i++)
                if (sceneName == Path.GetFileNameWithoutExtension (_scenesInBuildSettings [i]))
                    return true;
        }

        return false;
    }

    #endregion
}
