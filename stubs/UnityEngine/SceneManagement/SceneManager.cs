// A stand-in for Unity: scene loading. The host builds each scene through buildScene, as Unity would load a scene file.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Action<string> buildScene;
        static string active = "", pending;

        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static string TakePending()
        {
            string scene = pending;
            pending = null;
            return scene;
        }

        internal static void Build(string sceneName)
        {
            active = sceneName;
            buildScene(sceneName);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
        }
    }
}
