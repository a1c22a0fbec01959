using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DragonMovement : MonoBehaviour {
    // Dragon's target transform
    public static Transform dragonTransform;
    // Dragon's speed
    public float moveSpeed = 3.0f;
    // The speed the dragon is currently going
    [HideInInspector]
    public float currentMoveSpeed;
    // How quickly the dragon accelerates.
    [Tooltip("How quickly the dragon accelerates.")]
    public float acceleration = 0.1f;
    // Range at which dragon will turn.
    [Range(0, 360)]
    public float defaultTurnSpeed = 180f;
    [Range(0, 360)]
    [Tooltip("This should be a negative number.")]
    public float berserkTurnSpeed = 270f;
    public float turnSpeedAcceleration = 360f;

    // In chase bosses, the player slows down at one point in order to let the seed protect them. This boolean indicates that chase sequence.
    public bool isMovingSlowly;
    public float preChaseBossFollowMovementSpeed = 5f;

    [Header("Debugging")]
    public float turnSpeed = 180.0f;

    // Can the dragon move?
    public bool isMoving = true;

    // Is the dragon allowed to change directions.
    public bool isTurning = true;

    // Does the player have control of the dragon?
    public bool hasControl = true;

    // Is the dragon turning smoothly
    public bool smoothTurning = true;

    private bool isStunned;
    private float speedBeforeStun;

    [Tooltip("This is the fastest the dragon has gone. Not meant to be changed manually.")]
    public float topSpeed;
    private Transform thisTransform;
    private DragonSpeedBurst dragonSpeedBurst;
    private DragonHit dragonHit;
    public static DragonMovement instance;
    private Follow camFollow;
    private ChaseBossBehavior chaseBossBehavior;

    void Awake() {
        dragonTransform = GameObject.FindWithTag("Player").transform;
        instance = this;
        dragonHit = GetComponentInChildren<DragonHit>();
        turnSpeed = -defaultTurnSpeed;
        thisTransform = GetComponent<Transform>();
        dragonSpeedBurst = GetComponentInChildren<DragonSpeedBurst>();
        camFollow = Camera.main.GetComponent<Follow>();
    }

    void OnEnable() {
        if (GameManager.gameManager.gameHasStarted) { 
            Debug.Log("Resetting player settings after watching a video ad.");
            // Move to dragon spawn
            PlacePlayerAtSpawn();

            hasControl = true;
            isMoving = true;
            isTurning = true;
            dragonHit.isInvincible = false;
            dragonHit.GetComponent<PolygonCollider2D>().enabled = true; 
        }
    }

    void Update() {
        if (hasControl) { MouseControl(); }
        if (isMoving) { Move(); }
    }

    void Move() {
        // If the dragon stunned, then don't adjust its speed.
        if (!isStunned) { 
            currentMoveSpeed += (moveSpeed - currentMoveSpeed) * acceleration * Time.deltaTime;
            currentMoveSpeed = Mathf.Clamp(currentMoveSpeed, 0, moveSpeed);
        }

        if (isMovingSlowly) {
            currentMoveSpeed = preChaseBossFollowMovementSpeed;
        }

        thisTransform.Translate(Vector3.right * Time.deltaTime * currentMoveSpeed);
        if (isTurning) { 
            thisTransform.Rotate(Vector3.forward * Time.deltaTime * turnSpeed);
        }

        if (topSpeed < currentMoveSpeed) {
            topSpeed = currentMoveSpeed;
        }
    }

    public IEnumerator WallStun() {
        isStunned = true;
        speedBeforeStun = currentMoveSpeed;
        isTurning = false;
        hasControl = false;

        yield return new WaitForSeconds(dragonHit.afterHitSlowDownTime);
        isTurning = true;
        hasControl = true;
        isStunned = false;
    }

    // Controls if player turns left or right
    void MouseControl() {
        if (Input.GetMouseButton(0)) {
            if (smoothTurning) {
                turnSpeed += turnSpeedAcceleration * Time.deltaTime;
            }
            else {
                turnSpeed = Mathf.Abs(turnSpeed);
            }
        }
        else {
            if (smoothTurning) {
                turnSpeed -= turnSpeedAcceleration * Time.deltaTime;
            }
            else {
                turnSpeed = Mathf.Abs(turnSpeed) * -1;
            }
        }

        if (dragonSpeedBurst.isBerserk || dragonSpeedBurst.isSpeedBurst) {
            turnSpeed = Mathf.Clamp(turnSpeed, -berserkTurnSpeed, berserkTurnSpeed);
        }
        else{ 
            turnSpeed = Mathf.Clamp(turnSpeed, -defaultTurnSpeed, defaultTurnSpeed);
        }
    }

    // Call this to move the dragon to the correct level spawn location.
    public void PlacePlayerAtSpawn() {
        thisTransform.position = GameObject.Find("spawn_player").transform.position;
    }
}
