/*
 * Writes the application version into this object's Text on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayVersion : MonoBehaviour {

	void Start ()
    {
        this.GetComponent<Text>().text = "version " + Application.version;
	}
}
