/*
 * Handles the dragon head's trigger contacts and wall raycasts. For each collider tag it decides
 * whether to bounce, damage or destroy a target, take seconds off the timer, or leave the stage.
 * The outcome depends on the speed-burst and berserk flags of the DragonSpeedBurst on the same
 * object, and on isInvincible, which TemporaryInvincibility holds true for afterHitInvincibleTime.
 * Bounce, HitEnemyDelay and FireRay steer DragonMovement by toggling its isMoving, hasControl and
 * speed fields, so these coroutines and the movement script share that state. Each frame Update
 * casts a ray ahead, and on a wall it reflects the parent's heading and starts WallStun.
 */
using UnityEngine;
using System.Collections;

public class DragonHit : MonoBehaviour {

    // Is the dragon immune to enemy attacks?
    [Tooltip("Is the dragon immune to enemy attacks?")]
    public bool isInvincible;

    // The number of enemies the dragon has killed this game
    [HideInInspector]
    public int enemiesKilled;

    // The number of times the dragon has been hit.
    public int timesHitByEnemies;

    // Should the player lose control after being hit?
    [Header("Settings")]
    [Tooltip("Should the player lose control after being hit?")]
    public bool loseControlAfterHit = true;
    // How long the player loses control after being hit.
    [Tooltip("How long the player loses control after being hit.")]
    public float timeWithoutControlsAfterHit = 0.4f;

    // How quickly (in seconds) the dragon will slow down to a complete stop after hitting a wall.
    [Tooltip("How quickly (in seconds) the dragon will slow down to a complete stop after hitting a wall.")]
    public float afterHitSlowDownTime = 0.5f;

    // What factor should the dragon bounce off enemies.
    [Tooltip("What factor should the dragon bounce off enemies.")]
    public float bounceDampen = 0.8f;

    // How long (in seconds) the dragon is invincible after being hit.
    [Tooltip("How long (in seconds) the dragon is invincible after being hit.")]
    public float afterHitInvincibleTime = 0.5f;

    // Will the dragon's speed burst time be reset, meaning the dragon can continue the speed burst.
    [Tooltip("Will the dragon's speed burst time be reset, meaning the dragon can continue the speed burst.")]
    public bool resetSpeedBurstOnKill = true;

    // How far (in Unity units) before the dragon hits a wall? The higher the number, the further ahead the dragon will hit a wall.
    [Tooltip("How far (in Unity units) before the dragon hits a wall? The higher the number, the further ahead the dragon will hit a wall.")]
    public float hitDetectionDistance = 1f;

    /// <summary>
    /// Seconds that HitEnemyDelay holds isMoving false after a speed-burst kill, briefly pausing
    /// the dragon.
    /// </summary>
    [Tooltip("How long (in seconds) after hitting an enemy with speed burst the dragon slow down.")]
    public float hitDelay = 0.1f;

    /// <summary>
    /// Taken off both the elapsed speed-burst time and the multiplier timer on each kill, with each
    /// clamped at zero.
    /// </summary>
    [Tooltip("How many seconds are regained on speed burst time when enemy is destroyed.")]
    public float speedBurstRegain = 0.1f;

    /// <summary>
    /// Whole seconds subtracted from the timer's timeLeft when an unprotected hit lands.
    /// </summary>
    [Header("Timer")]
    public int timeLostOnHit = 5;


    [Header("Linkers")]
    public DragonMovement dragonMovement;
    public TrailRenderer main;
    public TrailRenderer after;
    /// <summary>
    /// Static handle to this object, overwritten by each DragonHit's Awake.
    /// </summary>
    public static GameObject dragonHead;
    public Transform dragonTransform;
    public ChildBehavior childBehavior;
    public MultiplierBehavior multiplierBehavior;

