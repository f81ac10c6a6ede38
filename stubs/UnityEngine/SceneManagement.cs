// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the host's registered build functions.
// LoadScene happens at the end of the frame (at once when the host calls it between frames); an async load
// reports progress 0.9 until allowSceneActivation, then loads at the end of that frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;
        private readonly int index;
        internal readonly int handle;

        internal Scene(string name, int buildIndex, int handle)
        {
            sceneName = name;
            index = buildIndex;
            this.handle = handle;
        }

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return index; }
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Request(Engine.FindScene(sceneBuildIndex), sceneBuildIndex.ToString(), null);
        }

        public static void LoadScene(string sceneName)
        {
            Request(Engine.FindScene(sceneName), sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Request(Engine.FindScene(sceneBuildIndex), sceneBuildIndex.ToString(), new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Request(Engine.FindScene(sceneName), sceneName, new AsyncOperation());
        }

        private static AsyncOperation Request(Engine.SceneEntry entry, string label, AsyncOperation operation)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            Engine.RequestLoad(entry, operation);
            return operation;
        }

        // Each handler runs in turn; an exception is logged and the others still run.
        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
