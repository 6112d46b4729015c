// Stand-in for the Unity engine, not the engine: scenes made by the builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int m_handle;
        public string name { get; internal set; }
    }

    /// <summary>
    /// A scene owns its root objects; children follow their root. Loads are done at once.
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<Scene> s_loaded = new List<Scene>();
        static Scene s_active;
        static int s_building;
        static int s_nextHandle;

        // The scene that objects made now belong to: the one being built, else the active one.
        internal static int NewObjectHandle
        {
            get { return s_building != 0 ? s_building : s_active.m_handle; }
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                Destroy(handle => handle != DontDestroyOnLoadHandle);
                s_loaded.Clear();
            }
            Scene scene = new Scene { m_handle = ++s_nextHandle, name = sceneName };
            s_loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
                s_active = scene;
            int outer = s_building;
            s_building = scene.m_handle;
            s_builders[sceneName]();
            s_building = outer;
        }

        // The newest loaded scene becomes the active one.
        public static void UnloadSceneAsync(Scene scene)
        {
            Destroy(handle => handle == scene.m_handle);
            s_loaded.RemoveAll(s => s.m_handle == scene.m_handle);
            s_active = s_loaded.LastOrDefault();
        }

        // Destroys the root objects, with their children, of the scenes that match.
        static void Destroy(Func<int, bool> match)
        {
            foreach (GameObject go in Host.s_objects)
            {
                if (go.transform.parent is null && match(go.m_scene))
                    Object.Destroy(go);
            }
        }

        internal static void Reset()
        {
            s_builders.Clear();
            s_loaded.Clear();
            s_active = new Scene();
            s_building = 0;
        }
    }
}
