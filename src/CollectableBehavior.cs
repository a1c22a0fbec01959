/*
 * Controls one collectable orb with two movement states. In the exploding state it eases toward a
 * random point in a given direction and cannot be collected for a short time. In the moving state
 * it curves toward the dragon's head and then deactivates itself. destinedToDie keeps a collected
 * orb switched off if it is re-enabled, until OnRespawn resets its state, scale and parent for
 * reuse.
 */
using UnityEngine;
using System.Collections;

public class CollectableBehavior : MonoBehaviour 
{
    [HideInInspector]
    public bool hasBeenCollected;
    [Header("Explosion")]
    public bool isExploding;

    [HideInInspector]
    public Vector3 explodeDestination = new Vector3();

    public Vector2 zShift = new Vector2(-1f, 1f);
    /// <summary>
    /// Fraction of the remaining distance covered per second while exploding, giving a slowing
    /// approach to the destination.
    /// </summary>
    public float explodeDampen = 0.75f;
    public Vector2 explodeDistanceVariance = new Vector2(2f, 4f);
    public float cannotCollectTime = 0.4f;
    private Animator dragnorbAnim;

    [Header("Movement")]
    public bool isMoving;
    public float moveSpeed = 15f;

    [Header("Value")]
    public int baseValue = 100;

    public Vector3 followOffset = new Vector3(0f, 0f, 0.4f);
    public float deactivateTime = 0.5f;
    private bool destinedToDie;
    private Transform thisTranform;
    private Transform targetTransform;
    [HideInInspector]
    public bool willRespawn;
    private float step;
    private float ratio = 0.2f;
    private Renderer thisRenderer;
    private CircleCollider2D circleCollider2d;

    void Awake()
    {
        circleCollider2d = GetComponent<CircleCollider2D>();
        thisRenderer = GetComponentInChildren<Renderer>();
        thisTranform = transform;
        dragnorbAnim = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        targetTransform = DragonHit.dragonHead.transform;
    }

    void OnEnable()
    {
        // A collected orb turns itself off again here, so only OnRespawn can bring it back.
        if (destinedToDie)
        {
            gameObject.SetActive(false);
        }
    }
    public void OnRespawn()
    {
        if (GetComponentInChildren<MeshRenderer>() != null)
        {
            GetComponentInChildren<MeshRenderer>().enabled = true;
        }
        if (GetComponentInChildren<Animator>() != null)
        {
            GetComponentInChildren<Animator>().enabled = true;
        }
        willRespawn = true;
        GetComponent<CircleCollider2D>().enabled = true;
        destinedToDie = false;
        hasBeenCollected = false;
        isMoving = false;
        // Uses the current stage's orb scale on all three axes.
        float dragnorbScale = StageManager.stageManager.currentStage.dragnorbScale;
        transform.localScale = new Vector3(dragnorbScale, dragnorbScale, dragnorbScale);
        transform.parent = StageManager.stageManager.currentStage.stageContainer.transform;
    }

    void ZShift()
    {
        Vector3 thisPos = thisTranform.position;
        thisPos.z += Random.Range(zShift.x, zShift.y);
        thisTranform.position = thisPos;
    }

    void Update()
    {
        if (isExploding)
        {
            // Each frame moves the orb by explodeDampen * deltaTime of the remaining distance, so
            // it slows as it nears the destination.
            thisTranform.position += (explodeDestination - thisTranform.position) * explodeDampen * Time.deltaTime;
        }
        else if (isMoving)
        {
            MoveInArc();
            // The deactivation timer is started only on the first moving frame.
            if (!destinedToDie)
            {
                destinedToDie = true;
                StartCoroutine(SetSelfInactive());
            }
        }
    }

    IEnumerator SetSelfInactive()
    {
        yield return new WaitForSeconds(deactivateTime);
        gameObject.SetActive(false);
        // The deactivated orb is also moved far off to (-2000, -2000).
        transform.position = new Vector3(-2000f, -2000f);
    }

    public void ExplodeInDirection(float degrees)
    {
        hasBeenCollected = true;
        isExploding = true;
        // Degrees are measured from +x; for example 90 gives (0, 1), and the orb then moves 2 to 4
        // units that way with the default variance.
        Vector2 direction = Quaternion.Euler(0f, 0f, degrees) * Vector2.right;
        explodeDestination = thisTranform.position + new Vector3(direction.x, direction.y) * Random.Range(explodeDistanceVariance.x, explodeDistanceVariance.y);
        gameObject.SetActive(true);
        StartCoroutine(TimedExplosion());
    }

    IEnumerator TimedExplosion()
    {
        // Clearing the tag for cannotCollectTime keeps the orb from being picked up straight away;
        // PickUpCollectables.collectableTag is put back afterwards.
        willRespawn = false;
        gameObject.tag = "Untagged";
        GetComponent<TimedDeactivate>().enabled = true;
        dragnorbAnim.enabled = false;
        // Blinking starts alongside the TimedDeactivate timer so it can warn before the orb
        // disappears.
        StartCoroutine(BlinkWhenAboutToDisappear());
        yield return new WaitForSeconds(cannotCollectTime);
        gameObject.tag = PickUpCollectables.collectableTag;
        isExploding = false;
        isMoving = false;
        hasBeenCollected = false;
        dragnorbAnim.enabled = true;
    }

    /// <summary>
    /// RotateTowards turns the forward vector by at most step radians toward the head, and the orb
    /// then moves step units along it, so the path curves in instead of going straight.
    /// </summary>
    void MoveInArc()
    {
        Vector3 targetDir = targetTransform.position - thisTranform.position;
        // The step size is equal to speed times frame time.
        step = moveSpeed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(thisTranform.forward, targetDir, step, 0.0f);

        // Calculate a rotation a step closer to the target and applies rotation to this object
        thisTranform.rotation = Quaternion.LookRotation(newDir);

        // Move our position a step closer to the target.
        thisTranform.position += thisTranform.forward * step;
    }

    IEnumerator BlinkWhenAboutToDisappear()
    {
        MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
        // Waits until 1.5 seconds before TimedDeactivate's time, then flips the renderer every 0.1
        // seconds until the object is deactivated.
        yield return new WaitForSeconds(GetComponent<TimedDeactivate>().timeUntilDeactivation - 1.5f);
        while (true)
        {
            meshRenderer.enabled = !meshRenderer.enabled;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
