/*
 * Slides a block downward while it is active and snaps it back to its starting point whenever it
 * is disabled.
 */
using UnityEngine;

public class AreaTransitionBlockBehavior : MonoBehaviour {

    public Vector3 returnToPoint;
    public float transitionSpeed = 2f;

	// Use this for initialization
	void Start () {
        // Records the starting point before the object hides itself, so every later enable begins
        // from that point.
        returnToPoint = transform.position;
        gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.down * Time.deltaTime * transitionSpeed);
    }

    private void OnDisable()
    {
        transform.position = returnToPoint;
    }
}
