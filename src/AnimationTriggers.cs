/*
 * Methods for animation events: pause or resume the legacy Animation's default clip, show a linked
 * object, or hide this one.
 */
using UnityEngine;

public class AnimationTriggers : MonoBehaviour {

    public GameObject objectToActivate;

	// Use this for initialization
	void Awake () {
	
	}
	
    public void PauseAnimator()
    {
        // Speed 0 freezes the default clip where it is; ResumeAnimator sets the speed back to 1.
        this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].speed = 0;
    }

    public void ResumeAnimator()
    {
        this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].speed = 1;
    }

    public void ActivateGameObject()
    {
        objectToActivate.SetActive(true);
    }

    public void DeactivateGameObject()
    {
        this.gameObject.SetActive(false);
    }
}