    private Vector3 bounceBackTarget;
    private DragonSpeedBurst dragonSpeedBurst;
    private ZoneTransition zoneTransition;
    private StageManager stageManager;
    private DragonAttackTrail dragonAttackTrail;
    private ChaseSceneManager chaseSceneManager;
    private Transform parentTransform;
    private RaycastHit2D rayCastHit;
    private PolygonCollider2D hitbox;
    private TimerBehavior timerBehavior;

    public static DragonHit instance;

    [HideInInspector]
    public GameObject pointer;

    /// <summary>
    /// dragonMovement must be linked in the inspector because its transform is read here; if no
    /// timer is found now, it is looked up again on the first hit.
    /// </summary>
    void Awake() {
        instance = this;
        timerBehavior = (TimerBehavior)FindObjectOfType(typeof(TimerBehavior));
        hitbox = GetComponent<PolygonCollider2D>();
        dragonHead = gameObject;
        dragonSpeedBurst = GetComponent<DragonSpeedBurst>();
        dragonAttackTrail = GetComponent<DragonAttackTrail>();
        parentTransform = dragonMovement.transform;
	}

    void Start() {
        pointer = GameObject.FindWithTag("TargetPointer");
        zoneTransition = (ZoneTransition)FindObjectOfType(typeof(ZoneTransition));
    }

    void OnEnable() {
        // Re-enabling always shows the head and trail again, so a flash cut off while hidden does
        // not leave the dragon invisible.
        instance.SetDragonVisibility(true);
    }
	
