// Plain stand-in for UnityEngine.SceneManagement: records the active scene's name. Loading a scene
// (on the next frame, or for LoadSceneAsync once allowSceneActivation is set after progress reached
// 0.9) destroys the previous scene's objects except DontDestroyOnLoad ones and raises sceneLoaded.
// Scenes themselves are not written: the new scene is empty unless a sceneLoaded handler builds it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly string scene_name;

        internal Scene(string scene_name)
        {
            this.scene_name = scene_name;
        }

        public string name
        {
            get { return scene_name ?? ""; }
        }
    }

    public static class SceneManager
    {
        static string active_scene = "";
        static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(active_scene);
        }

        /// The scene is loaded at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.progress_value = 0.9f;
            loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
            return operation;
        }

        // Called by Host.Tick at the start of each frame.
        internal static void process_loads()
        {
            foreach (KeyValuePair<string, AsyncOperation> load in loads.ToArray())
            {
                AsyncOperation operation = load.Value;
                if (operation.progress_value < 0.9f)
                {
                    operation.progress_value = 0.9f;
                    continue;
                }
                if (!operation.allowSceneActivation) continue;
                loads.Remove(load);
                Host.unload_scene();
                active_scene = load.Key;
                if (Host.buildScene != null) Host.buildScene(load.Key);
                operation.progress_value = 1f;
                operation.done = true;
                if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
            }
        }

        internal static void reset()
        {
            active_scene = "";
            loads.Clear();
            sceneLoaded = null;
        }
    }
}
