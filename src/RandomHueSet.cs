using UnityEngine;

/* Purpose: Gives sprite a random hue based on an array of hues set in the inspector
   Use: Attach to this to any sprites that uses a material with a hue property
*/
public class RandomHueSet : MonoBehaviour {

    public float[] hues;


    void Start()
    {
        GetComponent<Renderer>().material.SetFloat("_HueShift", hues[Random.Range(0, hues.Length)]);
    }
}
