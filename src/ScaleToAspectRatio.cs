using UnityEngine;

public class ScaleToAspectRatio : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.localScale = new Vector3(Camera.main.aspect, 1f);
    }
}
