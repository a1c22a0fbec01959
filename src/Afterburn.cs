/*
 * Makes an object trail its target with a lag by moving a fraction of the remaining gap each
 * frame, so a chain of these follows one another behind the dragon. When its target is gone it
 * destroys itself, and first bursts any child DragnorbsUponDestruction. This way the chain unwinds
 * from the front.
 */
using UnityEngine;

public class Afterburn : MonoBehaviour
{
    public bool isFirstAfterburn; // Set to true if first afterburn for dragon
    public Transform followTarget;
    public bool lockX;
    public bool lockY;
    public bool lockZ;

    [Header("Linkers")] public MenuManager menuManager;

    public float delayFactor = 0.1f;
    public bool beginOnTopOfTarget = true; // Sets position to followTarget.position on enable

    private Transform thisTransform;
    private SpriteRenderer thisSpriteRenderer;

    private void Awake()
    {
        thisTransform = transform;
        thisSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // The first link of the chain binds to the static dragon transform on every enable and
        // aims its LookAt2D at it.
        if (isFirstAfterburn)
        {
            followTarget = DragonMovement.dragonTransform;
            GetComponent<LookAt2D>().lookAtTarget = followTarget;
        }

        if (beginOnTopOfTarget)
        {
            thisTransform.position = followTarget.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (followTarget != null)
        {
            // Moves deltaTime/delayFactor of the gap each frame; with delayFactor 0.1 at 60 fps,
            // that is about 1/6 of the distance per frame, so the object eases in behind the
            // target.
            var vel = (followTarget.position - thisTransform.position) / delayFactor * Time.deltaTime;
            if (lockX == true)
            {
                vel.x = 0;
            }
            if (lockY == true)
            {
                vel.y = 0;
            }
            if (lockZ == true)
            {
                vel.z = 0;
            }
            thisTransform.position += vel;
        }

        // Check if was last afterburn
        if (followTarget == null)
        {
            var dragnorbsUponDestruction = GetComponentInChildren<DragnorbsUponDestruction>();
            if (dragnorbsUponDestruction != null)
            {
                dragnorbsUponDestruction.ExplodeInDragnorbs();
            }
            Destroy(gameObject);
        }
    }
}
