using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene for DefaultSceneLoader and reports when it has loaded, or, when asked, when the
/// scene's start-up has finished as well.
/// </summary>
public class SceneLoader
{
    private const string LOG_TAG = "[SceneLoader] ";

    public void Load (string sceneName, bool isAsync, bool isAdditive, Action onComplete, bool isWaitForSceneInit, bool isIgnoreScreenFlowInit)
    {
        // The new scene's start-up does not show its first screen while this load asks so.
        if (isIgnoreScreenFlowInit)
            ScreenFlowInit.DisableAll (this);

        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = null;
        onLoaded = (scene, mode) =>
        {
            if (scene.name != sceneName)
                return;

            SceneManager.sceneLoaded -= onLoaded;
            Debug.Log (LOG_TAG + "Loaded " + sceneName);

            if ((isWaitForSceneInit || isIgnoreScreenFlowInit) && InitialisationManager._pInstance != null)
                InitialisationManager._pInstance.StartCoroutine (WaitForSceneInit (onComplete, isIgnoreScreenFlowInit));
            else
                OnLoadComplete (onComplete, isIgnoreScreenFlowInit);
        };
        SceneManager.sceneLoaded += onLoaded;

        LoadSceneMode loadMode = isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single;
        if (isAsync)
            SceneManager.LoadSceneAsync (sceneName, loadMode);
        else
            SceneManager.LoadScene (sceneName, loadMode);
    }

    private IEnumerator WaitForSceneInit (Action onComplete, bool isIgnoreScreenFlowInit)
    {
        yield return new WaitUntil (() => InitialisationManager._pInstance._pIsFinished);

        OnLoadComplete (onComplete, isIgnoreScreenFlowInit);
    }

    private void OnLoadComplete (Action onComplete, bool isIgnoreScreenFlowInit)
    {
        if (isIgnoreScreenFlowInit)
            ScreenFlowInit.ReenableAll (this);

        onComplete?.Invoke ();
    }
}
