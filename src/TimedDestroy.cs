/*
 * Destroys its object destroyTime seconds after it starts.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour {

    public float destroyTime = 1f;

    void Start () {
        Destroy (gameObject, destroyTime);
    }
}
