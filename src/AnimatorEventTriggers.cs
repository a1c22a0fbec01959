/*
 * Lets an animation event show the linked elh object.
 */
using UnityEngine;

public class AnimatorEventTriggers : MonoBehaviour {

    public GameObject elh;

    public void ShowELH()
    {
        elh.SetActive(true);
    }
}
