/*
 * Moves this object back and forth along x from its starting x.
 */
using UnityEngine;

public class DragnorbBob : MonoBehaviour
{
    Transform thisTransform;
    float startX;

    void Awake ()
    {
        thisTransform = this.GetComponent<Transform>();
        startX = thisTransform.position.x;
    }

	void Update ()
    {
        // PingPong climbs from 0 to 3 and back, so x moves from startX to startX + 3 and back,
        // taking three seconds each way.
        thisTransform.position = new Vector3(startX + Mathf.PingPong(Time.time, 3f), thisTransform.position.y, thisTransform.position.z);
	}
}
