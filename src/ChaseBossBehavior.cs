/*
 * Controls a chase boss that sleeps, wakes on a timer once the game starts, and then either sits
 * at a fixed screen position or homes in on the player. OnEnable looks up the player and slows its
 * movement, and the timer coroutine restores that speed when the chase begins. ChaseSceneManager
 * reads isFollowing and calls EnterFreeRangeMode, and free-range movement takes priority over
 * following.
 */
using UnityEngine;
using System.Collections;

public class ChaseBossBehavior : MonoBehaviour 
{
    [Header("Settings")]
    public bool isSlumbering = true;
    public float slumberTime = 10f;
    public float followFactor = 1f;
    public Vector3 followOffset;
    public float waitUntilFollowTime = 5f;
    [Range(0f, 1f)]
    public float chaseBossXPos, chaseBossYPos;
    private Vector3 chaseBossPosition;
    /// <summary>
    /// Used as the z of the screen point, which ScreenToWorldPoint treats as the distance in front
    /// of the camera.
    /// </summary>
    public float chaseBossZPos = 150f;

    [Header("Boss Battle Settings")]
    public float followSpeed = 10f;

    [Header("Linkers")]
    public Animator eyeAnim;
    public Animator jawAnim;
    [HideInInspector]
    public bool isFollowing;
    private bool timerHasStarted;
    private Transform player;
    private Transform thisTranform;
    private DragonMovement dragonMovement; 
    private CameraShake camShake;
    private bool isFreeRangeMode;

    void Start()
    {
        camShake = Camera.main.GetComponent<CameraShake>();
        thisTranform = GetComponent<Transform>();
        // Unparenting keeps the boss from moving with the mountain segment it was spawned in.
        thisTranform.parent = null;
    }

    void OnEnable()
    {
        player = GameObject.FindWithTag("Player").transform;
        dragonMovement = player.gameObject.GetComponent<DragonMovement>();
        // The player stays slow until StartAwakenTimer begins the chase.
        dragonMovement.isMovingSlowly = true;
        chaseBossPosition = new Vector3(Screen.width * chaseBossXPos, Screen.height * chaseBossYPos, chaseBossZPos);
    }

    public void Awaken()
    {
        isSlumbering = false;
        Debug.Log("Eyes opening.");
        eyeAnim.Play("eyeLid", 0, 0f);
    }

    /// <summary>
    /// With the defaults the boss wakes after 10 seconds and starts following 5 seconds after that,
    /// with a short shake on waking and a long shake when the chase starts.
    /// </summary>
    IEnumerator StartAwakenTimer()
    {
        yield return new WaitForSeconds(slumberTime);
        Awaken();
        StartCoroutine(camShake.Shake(camShake.numberOfShakes));
        yield return new WaitForSeconds(waitUntilFollowTime);
        GetComponent<LookAt2D>().isLookingAtTarget = true;
        StartCoroutine(camShake.Shake(camShake.numberOfLongShakes));
        isFollowing = true;
        dragonMovement.isMovingSlowly = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (GameManager.gameManager.gameHasStarted && !timerHasStarted)
        {
            // This flag makes sure the timer coroutine starts only once.
            timerHasStarted = true;
            StartCoroutine(StartAwakenTimer());
        }
	    // Free-range mode moves the boss toward the player by at most followSpeed units per
	    // second; otherwise it is pinned to its screen position each frame.
	    if (isFreeRangeMode)
        {
            thisTranform.position = Vector3.MoveTowards(thisTranform.position, player.position, followSpeed * Time.deltaTime);
        }
        else if (isFollowing)
        {
            thisTranform.position = Camera.main.ScreenToWorldPoint(chaseBossPosition);
        }
	}

    public void EnterFreeRangeMode()
    {
        isFreeRangeMode = true;
    }
}
