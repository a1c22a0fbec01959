/*
 * Prints "Gone!" when Unity reports that this object's renderer is no longer visible to any
 * camera.
 */
using UnityEngine;

public class ChildVisibility : MonoBehaviour {

    void OnBecameInvisible() {
        print("Gone!");
    }
}
