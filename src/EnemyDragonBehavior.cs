using UnityEngine;

public class EnemyDragonBehavior : MonoBehaviour {
	public EnemyDragonMovementType movementType;
	public bool freezeUntilGameStart = true; // Don't move until Game Manager says the player is ready.
	public float moveSpeed = 5f;
	public float newGamePlusMovementSpeedMultiplier = 1f; // How much to increase their speed if this is a new game plus session.
	public float rageMoveSpeed = 10f;
	public float turnSpeed = 180f;
	public bool isTurning = true;
	public float bossMovementSpeedDampen = 0.85f;

	private bool isRageMode;
	private GameObject followTarget;
	private DragonMovement dragonMovement;
	private DragonSpeedBurst dragonSpeedBurst;
	private Transform thisTransform;

	void Awake () {
		thisTransform = transform;
	}

	void Start () {
		if (movementType == EnemyDragonMovementType.FollowPlayer || movementType == EnemyDragonMovementType.Boss) {
			followTarget = GameObject.FindWithTag ("Player");

			// If the dragon has a flight pattern, then disable it.
			if (GetComponent<EnemyDragonFlightPattern> () != null) {
				GetComponent<EnemyDragonFlightPattern> ().enabled = false;
				GetComponent<EnemyDragonFlightPattern> ().StopAllCoroutines ();
			}
		}


		if (GameObject.FindWithTag ("DragonHead") != null) {
			dragonSpeedBurst = GameObject.FindWithTag ("DragonHead").GetComponent<DragonSpeedBurst> ();
		}
		dragonMovement = GameObject.FindWithTag ("Player").GetComponent<DragonMovement> ();

		if (StageManager.stageManager.currentStage.isReadyForStageTransition) {
			RageMode ();
		}
	}

	void Update () {
		CheckIfMove ();
	}

	void CheckIfMove () {
		if (freezeUntilGameStart) {
			if (!GameManager.gameManager.gameHasStarted || GameManager.gameManager.isGameOver) {
				return;
			}
		}

		Move ();
	}

	void Move () {
		if (movementType == EnemyDragonMovementType.Forward) {
			// If it is turning while moving, then turn it.
			if (isTurning) {
				thisTransform.Rotate (Vector3.back * turnSpeed * Time.deltaTime);
			}

			thisTransform.Translate (Vector3.right * moveSpeed * Time.deltaTime);
		}

		if (movementType == EnemyDragonMovementType.FollowPlayer || movementType == EnemyDragonMovementType.Boss) {
			// If it is a boss dragon, base its speed on the player's speed and speed bursts.
			if (movementType == EnemyDragonMovementType.Boss) {
				moveSpeed = dragonMovement.moveSpeed * bossMovementSpeedDampen;

				// Adjust its speed if the player is boosting.
				if (dragonSpeedBurst.isSpeedBurst) moveSpeed -= dragonSpeedBurst.speedBurst * 0.3f;
			}

			// If it is in Rage Mode, then move towards the player at rage speed. Otherwise,
			// move towards the player at its normal speed.
			if (isRageMode) {
				thisTransform.position = Vector3.MoveTowards (thisTransform.position, followTarget.transform.position, rageMoveSpeed * Time.deltaTime);
			} else if (NewGamePlusManager.instance.isNewGamePlus) {
				thisTransform.position = Vector3.MoveTowards (thisTransform.position, followTarget.transform.position, moveSpeed * newGamePlusMovementSpeedMultiplier * Time.deltaTime);
			} else {
				thisTransform.position = Vector3.MoveTowards (thisTransform.position, followTarget.transform.position, moveSpeed * Time.deltaTime);
			}

			// Rotate the dragon towards the player.
			Vector3 dir = followTarget.transform.position - thisTransform.position;
			dir.Normalize ();
			float angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
			thisTransform.rotation = Quaternion.Euler (0f, 0f, angle);
		}
	}

	public void RageMode () {
		if (!isRageMode) {
			isRageMode = true;
			GetComponentInChildren<Renderer> ().material.SetFloat ("_HueShift", 130f);
		}
	}

}
