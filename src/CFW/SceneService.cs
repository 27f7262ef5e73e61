using UnityEngine;
using UnityEngine.SceneManagement;

namespace CFW
{
    /// <summary>
    /// Lives in the Bootstrap scene and loads the scene named after the class that declares the
    /// context, then runs that scene's OnSceneLoaded.
    /// </summary>
    public class SceneService : SingletonMonoBehaviour<SceneService>
    {
        /// <summary>
        /// Unloads every loaded scene but this service's own, then loads the context's scene.
        /// </summary>
        public void Move(SceneBase.SceneContext context)
        {
            for (var i = SceneManager.sceneCount - 1; i >= 0; i--)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene != this.gameObject.scene)
                {
                    SceneManager.UnloadSceneAsync(scene);
                }
            }
            this.Add(context);
        }

        /// <summary>
        /// Loads the context's scene on top of the loaded ones.
        /// </summary>
        public void Add(SceneBase.SceneContext context)
        {
            var name = context.GetType().DeclaringType.Name;
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
            foreach (var root in SceneManager.GetSceneByName(name).GetRootGameObjects())
            {
                var sceneBase = root.GetComponent<SceneBase>();
                if (sceneBase != null)
                {
                    StartCoroutine(sceneBase.OnSceneLoaded(context));
                }
            }
        }

        public void Remove(SceneBase scene)
        {
            SceneManager.UnloadSceneAsync(scene.gameObject.scene);
        }
    }
}
