/*
 * On any collision, subtracts 100 points and destroys whatever hit it.
 */
using UnityEngine;

namespace GGJ2019
{
    public class Saucer : MonoBehaviour
    {

        private void OnCollisionEnter(Collision obj)
        {
            ScoreService.Instance.AddScore(-100);
            Destroy(obj.gameObject);
        }

    }
}
