/*
 * Sets a 2D object's z rotation from the mean of its current heading and the direction to its
 * target. While isMovingTowardsTarget is set, it also moves along its local forward axis each
 * frame.
 */
using UnityEngine;

public class ArcTowards2D : MonoBehaviour {

    public Transform targetTransform;
    public bool isMovingTowardsTarget = true;
    public float moveSpeed = 5f;
    public float rotationSpeed = 2f;

    private Transform thisTransform;

	// Use this for initialization
	void Awake () {
        thisTransform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
        Arc();
        Move();
	}

    void Arc()
    {
        // Skipped when the two positions match, because the offset would then be a zero vector
        // with no direction.
        if (targetTransform.position != thisTransform.position)
        {
            var lookAt = targetTransform.position - thisTransform.position;
            
            var directionOfMovement = Mathf.Atan2(thisTransform.forward.y, thisTransform.forward.x) * Mathf.Rad2Deg;

            var directionToTarget = Mathf.Atan2( lookAt.y, lookAt.x ) * Mathf.Rad2Deg; //direction the bullet needs to face to home

            var rotationValue = (directionToTarget + directionOfMovement) / 2;

            transform.rotation = Quaternion.AngleAxis(rotationValue, Vector3.forward);
        }
    }

    /// <summary>
    /// Movement can be paused with isMovingTowardsTarget while Arc keeps turning the object.
    /// </summary>
    void Move()
    {
        if (isMovingTowardsTarget)
        {
            thisTransform.position += thisTransform.forward * moveSpeed * Time.deltaTime;
        }
    }
}
