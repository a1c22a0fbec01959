/*
 * Turns the dragon back when it leaves the current stage's limits, checked only while the camera
 * follow is enabled. On the first frame outside, it removes control, turning and the hitbox.
 * TimedControl then waits timeLeaving, aims the dragon at the screen centre, waits
 * timeWithoutControlWhenReturning and restores everything. isOutOfBounds keeps the coroutine from
 * restarting every frame.
 */
using UnityEngine;
using System.Collections;

public class DragonOutOfBounds : MonoBehaviour {

    public bool isOutOfBounds;
    public float timeLeaving = 0.5f;
    public float timeWithoutControlWhenReturning = 1f;
    private Transform thisTransform;
    public Follow cameraFollow;
    private DragonMovement dragonMovement;
    private PolygonCollider2D dragonHitbox;

    void Awake() {
        dragonMovement = GetComponent<DragonMovement>();
        thisTransform = GetComponent<Transform>();
        dragonHitbox = GetComponentInChildren<PolygonCollider2D>();
    }
	
	void Update () {
        // Only checks if camera is following the dragon.
	    if (cameraFollow.enabled) { 

            // Check if dragon is outside camera bounds - If true, turn him around!
            if (thisTransform.position.x < StageManager.stageManager.currentStage.followSettings.limits.xLimits.x
             || thisTransform.position.x > StageManager.stageManager.currentStage.followSettings.limits.xLimits.y
             || thisTransform.position.y < StageManager.stageManager.currentStage.followSettings.limits.yLimits.x
             || thisTransform.position.y > StageManager.stageManager.currentStage.followSettings.limits.yLimits.y) { 
                // Each limit pair is read as x being the minimum and y the maximum.
                if (!isOutOfBounds) {
                    Debug.Log("Out of bounds! Turning you around!");
                    dragonMovement.hasControl = false;
                    dragonMovement.isTurning = false;
                    dragonHitbox.enabled = false;

                    isOutOfBounds = true;
                    // turn the player around!
                    StartCoroutine(TimedControl());
                }        
            }
	    }
	}

    IEnumerator TimedControl() {
        dragonMovement.isTurning = false;
        yield return new WaitForSeconds(timeLeaving);
        // Using -camera z as the depth places the screen-centre point on the z=0 plane for a
        // camera looking along +z; e.g. a camera at z -10 projects 10 units ahead. The dragon's
        // right axis then points from itself to that spot.
        thisTransform.right = StageManager.mainCamera.ScreenToWorldPoint(new Vector3(StageManager.mainCamera.pixelWidth/2f, StageManager.mainCamera.pixelHeight/2f, -StageManager.mainCamera.transform.position.z)) - thisTransform.position;
        yield return new WaitForSeconds(timeWithoutControlWhenReturning);
        dragonMovement.isTurning = true;
        dragonMovement.hasControl = true;
        dragonHitbox.enabled = true;
        isOutOfBounds = false;
    }
}
