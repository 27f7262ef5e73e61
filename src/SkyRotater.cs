/*
 * Spins the assigned transform about its forward axis by minus one degree per second.
 */
using UnityEngine;

namespace GGJ2019
{
    public class SkyRotater : MonoBehaviour
    {

        [SerializeField]
        private Transform transform;

        private void Update()
        {
            transform.Rotate(Vector3.forward, -Time.deltaTime);
        }

    }
}
