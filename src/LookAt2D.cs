/*
 * Each frame, turns the object about Z so its X axis points at the target, which defaults to the
 * player.
 */
using UnityEngine;

public class LookAt2D : MonoBehaviour
{

	public Transform lookAtTarget;
	public Vector3 rotationOffset;
	Transform thisTransform;
	public bool searchForDragon = true;
	public bool isLookingAtTarget = true;

	void Start()
	{
		thisTransform = transform;

		if(searchForDragon)
		{
			lookAtTarget = GameObject.FindWithTag("Player").transform;
		}
	}

	// Update is called once per frame
	void Update()
	{

		if(isLookingAtTarget)
		{
			Vector3 direction = lookAtTarget.position - thisTransform.position;
			direction.Normalize();
			// Atan2 gives the angle from +X, so a target straight above yields 90 degrees.
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			thisTransform.rotation = Quaternion.Euler(0, 0, angle);
			// The offset is added after the look rotation, letting sprites drawn facing another
			// way line up.
			thisTransform.localEulerAngles += rotationOffset;

		}
	}
}
