/*
 * Rotates the transform each frame by rotationSpeed degrees per second around each local axis.
 */
using UnityEngine;

public class Spin : MonoBehaviour {

	public Vector3 rotationSpeed;
	Transform thisTransform;

	void Awake()
	{
		thisTransform = GetComponent<Transform>();
	}

	void Update () {
		thisTransform.localEulerAngles += (rotationSpeed * Time.deltaTime);
	}
}
