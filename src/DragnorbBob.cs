using UnityEngine;

public class DragnorbBob : MonoBehaviour
{
    Transform thisTransform;

    void Awake ()
    {
        thisTransform = this.GetComponent<Transform>();
    }

	void Update ()
    {
        thisTransform.position = new Vector3(Mathf.PingPong(Time.time, 3f), thisTransform.position.y, thisTransform.position.z);
	}
}
