using System.Collections;
using UnityEngine;

namespace CFW
{
    /// <summary>
    /// The root script of a scene that SceneService loads.
    /// </summary>
    public class SceneBase : MonoBehaviour
    {
        /// <summary>
        /// Declared inside the scene's class, whose name is the scene's name.
        /// </summary>
        public class SceneContext
        {
        }

        public virtual IEnumerator OnSceneLoaded(SceneContext context)
        {
            yield break;
        }
    }
}
