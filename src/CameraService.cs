/*
 * Each call toggles the second virtual camera's GameObject on or off, based on its current
 * activeInHierarchy; vcam1 is left as is.
 */
using Cinemachine;
using UnityEngine;

namespace GGJ2019
{
    public class CameraService : MonoBehaviour
    {

        [SerializeField] private CinemachineVirtualCamera vcam1;

        [SerializeField] private CinemachineVirtualCamera vcam2;

        public void ChangeCamera()
        {

            var isActive = vcam2.gameObject.activeInHierarchy;
            vcam2.gameObject.SetActive(!isActive);

        }

    }
}
