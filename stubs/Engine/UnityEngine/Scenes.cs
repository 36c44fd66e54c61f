// Stand-in for UnityEngine.SceneManagement: the active scene's name, and LoadScene, which unloads the
// scene's objects (not those kept by DontDestroyOnLoad) and loads the layout src/Scenes/NAME at the
// end of the frame, as Unity does.
using Engine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.Scene_Name }; }

        public static void LoadScene(string sceneName) { Host.Request_Scene(sceneName); }
    }
}
