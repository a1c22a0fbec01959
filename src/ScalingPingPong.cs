using UnityEngine;

/* Purpose: This ping-pongs the scale at a given speed up to a given amount
*/
public class ScalingPingPong : MonoBehaviour
{
    public float pingPongSpeed = 3;
    public float maxPing = 2;

    // Update is called once per frame
    void Update()
    {
        transform.localScale = new Vector3(Mathf.PingPong(Time.time * pingPongSpeed, maxPing), Mathf.PingPong(Time.time * pingPongSpeed, maxPing));
    }
}