	void OnTriggerEnter2D(Collider2D collider) {
        // Captured before any coroutine below starts, because TemporaryInvincibility sets
        // isInvincible as soon as it is started; the timer check at the end needs the state from
        // before this contact.
        bool wasInvincible = isInvincible;
        if (collider.tag == "ElderDragon") {
            // Only a plain speed burst damages the elder dragon; that bounce passes childFallsOff
            // false, so no child drops and berserk is not triggered.
            if (dragonSpeedBurst.isSpeedBurst && !dragonSpeedBurst.isBerserk) {
                collider.GetComponent<ElderDragonBehavior>().TakeDamage();
                StartCoroutine(Bounce(1f, false));
            }
            else {
                StartCoroutine(Bounce());
                StartCoroutine(TemporaryInvincibility());
            }
        }

        // Go to next level?
        if (collider.tag == "Transition" && !TimeOfDayManager.timeOfDayManager.isDangerMode) {
            // The stage ends only outside danger mode, and the target pointer is hidden at the
            // same time.
            StageManager.stageManager.ShowStageResultsScreen(false);
            GameObject.FindWithTag("TargetPointer").SetActive(false);
            Debug.Log("Got level coin!");
        }

        // Hit a wall
        if (collider.tag == "Collision") {
            StartCoroutine(Bounce());
            StartCoroutine(TemporaryInvincibility());
        }

        // Destroy Bossfight mountain.
        if (collider.tag == "ChaseBoss") {
            // Player's speed bursting, destroy mountain.
            if (dragonSpeedBurst.isSpeedBurst && !dragonSpeedBurst.isBerserk) {
                // A plain speed burst ends the stage and removes the mountain; otherwise it acts
                // like a wall.
                StageManager.stageManager.ShowStageResultsScreen(false);
                Destroy(collider.gameObject);
                Debug.Log("Mountain boss destroyed!");
            }
            else {
                StartCoroutine(Bounce());
                StartCoroutine(TemporaryInvincibility());
            }
        }

        // Damage the galaxy boss.
        if (collider.tag == "GalaxyBoss" && dragonSpeedBurst.isSpeedBurst && !dragonSpeedBurst.isBerserk) {
            collider.GetComponent<GalaxyBoss>().TakeDamage();
        }

        // Enemy dragon!
        if (collider.tag == "EnemyDragon") {
            if (dragonSpeedBurst.isBerserk) {
                if (!isInvincible && !dragonSpeedBurst.isBerserk) {
                    StartCoroutine(HitEnemyDelay());
                }
            }
            else if (dragonSpeedBurst.isSpeedBurst) {
                // A BombosBehavior enemy cannot be killed by a speed burst; the dragon bounces off
                // with a non-severe child drop.
                if (collider.GetComponent<BombosBehavior>() != null) {
                    StartCoroutine(Bounce(1f, true, false));
                    StartCoroutine(TemporaryInvincibility());
                }
                else {
                    // HitEnemyDelay runs its subtraction as soon as it is started, so the reset of
                    // currentSpeedBurstTime to zero just below overrides it when
                    // resetSpeedBurstOnKill is set.
                    collider.GetComponent<DragnorbsUponDestruction>().ExplodeInDragnorbs();
                    StartCoroutine(HitEnemyDelay());
                    if (resetSpeedBurstOnKill) {
                        multiplierBehavior.KeepComboGoing();
                        dragonSpeedBurst.currentSpeedBurstTime = 0f;
                    }
                    enemiesKilled++;
                    Destroy(collider.gameObject);
                }

            }
            else if (!isInvincible) {
                // An unprotected enemy-dragon hit resets the multiplier, and a BombosBehavior
                // enemy makes the child drop severe.
                multiplierBehavior.ResetTimer();
                if (collider.GetComponent<BombosBehavior>() != null)
                    StartCoroutine(Bounce(1f, true, true));
                else {
                    StartCoroutine(Bounce());
                }
                StartCoroutine(TemporaryInvincibility());
            }
        }

        // Hit a child that's not attached to the parent.
        if (collider.tag == "Child" && collider.gameObject.transform.parent == null) {
            // Only children that have no parent are recalled.
            collider.GetComponent<ChildBehavior>().ReturnToDragon();
        }

        // Lose time when hit by an enemy; an enemy dragon touched while invincible does not hit.
        if (collider.tag == "ElderDragon" || collider.tag == "ChaseBoss" || collider.tag == "EnemyDragon") {
            // Example: a non-bursting dragon that was not already invincible touches an enemy
            // dragon with timeLeft 30 and timeLostOnHit 5, leaving 25. Elder dragon and chase boss
            // contacts cost time even while invincible.
            if (!dragonSpeedBurst.isBerserk && !dragonSpeedBurst.isSpeedBurst && !(wasInvincible && collider.tag == "EnemyDragon")) {
                // Looked up again here in case no timer existed at Awake.
                if (timerBehavior == null) { 
                    timerBehavior = (TimerBehavior)FindObjectOfType(typeof(TimerBehavior));
                }
                if (timerBehavior != null ) { 
                    timerBehavior.timeLeft -= timeLostOnHit;
                }
            }
        }
    }

    void Update() {
        if (hitbox.enabled) { 
            FireRay();
        }
	}

