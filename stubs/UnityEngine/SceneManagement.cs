// Stand-in for UnityEngine.SceneManagement: scene loads take effect at the end of the frame and raise sceneLoaded for the host.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists in this stub; Unity also defines Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static string active = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(active);
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
            return EngineHost.pendingOp = new AsyncOperation();
        }

        internal static void Loaded(string name)
        {
            active = name;
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
        }
        internal static void Reset() { active = ""; sceneLoaded = null; }
    }
}
