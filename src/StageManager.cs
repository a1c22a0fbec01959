/*
 * Switches the game between its stage areas and runs the end-of-level sequence. SetStage is the
 * central call. It picks the Stage for an Area and shows only that stage's container. It then
 * resets camera limits, time-of-day colors, timer, score target, dragon size and the child's
 * gravity for that stage. CycleStage passes GetNextArea into SetStage to advance, while
 * ShowStageResultsScreen freezes the dragon and starts coroutines that fade out, clear enemies and
 * open the results screen. The static stageManager and mainCamera are shared with other scripts,
 * and many steps find scene objects by tag, so those tagged objects must exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KHD;

public class StageManager : MonoBehaviour {

    /// <summary>
    /// Set by SetStage from currentArea; most other methods read it, so they depend on SetStage
    /// having run first.
    /// </summary>
    [HideInInspector]
    public Stage currentStage;
    /// <summary>
    /// The area chosen here is the one Start loads; SetStage overwrites it afterwards.
    /// </summary>
    public Area currentArea;

    [HideInInspector]
    [Header ("Global Settings")]
    public bool isNewGamePlus;


    [Header ("Stages")]
    public Stage forest;
    public Stage vista;
    public Stage chase;
    /// <summary>
    /// Hidden stages must still be assigned, because SetStage deactivates every stage container by
    /// reference.
    /// </summary>
    [HideInInspector]
    public Stage city;
    [HideInInspector]
    public Stage space;
    [HideInInspector]
    public Stage solarSystem;
    [HideInInspector]
    public Stage theAfter;

    [Header ("Audio")]
    public AudioClip getCoinSfx;
    /// <summary>
    /// Score captured by SetStage when a stage loads in play mode.
    /// </summary>
    public int scoreAtLevelStart;
    public bool drawCameraBoundaries = true;
    public bool startLevelCoinAsInactive = true;
    public Color cameraBoundaryLines = Color.yellow;
    public TimerBehavior timerBehavior;
    public GameObject newGamePlus;
    public GameObject levelResultsScreen;

    //Necessary scripts from other objects
    public static Camera mainCamera;

    public GameObject transitionUI;

    /// <summary>
    /// Awake resets this to 0 and SetStage recomputes it, so the inspector default is not used
    /// during play.
    /// </summary>
    [Header ("Debugging")]
    public int scoreNeededToCompleteLevel = 999999;

    /// <summary>
    /// Static handle to the latest instance; Awake sets it, and OnValidate fills it in the editor
    /// while it is still empty.
    /// </summary>
    public static StageManager stageManager;

    private TimeOfDayManager timeOfDayManager;

    private DragonMovement dragonMovement;
    /// <summary>
    /// Looked up only inside SetStage, so ShowStageResultsScreen and GiveDragonControl need
    /// SetStage to have run first.
    /// </summary>
    private DragonGrow dragonGrow;
    private ScoreManager scoreManager;
    private EnemySpawner enemySpawner;
    private ChildBehavior childBehavior;

    public GameObject mainDragon;
    public GameObject fadeToBlack;


    /// <summary>
    /// Caches shared references before any Start runs; a lookup returns null if no matching active
    /// object is in the scene.
    /// </summary>
    void Awake () {
        stageManager = this;

        mainCamera = Camera.main;

        dragonMovement = (DragonMovement) FindObjectOfType (typeof (DragonMovement));
        scoreManager = (ScoreManager) FindObjectOfType (typeof (ScoreManager));
        childBehavior = (ChildBehavior) FindObjectOfType (typeof (ChildBehavior));
        scoreNeededToCompleteLevel = 0;

    }

    // Use this for initialization
    void Start () {
        //Figure out where the level stuff should start
        mainDragon = GameObject.FindWithTag ("Player");

        // Builds the first stage from the inspector's currentArea.
        SetStage (currentArea);
    }

    private void OnValidate () {
        if (stageManager == null) {
            stageManager = this;
        }
    }

    /// <summary>
    /// Requires all seven Stage fields to be assigned and objects tagged Player, Child, KidCam and
    /// DragonHead to exist, or a lookup below throws. An Area with no matching branch leaves
    /// currentStage as it was.
    /// </summary>
    public void SetStage (Area setTo) {

        currentArea = setTo;
        mainDragon = GameObject.FindWithTag ("Player");

        if (mainCamera == null) {
            mainCamera = Camera.main;
        }
        // Every stage starts with the camera clamped on both axes and out of chase mode;
        // SpawnInDragonToStage and ShowStageResultsScreen relax the vertical lock later.
        mainCamera.GetComponent<Follow> ().isLockedToXLimits = true;
        mainCamera.GetComponent<Follow> ().isLockedToYLimits = true;
        mainCamera.GetComponent<Follow> ().isChaseScene = false;

        // Removes a leftover chase boss, the first one found by tag, so it does not carry into the
        // next stage.
        if(GameObject.FindWithTag("ChaseBoss") != null) {
            Destroy(GameObject.FindWithTag("ChaseBoss"));
        }

       currentArea = setTo;

        if (setTo == Area.Forest) {
            currentStage = forest;
        } else if (setTo == Area.Vista) {
            currentStage = vista;
        } else if (setTo == Area.Chase) {
            currentStage = chase;
        } else if (setTo == Area.City) {
            currentStage = city;
        } else if (setTo == Area.Space) {
            currentStage = space;
        } else if (setTo == Area.SolarSystem) {
            currentStage = solarSystem;
        } else if (setTo == Area.TheAfter) {
            currentStage = theAfter;
        }

        // Hide every container before showing the chosen one, so only that stage stays active even
        // when the same area is set again.
        forest.stageContainer.SetActive (false);
        vista.stageContainer.SetActive (false);
        chase.stageContainer.SetActive (false);
        city.stageContainer.SetActive (false);
        space.stageContainer.SetActive (false);
        solarSystem.stageContainer.SetActive (false);
        theAfter.stageContainer.SetActive (false);

        currentStage.stageContainer.SetActive (true);

        //Find all of the colors that need to be changed to match the time of day
        if (timeOfDayManager == null) {
            timeOfDayManager = (TimeOfDayManager) FindObjectOfType (typeof (TimeOfDayManager));
        }
        // The rescan must come after activation: FindObjectsOfType returns only active objects, so
        // palettes in the newly shown container are picked up and those in hidden ones are
        // dropped.
        timeOfDayManager.FindBGPalettes ();
        timeOfDayManager.UpdateColors ();

        if (currentStage.trailGainedUponLevelStart != null) {
            currentStage.trailGainedUponLevelStart.SetActive (true);
        }

        // Needs currentStage already chosen, since it copies that stage's levelTime.
        UpdateTimer ();


        if (Application.isPlaying) {
            if (scoreManager == null) {
                scoreManager = (ScoreManager) FindObjectOfType (typeof (ScoreManager));
            }
            if (scoreManager != null) {
                scoreAtLevelStart = scoreManager.currentScore;
                // The target is relative to the running score, e.g. currentScore 1200 and
                // additionalScoreNeededToCompleteLevel 500 give 1700.
                scoreNeededToCompleteLevel = scoreManager.currentScore + currentStage.additionalScoreNeededToCompleteLevel;
            } else {
                Debug.LogError ("Score manager could not be found.");
            }
        }
        if (dragonGrow == null) {
            dragonGrow = GameObject.FindWithTag ("Player").GetComponent<DragonGrow> ();
        }
        dragonGrow.Grow ();

        if (currentStage.levelCompletionCoin != null) {
            currentStage.levelCompletionCoin.SetActive (false);
        }

        // Each stage sets its own gravity for the child's Rigidbody2D.
        GameObject.FindWithTag ("Child").GetComponent<Rigidbody2D> ().gravityScale = currentStage.childGravity;

        if (Application.isPlaying) {
            GameObject.FindWithTag ("Child").GetComponent<ChildBehavior> ().PlaceInChildSeat ();
        }

        BoostRingBehavior[] boostRings = FindObjectsOfType (typeof (BoostRingBehavior)) as BoostRingBehavior[];
        foreach (BoostRingBehavior b in boostRings) {
            b.isPermanent = true;
        }

        // The KidCam camera renders only in the City area.
        if (currentArea == Area.City) {
            GameObject.FindWithTag ("KidCam").GetComponent<Camera> ().enabled = true;
        } else {
            GameObject.FindWithTag ("KidCam").GetComponent<Camera> ().enabled = false;
        }

        if (currentArea == Area.TheAfter) {
            mainCamera.GetComponent<Follow> ().isElderDragonBoss = true;
        } else {
            mainCamera.GetComponent<Follow> ().isElderDragonBoss = false;
        }

        //Stop giving the player coins at the start of the new level
        PickUpCollectables pickUpCollectables = GameObject.FindWithTag ("DragonHead").GetComponent<PickUpCollectables> ();
        // Ends every coroutine on the head's PickUpCollectables, cutting off coins still being
        // awarded from the previous stage.
        pickUpCollectables.StopAllCoroutines ();

        Debug.Log ("Current area set to " + currentArea.ToString ());
    }


    /// <summary>
    /// Moves the player to the object named spawn_player and clears its trails so no streak is
    /// drawn from the old position; the player root itself must carry a TrailRenderer.
    /// </summary>
    void PlaceDragonAtSpawn () {
        GameObject dragon = GameObject.FindWithTag ("Player");
        dragon.transform.position = GameObject.Find ("spawn_player").transform.position;
        TrailRenderer[] trailRenderers = dragon.GetComponentsInChildren<TrailRenderer> ();
        foreach (TrailRenderer t in trailRenderers) {
            t.Clear ();
        }
        dragon.GetComponent<TrailRenderer> ().Clear ();
    }
    /// <summary>
    /// Loads the stage's time limit into the timer and refills it.
    /// </summary>
    void UpdateTimer () {
        timerBehavior.startingTime = currentStage.levelTime;
        timerBehavior.ResetTimer ();
    }

    /// <summary>
    /// Runs the fly-in as a coroutine on this component, so it stops if this object is deactivated.
    /// </summary>
    public void SpawnInDragonToStageContainer () {
        StartCoroutine (SpawnInDragonToStage ());
    }
    IEnumerator SpawnInDragonToStage () {
        Debug.Log ("Spawning dragon into stage...");
        // Outside the Forest the dragon flies in pointing up with its collider and out-of-bounds
        // check off, so neither reacts during the fly-in; after timeForDragonToMoveIn seconds,
        // control, collision and the timer come back.
        if (currentArea != Area.Forest) {
            dragonMovement.GetComponentInChildren<PolygonCollider2D> ().enabled = false;
            dragonMovement.GetComponent<DragonOutOfBounds> ().enabled = false;
            dragonMovement.transform.right = Vector3.up;
            dragonMovement.isMoving = true;
            // In the Chase area the vertical camera lock is left unchanged.
            if (currentArea != Area.Chase) {
                Camera.main.GetComponent<Follow> ().isLockedToYLimits = false;
            }
            yield return new WaitForSeconds (currentStage.timeForDragonToMoveIn);
            dragonMovement.hasControl = true;
            dragonMovement.isTurning = true;
            if (currentArea != Area.Chase) {
                Camera.main.GetComponent<Follow> ().isLockedToYLimits = true;
            }
            dragonMovement.GetComponentInChildren<PolygonCollider2D> ().enabled = true;
            dragonMovement.GetComponent<DragonOutOfBounds> ().enabled = true;
            timerBehavior.enabled = true;
        }
        // The Forest gets control at once, and the timer is not enabled on this path.
        if (currentArea == Area.Forest) {
            dragonMovement.hasControl = true;
            dragonMovement.isTurning = true;
            dragonMovement.isMoving = true;
            dragonMovement.GetComponentInChildren<PolygonCollider2D> ().enabled = true;
            dragonMovement.GetComponent<DragonOutOfBounds> ().enabled = true;
        }
        Debug.Log ("Giving control to dragon.");
        yield return null;
    }

    /// <summary>
    /// Does nothing unless the stage reports it is ready or forceToShow is true.
    /// </summary>
    public void ShowStageResultsScreen (bool forceToShow = false) {
        if (currentStage.isReadyForStageTransition || forceToShow) {

            if (scoreManager == null) {
                scoreManager = (ScoreManager) FindObjectOfType (typeof (ScoreManager));
            }

            if (Application.isPlaying) {


                if (enemySpawner == null) {
                    enemySpawner = (EnemySpawner) FindObjectOfType (typeof (EnemySpawner));
                }

                // Tells the spawner that the level is transitioning; this is skipped outside play
                // mode.
                enemySpawner.isLevelTransitioning = true;
            }
            dragonGrow.GetComponent<DragonOutOfBounds> ().enabled = false;
            SFX.PlaySFX (getCoinSfx);
            scoreManager.readyForNextStageUI.SetActive (false);
            timerBehavior.enabled = false;
            Camera.main.GetComponent<Follow> ().isLockedToYLimits = false;
            dragonMovement.hasControl = false;
            dragonMovement.isTurning = false;
            dragonMovement.isMoving = false;
            // The exit animation takes over only after control, turning, movement and the head
            // collider are switched off.
            dragonMovement.GetComponent<DragonExitAnimation> ().enabled = true;
            GameObject.FindWithTag ("DragonHead").GetComponent<PolygonCollider2D> ().enabled = false;
            // Both coroutines run in parallel: the results screen opens at 3.25 s (2.5 + 0.75) and
            // camera follow stops at 5 s.
            StartCoroutine (DelayBeforeShowingStageResultsScreen ());
            StartCoroutine (TimedStopCameraFollow ());
        }
    }
    IEnumerator DelayBeforeShowingStageResultsScreen () {

        yield return new WaitForSeconds (2.5f);
        // Outside the Forest a fade is shown; disabling its TimedDeactivate keeps it from
        // switching itself off, so the fade stays up.
        if (currentArea != Area.Forest) {
            fadeToBlack.SetActive (true);
            fadeToBlack.GetComponent<TimedDeactivate> ().enabled = false;
        }

        yield return new WaitForSeconds (0.75f);
        if (enemySpawner == null) {
            enemySpawner = (EnemySpawner) FindObjectOfType (typeof (EnemySpawner));
        }

        enemySpawner.DestroyAllEnemies ();

        // Turning it off and on re-runs the screen's OnEnable even if it was already active.
        levelResultsScreen.SetActive (false);

        levelResultsScreen.SetActive (true);

        Debug.Log ("Level complete!");
    }
    /// <summary>
    /// Restores what ShowStageResultsScreen and the fly-in switched off and clears the head's
    /// invincibility; the Chase area keeps its vertical camera lock as it is.
    /// </summary>
    public void GiveDragonControl () {
        dragonMovement.hasControl = true;
        dragonMovement.isTurning = true;
        dragonMovement.isMoving = true;
        timerBehavior.enabled = true;
        GameObject.FindWithTag ("DragonHead").GetComponent<DragonHit> ().isInvincible = false;
        GameObject.FindWithTag ("DragonHead").GetComponent<PolygonCollider2D> ().enabled = true;
        if (currentArea != Area.Chase) {
            Camera.main.GetComponent<Follow> ().isLockedToYLimits = true;
        }
        dragonGrow.GetComponent<DragonOutOfBounds> ().enabled = true;
    }
    /// <summary>
    /// After 5 s the exit animation stops, the dragon is turned to 90 degrees on z and the camera
    /// stops following.
    /// </summary>
    IEnumerator TimedStopCameraFollow () {
        print ("Starting timed stop camera follow...");
        yield return new WaitForSeconds (5);
        print ("Stopping timed stop camera follow...");
        GameObject.FindWithTag ("Player").GetComponent<DragonExitAnimation> ().enabled = false;
        dragonMovement.transform.localEulerAngles = new Vector3 (0, 0, 90);
        Camera.main.GetComponent<Follow> ().enabled = false;

    }
    /// <summary>
    /// Forest goes to Vista, Vista to Chase, and Chase back to Forest; City goes to Space, Space to
    /// SolarSystem, and SolarSystem to Forest; TheAfter and any other value also go to Forest.
    /// </summary>
    public Area GetNextArea () {
        if (currentArea == Area.Forest) {
            return Area.Vista;
        } else if (currentArea == Area.Vista) {
            return Area.Chase;
        } else if (currentArea == Area.Chase) {
            // Asking for the area after Chase also turns on New Game Plus, so this call is not a
            // pure query.
            NewGamePlusManager.instance.ActivateNewGamePlus();
            return Area.Forest;
        } else if (currentArea == Area.City) {
            return Area.Space;
        } else if (currentArea == Area.Space) {
            return Area.SolarSystem;
        } else if (currentArea == Area.SolarSystem) {
            return Area.Forest;
        } else if (currentArea == Area.TheAfter) {
            return Area.Forest;
        } else {
            return Area.Forest;
        }
    }

    public void CycleStage () {
        SetStage (GetNextArea ());
    }

    /// <summary>
    /// Flips the flag on NewGamePlusManager, not this component's own isNewGamePlus field.
    /// </summary>
    public void ToggleNewGamePlus () {
        NewGamePlusManager.instance.isNewGamePlus = !NewGamePlusManager.instance.isNewGamePlus;
    }


    void OnDrawGizmosSelected () {

    }

}
