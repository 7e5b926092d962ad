// Stand-in for UnityEngine.SceneManagement.Scene: the scene that the host loaded.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name) { _name = name; }

        public string name { get { return _name; } }
        public bool isLoaded { get { return _name != null && _name == EngineHost.ActiveSceneName; } }
        public bool IsValid() { return _name != null; }
    }
}
