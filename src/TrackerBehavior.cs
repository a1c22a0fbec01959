/*
 * Makes an enemy repeatedly charge at the player. The ChargeAttack coroutine waits chargeUpTime,
 * fixes the player's position and sets it as the destination. Once the enemy arrives it retargets
 * to a point destinationOvershootFactor units farther along the same line, and after reaching that
 * point it stops for afterChargeRecoverTime. Update does the moving. The coroutine and Update
 * share destination and isMoving, and the coroutine waits on exact position equality, which the
 * snap in MoveToTarget makes reachable.
 */
using System.Collections;
using UnityEngine;

public class TrackerBehavior : MonoBehaviour
{
    private GameObject target;
    private Vector3 destination;
    private Vector3 targetDestination;
    private Vector3 overshootDestination;

    public float slowdownFactor = 2.5f;
	public float chargeSpeed = 7.0f;
	public float newGamePlusChargeSpeedMultiplier = 1.0f;
	public float chargeUpTime = 0.5f;
	public float chargingTime = 1.0f;
	public float reachDestinationTolerance = 0.1f;
	public float destinationOvershootFactor = 1.5f;
	public float afterChargeRecoverTime = 0.5f;

	public bool isMoving = true;

    void Awake()
    {
        target = GameObject.FindWithTag("Player");
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(ChargeAttack());
    }

    // Update is called once per frame
    void Update()
    {
        MoveToTarget();
    }

    void MoveToTarget()
    {
        if (isMoving && GameManager.gameManager.gameHasStarted)
        {
            // On the overshoot leg the enemy covers slowdownFactor × deltaTime of the remaining
            // gap each frame, an easing that would never arrive exactly. For example, at 60 fps
            // with 2.5 that is about 4% a frame.
            if (destination == overshootDestination)
            {
                transform.position += (destination - transform.position) * slowdownFactor * Time.deltaTime;

            }
            else if (NewGamePlusManager.instance.isNewGamePlus)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, Time.deltaTime * chargeSpeed * newGamePlusChargeSpeedMultiplier);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, Time.deltaTime * chargeSpeed);
            }
            // Snapping onto the destination inside the tolerance lets the coroutine's equality
            // checks finish.
            if (Vector3.Distance(destination, transform.position) <= reachDestinationTolerance)
            {
                transform.position = destination;
            }
        }
    }

    IEnumerator ChargeAttack()
    {
        while (true)
        {
            yield return new WaitForSeconds(chargeUpTime);
            // The overshoot is measured from where the enemy stands before charging. If it sits
            // exactly on the player, normalized gives zero and the overshoot point matches the
            // player position.
            overshootDestination = target.transform.position + (target.transform.position - transform.position).normalized * destinationOvershootFactor;
            targetDestination = target.transform.position;
            destination = targetDestination;
            isMoving = true;
            // While the game has not started nothing moves, so the coroutine waits here.
            while (transform.position != destination)
            {
                yield return null;
            }
            destination = overshootDestination;
            while (transform.position != destination)
            {
                yield return null;
            }
            // The enemy holds still through the recovery wait, and the next cycle's charge sets
            // isMoving back to true.
            isMoving = false;
            
            yield return new WaitForSeconds(afterChargeRecoverTime);
        }
    }
}