    void FireRay() {
        // The ray runs along the head's facing for hitDetectionDistance and tests the Collision
        // layer only.
        Ray2D ray = new Ray2D(transform.position, transform.right);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, hitDetectionDistance, 1 << LayerMask.NameToLayer("Collision"));
        if (hit) {
            // The reflection flips the parent's heading about the wall normal; e.g. heading (1,0)
            // against a normal of (-1,0) becomes (-1,0). WallStun then freezes turning and control
            // for afterHitSlowDownTime.
            parentTransform.right = Vector3.Reflect(ray.direction, hit.normal);
            StartCoroutine(dragonMovement.WallStun());
        }
    }

    public void ClearTrails() {
        main.Clear();
        after.Clear();
    }

    /// <summary>
    /// Translate acts in the movement object's local space, so Vector3.left pushes it back along
    /// its facing; e.g. speed 3, bounceDampen 0.8 and modifier 1 give 2.4 units back.
    /// </summary>
    IEnumerator Bounce(float bounceModifier = 1f, bool childFallsOff = true, bool isSevere = false) {
        // When hit, move back a little
        dragonMovement.transform.Translate(Vector3.left * (dragonMovement.currentMoveSpeed * bounceDampen * bounceModifier));
        // Destroy attack nodes
        dragonAttackTrail.DestroyAttackNodes();
        // How many times do you hit jerks?
        timesHitByEnemies++;

        // When set, the dragon stops for timeWithoutControlsAfterHit, then restarts from zero
        // speed and re-accelerates in Move.
        if (loseControlAfterHit) { 
            // Set Controls
            dragonMovement.isMoving = false;
            dragonMovement.hasControl = false;
            // Wait...
            yield return new WaitForSeconds(timeWithoutControlsAfterHit);

            // ... then return controls
            dragonMovement.isMoving = true;
            dragonMovement.hasControl = true;
            dragonMovement.currentMoveSpeed = 0;
        }

        // Runs after the control pause, if there is one; dropping the child also starts berserk
        // mode.
        if (childFallsOff) {
            childBehavior.FallFromDragon(isSevere);
            dragonSpeedBurst.GoBerserk();
        }
    }

    /// <summary>
    /// At the end, flashing is stopped and visibility restored, because the toggle loop may halt
    /// with the head hidden.
    /// </summary>
    public IEnumerator TemporaryInvincibility() {
        isInvincible = true;
        IEnumerator fi = FlashInvincible();
        StartCoroutine(fi);

        yield return new WaitForSeconds(afterHitInvincibleTime); 
        StopCoroutine(fi);
        SetDragonVisibility(true);
        isInvincible = false;
    }

    /// <summary>
    /// Loops every 0.1 s with no exit, so it ends only when stopped, as TemporaryInvincibility
    /// does.
    /// </summary>
    IEnumerator FlashInvincible() {
        GameObject head = GameObject.FindWithTag("DragonHead").transform.FindChild("dragon head default").gameObject;
        TrailRenderer tr = GameObject.FindWithTag("Player").GetComponent<TrailRenderer>();
        while (true) {
            head.SetActive(!head.activeInHierarchy);
            tr.enabled = !tr.enabled;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The head and trail are looked up by tag and child name on each call, so a DragonHead-tagged
    /// object with that child and a Player-tagged TrailRenderer must exist.
    /// </summary>
    public void SetDragonVisibility(bool isVisible) {
        GameObject head = GameObject.FindWithTag("DragonHead").transform.FindChild("dragon head default").gameObject;
        TrailRenderer tr = GameObject.FindWithTag("Player").GetComponent<TrailRenderer>();
        head.SetActive(isVisible);
        tr.enabled = isVisible;
    }

    /// <summary>
    /// Flips the flag on the DragonHead-tagged object's DragonHit, which need not be this
    /// component.
    /// </summary>
    public void ToggleInvincible() {
        DragonHit dragonHit = GameObject.FindWithTag("DragonHead").GetComponent<DragonHit>();
        dragonHit.isInvincible = !dragonHit.isInvincible;
    }

    IEnumerator HitEnemyDelay() {
        // Elapsed burst time counts up toward speedBurstTime, so subtracting extends the burst;
        // e.g. 2.05 minus 0.1 gives 1.95, while 0.05 clamps to 0.
        dragonSpeedBurst.currentSpeedBurstTime -= speedBurstRegain;
        multiplierBehavior.currentTimer -= speedBurstRegain;
        dragonSpeedBurst.currentSpeedBurstTime = Mathf.Clamp(dragonSpeedBurst.currentSpeedBurstTime, 0f, float.PositiveInfinity);
        multiplierBehavior.currentTimer = Mathf.Clamp(multiplierBehavior.currentTimer, 0f, float.PositiveInfinity);

        // Move is skipped while isMoving is false, so the dragon neither advances nor rotates for
        // hitDelay.
        dragonMovement.isMoving = false;
        yield return new WaitForSeconds(hitDelay);
        dragonMovement.isMoving = true;
    }
}
