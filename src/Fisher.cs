/*
 * Moves the fishing float. StartFishing puts it back at local origin and tosses it forward;
 * PullFloat throws it toward the fisher along a 45° arc. ButtonCreateFish calls these on cast and
 * on reel-in.
 */
using UnityEngine;

namespace GGJ2019
{
    public class Fisher : MonoBehaviour
    {
        [SerializeField] private Transform fisher;
        [SerializeField] private GameObject floatObject;

        /// <summary>
        /// 釣りを開始
        /// </summary>
        public void StartFishing()
        {

            floatObject.transform.localPosition = new Vector3(0, 0, 0);
            var rigidbody = floatObject.GetComponent<Rigidbody>();
            // Clearing velocity first keeps earlier motion from adding to the throw; PullFloat
            // does the same.
            rigidbody.velocity = Vector3.zero;
            // An impulse times mass gives a velocity change of 10 upward and 10 along z.
            rigidbody.AddForce(new Vector3(0.0f, 10.0f, 10.0f) * rigidbody.mass, ForceMode.Impulse);

        }

        /// <summary>
        /// 釣竿を引く
        /// </summary>
        public void PullFloat()
        {

            var velocity = Calculater.CalculateVelocity(floatObject.transform.position, fisher.position, 45f);
            var rigidbody = floatObject.GetComponent<Rigidbody>();
            rigidbody.velocity = Vector3.zero;
            rigidbody.AddForce(velocity * rigidbody.mass, ForceMode.Impulse);

        }

    }
}
