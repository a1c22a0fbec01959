/*
 * Handles the child that rides on the dragon. While parented to the player it sits in a seat;
 * FallFromDragon unparents it, gives it physics, throws it up and toward x = 0, and starts the
 * danger state and countdown. ReturnToDragon reverses all of this, but only after the timed window
 * in which it cannot be caught. While free, falling below the stage's lower camera limit, or
 * touching a city wall in the City area, ends the game.
 */
using UnityEngine;
using System.Collections;

public class ChildBehavior : MonoBehaviour 
{
    [Tooltip("How much force is applied to the child when thrown from dragon.")]
    public float thrownForce = 250f;
    public float severeThrowForce = 350f;
    public float delayBeforeGameOver = 0.5f;
    [Tooltip("A range of how much torque is applied to the child's spin after being thrown from dragon.")]
    public Vector2 spinForce = new Vector2(5f, 20f);
    [Tooltip("How much of an angle the child can be thrown. Higher values mean greater variance.")]
    [Range(0f, 1f)]
    public float xDirectionThrownVariance = 0.4f;
    [Tooltip("Time (in seconds) after being thrown from dragon that the child can be caught again.")]
    public float timeCannotBeCaught = 0.2f;
    [HideInInspector]
    public bool canBeCaught = true;
    [HideInInspector]
    public DragonSpeedBurst dragonSpeedBurst;
    private Transform thisTransform;
    private Animator thisAnimator;
    private RepeatAnimationAtRandomInterval repeatAnimation;
    private Rigidbody2D rb;
    public GameObject dangerGlow;
    public Transform childSeating;
    public GameObject childTimer;

    void Awake()
    {
        thisTransform = transform;
        thisAnimator = GetComponent<Animator>();
        repeatAnimation = GetComponent<RepeatAnimationAtRandomInterval>();
        rb = GetComponent<Rigidbody2D>();
        dragonSpeedBurst = (DragonSpeedBurst)FindObjectOfType(typeof(DragonSpeedBurst));
    }

    void Start()
    {
        PlaceInChildSeat();
        dangerGlow.SetActive(false);
    }

    void Update()
    {
        // Pressing Space throws the child off the dragon.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            FallFromDragon();
        }
        CheckIfOffscreen();
    }

    /// <summary>
    /// Runs as a coroutine so the game over can wait delayBeforeGameOver seconds after the wall
    /// hit.
    /// </summary>
    IEnumerator OnTriggerEnter2D(Collider2D col)
    {
        if (thisTransform.parent == null && col.tag == "CityWall" && StageManager.stageManager.currentArea == Area.City)
        {
            yield return new WaitForSeconds(delayBeforeGameOver);
            GameObject.FindWithTag("GameManager").GetComponent<GameManager>().GameOver();
        }
        yield return null;
    }

    void CheckIfOffscreen()
    {
        // Only a child that has been thrown off is checked; a seated child moves with the dragon.
        if (thisTransform.parent == null)
        {
            if (thisTransform.position.y < StageManager.stageManager.currentStage.followSettings.limits.yLimits.x)
            {
                GameObject.FindWithTag("GameManager").GetComponent<GameManager>().GameOver();
            }
        }
    }

    public void FallFromDragon(bool isSevereHit = false)
    {
        // The parent check means a child that is already falling is not thrown again.
        if (transform.parent != null)
        {
            StartCoroutine(TimedCaught());
            thisAnimator.Play("childFallAnimation2", 0, 0f);
            // The random idle animation is stopped so it cannot replace the fall animation.
            repeatAnimation.StopAllCoroutines();
            repeatAnimation.enabled = false;
            DragonHit.instance.pointer.SetActive(true);
            transform.parent = null;
            // Turning off kinematic lets the forces below take effect.
            rb.isKinematic = false;
            Vector3 throwDirection = new Vector3();
            // The child is thrown toward x = 0: at x <= 0 the direction is (0.4, 1), which
            // normalizes to about (0.37, 0.93); at x > 0 the x part is negated.
            if (thisTransform.position.x <= 0f)
            {
                throwDirection = new Vector3(xDirectionThrownVariance, 1f);
            }
            else
            {
                throwDirection = new Vector3(-xDirectionThrownVariance, 1f);
            }
            
            throwDirection.Normalize();
            if (isSevereHit)
            {
                rb.AddForce(throwDirection * severeThrowForce);
            }
            else
            {
                rb.AddForce(throwDirection * thrownForce);
            }
            // Spin is a random torque between spinForce.x and spinForce.y.
            rb.AddTorque(Random.Range(spinForce.x, spinForce.y)); 
            dangerGlow.SetActive(true);
            ChangePaletteToDanger();
            childTimer.SetActive(true);
        }
    }

    /// <summary>
    /// Catching is blocked for timeCannotBeCaught seconds after a throw, so the child is not caught
    /// again as it leaves.
    /// </summary>
    IEnumerator TimedCaught()
    {
        canBeCaught = false;
        yield return new WaitForSeconds(timeCannotBeCaught);
        canBeCaught = true;
    }

    public void ReturnToDragon()
    {
        // Both checks are needed: the child must be free and its no-catch window must be over.
        if (transform.parent == null && canBeCaught)
        {
            transform.parent = GameObject.FindWithTag("Player").transform;
            // Stays false until the next throw, when TimedCaught sets it back to true after the
            // delay.
            canBeCaught = false;
            thisAnimator.Play("childCaught", 0, 0.9f);
            repeatAnimation.enabled = true;
            DragonHit.instance.pointer.SetActive(false);
            // Turning kinematic back on stops physics so the child follows its new parent.
            rb.isKinematic = true;
            transform.rotation = new Quaternion();
            PlaceInChildSeat();
            ChangePaletteToSafe();
            // A catch also ends the dragon's berserk speed burst.
            dragonSpeedBurst.StopBerserk();
            dangerGlow.SetActive(false);
            childTimer.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while the child is free, so it can be called at any time.
    /// </summary>
    public void PlaceInChildSeat()
    {
        if (thisTransform.parent != null)
        {
            thisTransform.position = childSeating.position;
        }
    }

    public void ChangePaletteToDanger()
    {
        TimeOfDayManager.timeOfDayManager.isDangerMode = true;
    }
    public void ChangePaletteToSafe()
    {
        TimeOfDayManager.timeOfDayManager.isDangerMode = false;
    }
}
