/*
 * Each frame, a body that dips below y = 0 is lifted back to 0 and stopped, so a thrown float
 * comes to rest on the surface.
 */
using UnityEngine;

public class FloatObject : MonoBehaviour {

    [SerializeField] private Rigidbody rigidbody;
    
    void Update () {
        
        var pos = gameObject.transform.position;

        if (pos.y < 0.0f) {
            rigidbody.velocity = Vector3.zero;
            gameObject.transform.position = new Vector3(pos.x, 0.0f, pos.z);
        }

    }
}
