/*
 * Sets y scale to 1 when the object moved left since last frame, and to -1 otherwise.
 */
using UnityEngine;

public class DragonflyBody : MonoBehaviour {
    float xDir;
    Vector3 prevPosition;
    Vector3 newScale;
	
	void Update () {
        xDir = prevPosition.x - transform.position.x;
        // A frame with no horizontal movement also counts as rightward.
        if (xDir > 0) {
            newScale = new Vector3(1, 1, 1);
        } else {
            newScale = new Vector3(1, -1, 1);
        }
        prevPosition = transform.position;

        transform.localScale = newScale;
	}
}
