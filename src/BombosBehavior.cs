/*
 * Makes a Bombos enemy idle until the player comes within getAngryDistance, then turns it angry:
 * it tints its sprites, speeds up its animation and chases the player at angrySpeed. Update runs
 * only after the game has started, moving first and then re-checking the distance. Being within
 * range resets the anger timer every frame, so the Bombos calms down only after spending angerTime
 * seconds outside range. GetAngry and GetHappy are the only places that change the color and
 * animator speed.
 */
using UnityEngine;

public class BombosBehavior : MonoBehaviour
{
    [HideInInspector]
    public float currentAngerTime = 0;
    public bool isAngry = false;
    [Header("Debugging")]
    public Animator anim;
    public SpriteRenderer[] spriteRenderers;
    private Color defaultColor;
    private Transform followTarget;
    private float distance = 0;
    private float currentMoveSpeed;

    [Header("Settings")]
    public float moveSpeed = 2.0f;
    public float angrySpeed = 4.0f;
    [Tooltip("How far from the player (in Unity units) until the Bombos gets angry and attacks the player.")]
    public float getAngryDistance = 12.0f;
    public float angerTime = 3.0f;
    public float angryAnimSpeed = 2.0f;
    public Color angryColor = Color.red;

    void Start()
    {
        followTarget = GameObject.FindWithTag("Player").transform;
        // The first renderer's color is taken as the calm color for every renderer, so the array
        // needs at least one entry before Start runs.
        defaultColor = spriteRenderers[0].color;
        currentAngerTime = 0;
    }

    void Update()
    {
        if (GameManager.gameManager.gameHasStarted)
        {
            if(isAngry)
            {
                Move();
            }
            CheckIfNearTarget();
        }
    }

    void Move()
    {
        if (isAngry)
        {
            currentMoveSpeed = angrySpeed;
            // The timer only builds while the player is out of range; for example, with angerTime
            // 3 the Bombos calms three seconds after the player leaves the radius.
            currentAngerTime += Time.deltaTime;
            if(currentAngerTime >= angerTime)
            {
                currentAngerTime = 0;
                isAngry = false;
                GetHappy();
            }
        }
        else
        {
            currentMoveSpeed = moveSpeed;
        }
            // MoveTowards caps each step at deltaTime times speed and never passes the target; at
            // 4 units per second and 60 fps that is about 0.067 units a frame.
            transform.position = Vector3.MoveTowards(transform.position, followTarget.position, Time.deltaTime * currentMoveSpeed);
    }

    void CheckIfNearTarget()
    {
        distance = Vector3.Distance(transform.position, followTarget.position);

        // If the player is still in range after calming, the Bombos turns angry again on this same
        // frame.
        if (distance <= getAngryDistance)
        {
            currentAngerTime = 0;
            if(!isAngry)
            {
                GetAngry();
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, getAngryDistance);
    }

    void GetAngry()
    {
        isAngry = true;
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            spriteRenderer.color = angryColor;
        }
        anim.speed = angryAnimSpeed;
    }
    void GetHappy()
    {
        isAngry = false;
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            spriteRenderer.color = defaultColor;
        }
        anim.speed = 1.0f;
    }
}
