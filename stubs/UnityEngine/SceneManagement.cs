// Stand-in for UnityEngine.SceneManagement: the scenes that the host registered (the build's scenes,
// each a build action that creates its root objects) are loaded by name or index. A single load
// destroys the current scene's objects (not those kept with DontDestroyOnLoad); loads take effect at
// the start of the next frame, as the engine's do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name) { _name = name; }

        public string name { get { return _name; } }
        public bool isLoaded { get { return _name != null && EngineHost.LoadedScenes.Contains(_name); } }
        public bool IsValid() { return _name != null; }
        /// <summary>
        /// The roots of every loaded scene are returned here, not only this scene's, while Unity
        /// returns only the roots that belong to this scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return EngineHost.AllGameObjects().Where(g => g.transform.parent == null).ToArray(); }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { sceneLoaded = null; }

        public static int sceneCount { get { return EngineHost.LoadedScenes.Count; } }
        public static int sceneCountInBuildSettings { get { return EngineHost.Scenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(EngineHost.ActiveSceneName); }
        public static Scene GetSceneAt(int index) { return new Scene(EngineHost.LoadedScenes[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(EngineHost.LoadedScenes.Contains(name) ? name : null); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(EngineHost.Scenes[sceneBuildIndex].Key, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Action build = EngineHost.SceneBuild(sceneName);
            if (build == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            EngineHost.QueueLoad(() =>
            {
                if (mode == LoadSceneMode.Single) EngineHost.UnloadScene();
                string active = EngineHost.ActiveSceneName;
                EngineHost.LoadScene(sceneName, build);
                if (mode == LoadSceneMode.Additive && active != "") EngineHost.ActiveSceneName = active;
                sceneLoaded?.Invoke(new Scene(sceneName), mode);
                op.Complete();
            });
            return op;
        }
    }

    public static class SceneUtility
    {
        /// <summary>
        /// The path is always built from the registered name under a fixed folder here, while Unity
        /// returns the scene's real path in the build settings.
        /// </summary>
        public static string GetScenePathByBuildIndex(int buildIndex) { return "Assets/Scenes/" + EngineHost.Scenes[buildIndex].Key + ".unity"; }
    }
}
