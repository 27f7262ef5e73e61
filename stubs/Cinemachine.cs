// A stand-in for the Unity engine's Cinemachine package, not Cinemachine itself: a virtual camera
// is shown while its object is active.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}
