/*
 * Each frame, points this object at the main camera using an inverted up vector.
 */
using UnityEngine;

public class AlwaysFaceCamera : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        transform.LookAt(Camera.main.transform.position, -Vector3.up);
	}
}
