using UnityEngine;

/* Purpose: Scales srpites by a random amount at the start
*/
public class RandomScaler : MonoBehaviour {

    public float scaleRange;

	// Use this for initialization
	void Start () {
        float random = Random.Range(-scaleRange, scaleRange);
        transform.localScale += new Vector3(random, random, random);
    }

}
