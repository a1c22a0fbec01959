/*
 * Drives an enemy dragon through an inspector-set list of steps, looping forever. Each step snaps
 * the facing to a cardinal angle, sets the isTurning flag and the sign of turnSpeed on the
 * EnemyDragonBehavior, then waits for the step's time. EnemyDragonBehavior does the actual
 * rotating and moving each frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One step of the loop: starting facing, turn direction and how long the step lasts in seconds.
/// </summary>
[System.Serializable]
public class Pattern {
	public Direction directionToFaceAtStart;
	public Turning turningAtStart;
	public float time = 1f;
}

public class EnemyDragonFlightPattern : MonoBehaviour {
	public Pattern[] patterns;

	private EnemyDragonBehavior enemyDragonBehavior;

	// Use this for initialization
	void Awake () {
		enemyDragonBehavior = GetComponent<EnemyDragonBehavior> ();
	}

	void Start () {
		StartCoroutine (StartPatterns ());
	}

	// The brains to direct the dragon's movement.
	IEnumerator StartPatterns () {
		// With no patterns, the coroutine ends at once; the while loop below would otherwise never
		// yield.
		if (patterns.Length == 0) yield break;
		while (true) {
			for (int i = 0; i < patterns.Length; i++) {
				// Set the transform depending on the starting direction.
				Direction initDir = patterns [i].directionToFaceAtStart;

				if (initDir == Direction.Up) {
					transform.localEulerAngles = new Vector3 (0f, 0f, 90f);
				} else if (initDir == Direction.Left) {
					transform.localEulerAngles = new Vector3 (0f, 0f, 180f);
				} else if (initDir == Direction.Down) {
					transform.localEulerAngles = new Vector3 (0f, 0f, 270f);
				} else if (initDir == Direction.Right) {
					transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				}

				// Set the turning variables according to what the input is.
				Turning turn = patterns [i].turningAtStart;

				if (turn == Turning.None) {
					enemyDragonBehavior.isTurning = false;
				} else {
					enemyDragonBehavior.isTurning = true;
				}

				// Abs keeps the magnitude and only sets the sign, so 180 becomes -180 for
				// CounterClockwise; Turning.None leaves the sign as it was.
				if (turn == Turning.Clockwise) {
					enemyDragonBehavior.turnSpeed = Mathf.Abs (enemyDragonBehavior.turnSpeed);
				} else if (turn == Turning.CounterClockwise) {
					enemyDragonBehavior.turnSpeed = -Mathf.Abs (enemyDragonBehavior.turnSpeed);
				}
					
				// A time of 0 still yields, so the loop cannot spin within a single frame.
				yield return new WaitForSeconds (patterns [i].time);
			}
		}
	}
}
