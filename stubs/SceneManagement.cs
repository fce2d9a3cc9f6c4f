// Unity engine stand-in: scenes by name. A scene's content is a builder that host/ registers;
// loads and unloads are carried out in the next frame.
using System.Linq;
using EngineStandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool IsValid() => data != null && Engine._loaded.Contains(data);
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine._loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine._loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Engine._loaded.FirstOrDefault(s => s.name == name));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestScene(true, sceneName);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.RequestScene(false, sceneName);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            Engine._active = scene.data;
            return true;
        }
    }
}
