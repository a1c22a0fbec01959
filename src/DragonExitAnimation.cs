/*
 * Starts disabled with its Animator off. Enabling it plays "exitStage" from the start when
 * runExitAnimation is set, and restarts "levelTransAnim" on the object tagged "Transition" if one
 * exists. Disabling it turns the Animator off again.
 */
using UnityEngine;

public class DragonExitAnimation : MonoBehaviour
{
    private Transform thisTransform;
    private Animator dragonAnim;

    public bool runExitAnimation = true;

    void Awake () {
        thisTransform = transform;
        dragonAnim = GetComponent<Animator>();

        dragonAnim.enabled = false;
        this.enabled = false;
    }
    
    void OnEnable()
    {
        if (runExitAnimation)
        {
            dragonAnim.enabled = true;
            thisTransform.localEulerAngles = Vector3.up;
            dragonAnim.Play("exitStage", 0, 0f);
        }

        if (GameObject.FindGameObjectWithTag("Transition") != null)
        {
            GameObject.FindGameObjectWithTag("Transition").GetComponentInChildren<Animator>().Play("levelTransAnim", 0, 0f);
        }
    }

    void OnDisable()
    {
        dragonAnim.enabled = false;
    }
}
