// A stand-in for the Unity engine's UnityEngine.SceneManagement, not Unity itself: scenes are built
// by methods that the host registers by name, in place of Unity's scene files; loads are immediate.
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

    /// <summary>
    /// One load of a scene; loading it again makes a new Scene.
    /// </summary>
    public class Scene
    {
        public string name { get; internal set; }

        public bool isLoaded { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return GameObject.all.Where(i => i.scene == this && i.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();

        private static readonly List<Scene> loaded = new List<Scene>();

        internal static Scene building;

        public static int sceneCount => loaded.Count;

        /// <summary>
        /// Registers the method that makes a scene's objects, as the scene file would hold them.
        /// </summary>
        public static void Register(string name, Action layout)
        {
            layouts[name] = layout;
        }

        public static Scene GetSceneAt(int index) => loaded[index];

        public static Scene GetSceneByName(string name) => loaded.Find(i => i.name == name);

        /// <summary>
        /// Single replaces every loaded scene; Additive loads on top of them.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                loaded.ToList().ForEach(i => UnloadSceneAsync(i));
            }
            var scene = new Scene { name = name, isLoaded = true };
            loaded.Add(scene);
            building = scene;
            layouts[name]();
            building = null;
        }

        /// <summary>
        /// Unloads at once, destroying the scene's objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            scene.isLoaded = false;
            loaded.Remove(scene);
            foreach (var gameObject in GameObject.all.Where(i => i.scene == scene).ToArray())
            {
                Object.Destroy(gameObject);
            }
            return new AsyncOperation();
        }
    }
}
