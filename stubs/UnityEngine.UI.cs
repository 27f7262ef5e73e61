// A stand-in for the Unity engine's UnityEngine.UI, not Unity itself: the values the scripts set;
// the host prints them as text.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
