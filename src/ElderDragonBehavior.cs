/*
 * Runs the Elder Dragon boss. It always flies forward along its local right axis while steering
 * toward the player. Steering turns off once it gets close and comes back once it is far away, so
 * the dragon passes the player and loops around. Distance also switches the camera's boss mode.
 * Speed-burst hits reduce health, each followed by a red-tinted invincible window, and defeat
 * marks the stage ready to move on.
 */
using System.Collections;
using UnityEngine;

public class ElderDragonBehavior : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip defeatElderDragonSfx;
    public AudioClip hurtSfx;

    [Header("Linkers")]
    public GameObject levelCompletionCoin;

    [Header("Debugging")]
    public float distanceFromPlayer;
    private bool isInvincible = false;

    [Header("Settings")]
    public float moveSpeed = 15.0f;
    public float rotateSpeed = 1.0f;
    [Tooltip("How many speed burst hits until the Elder Dragon is defeated.")]
    public int health = 5;
    [Tooltip("How long (in seconds) the Elder Dragon is invincible after taking a hit.")]
    public float invincibilityTime = 3.0f;
    /// <summary>
    /// Keeps the configured turn rate so it can be restored after steering has been switched off.
    /// </summary>
    private float tempRotateSpeed;

    [Header("Camera Settings")]
    [Tooltip("As the Elder Dragon is approaching the palyer, how far in Unity units before the Elder Dragon will continue onwards.")]
    public float turnAroundCloseProximity = 5.0f;
    public float turnAroundFarProximity = 50.0f;
    public float cameraSwitchProximity = 30.0f;

    private Transform player;
    private Transform thisTransform;
    private Vector3 direction;
    private Follow follow;

    // Use this for initialization
    void Start()
    {
        tempRotateSpeed = rotateSpeed;
        follow = Camera.main.GetComponent<Follow>();
        thisTransform = GetComponent<Transform>();
        player = GameObject.FindWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        RotateTowards();

        thisTransform.position += thisTransform.right * Time.deltaTime * moveSpeed;

        distanceFromPlayer = (player.position - thisTransform.position).magnitude;

        if (distanceFromPlayer >= cameraSwitchProximity)
        {
            follow.isElderDragonBoss = false;
        }
        else
        {
            follow.isElderDragonBoss = true;
        }            

        // Between the close and far distances rotateSpeed keeps its last value. After a close pass
        // the dragon therefore flies straight until it is turnAroundFarProximity away, and only
        // then turns back.
        if (distanceFromPlayer <= turnAroundCloseProximity)
        {
            rotateSpeed = 0.0f;
        }
        else if (distanceFromPlayer >= turnAroundFarProximity)
        {
            rotateSpeed = tempRotateSpeed;
        }
    }

    public void TakeDamage()
    {
        if(!isInvincible)
        {
            // Hits that land during the invincible window do nothing.
            health--;
            
            if (health <= 0)
            {
                Death();
            }
            else
            {
                StartCoroutine(TimedTakeDamage());
            }
        }
    }

    IEnumerator TimedTakeDamage()
    {
        // Takes the color as it was when hit and restores it after the window. Only the first
        // SpriteRenderer in the children is tinted.
        Color originalColor = GetComponentInChildren<SpriteRenderer>().color;
        SFX.PlaySFX(hurtSfx);
        print("Elder Dragon hit!");
        GetComponentInChildren<SpriteRenderer>().color = Color.red;
        isInvincible = true;

        yield return new WaitForSeconds(invincibilityTime);
        isInvincible = false;
        GetComponentInChildren<SpriteRenderer>().color = originalColor;
    }

    void Death()
    {
        // The stage flag and coin are set before Destroy removes this object.
        StageManager.stageManager.currentStage.isReadyForStageTransition = true;
        levelCompletionCoin.SetActive(true);
        SFX.PlaySFX(defeatElderDragonSfx);
        GameObject.Find("music").GetComponent<AudioSource>().Stop();
        Destroy(gameObject);
        print("Elder Dragon dead.");
    }

    private void RotateTowards()
    {
        // The player's position is put into the dragon's local space, where local +x is the
        // direction it flies.
        direction = thisTransform.InverseTransformPoint(player.transform.position);
        float angle = Vector2.Angle(Vector2.right, direction);
        // Vector2.Angle gives 0 to 180 degrees with no sign, so the sign comes from whether the
        // player is above or below the heading.
        angle = direction.y < 0 ? -angle : angle;
        // The turn grows with the angle. For example, a player 90 degrees off with rotateSpeed 1
        // turns the dragon at 90 degrees per second, and the turn slows as the heading lines up.
        thisTransform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime * angle);
    }
}
