using UnityEngine;

namespace CFW
{
    /// <summary>
    /// Hands out the component of type T that woke last, so a scene loaded again hands out its new
    /// objects.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        public static T Instance { get; private set; }

        private void Awake()
        {
            Instance = (T)this;
        }
    }
}
