/*
 * Each frame moves this object to a target's position plus an offset, keeping its own coordinate
 * on locked axes, and can copy the target's rotation or force its up axis to world up.
 */
using UnityEngine;

public class DirectFollow : MonoBehaviour {

    public string objectToFind;
    public Vector3 offset;
    public bool mimicRotation;
	public bool lockX, lockY, lockZ, lockDefaultRotation;
    public GameObject objectToFollow;

    private Vector3 newPos;
    private Transform thisTransform;

    void Awake ()
    {
        thisTransform = this.GetComponent<Transform>();
    }

    // Only call FindWithTag once because it is called every frame and is a relatively heavy function/operation.
    void OnEnable ()
    {
        // With an empty tag, the target assigned in the inspector stays in place.
        if (objectToFind != string.Empty)
        {
            objectToFollow = GameObject.FindWithTag(objectToFind);
        }
    }

	void Update ()
    {
        //Always update the object's position
        newPos = objectToFollow.transform.position;

		if (lockX)
		{
			newPos.x = this.transform.position.x;
		}
		if (lockY)
		{
			newPos.y = this.transform.position.y;
		}
		if (lockZ)
		{
			newPos.z = this.transform.position.z;
		}

        thisTransform.position = newPos + offset;
        
        if (mimicRotation)
        {
            thisTransform.localEulerAngles = objectToFollow.transform.localEulerAngles;
        }

        if (lockDefaultRotation)
        {
            // This runs after the rotation copy, so it replaces that copy's tilt.
            thisTransform.up = Vector3.up;
        }
	}
}
