/*
 * Each LateUpdate this moves the camera toward a target point chosen by mode. The point is a
 * chase-scene mountain point, the midpoint of the player and the elder dragon, the midpoint of the
 * player and the child in danger mode, or the player alone. Depth comes from the stage's Z curve
 * or from the gap between the two framed objects. A speed burst or berserk state pushes the camera
 * further back. The point is then clamped so the view stays inside the stage limits, and the
 * position eases toward it.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{

	public FollowSettings followSettings;

	[Header("Elder Dragon Scene Settings")]
	public bool isElderDragonBoss;

	[Header("Mode")]
	public bool isChaseScene;

	[Tooltip("The target the follow.")]
	public Transform followTarget;
	[HideInInspector]
	public Vector3 moveToLocation;
	DragonSpeedBurst dragonSpeedBurst;
	ScoreManager scoreManager;
	StageManager stageManager;
	Transform myTransform;
	ChaseSceneManager chaseSceneManager;
	Transform childTransform;
	Transform elderDragon;
	[HideInInspector]
	public Vector3 cameraRightLimit;
	[HideInInspector]
	public Vector3 cameraLeftLimit;

	[Header("Settings")]
	public bool isLockedToYLimits = true;
	public bool isLockedToXLimits = true;
	public float elderDragonZOffsetFactor = 3;
	public float minElderZDistance = 20;
	public float maxElderZDistance = 50;

	[Header("Danger Mode Settings")]
	public float minimumZDistance = 5;
	public float distanceFactor = 1;
	public float maxZDistance = 20;

	void Awake () {
		myTransform = GetComponent<Transform>();
		// The object tagged Child is found once here, and danger mode reads its transform every
		// frame.
		childTransform = GameObject.FindWithTag("Child").transform;
	}

	void Start () {
		followTarget = GameObject.FindWithTag("Player").transform;
		dragonSpeedBurst = FindObjectOfType(typeof(DragonSpeedBurst)) as DragonSpeedBurst;
		scoreManager = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
	}

	void LateUpdate () {
		FollowTarget();
	}

	/// <summary>
	/// Moves the camera towards the location that fits the current mode
	/// </summary>
	public void FollowTarget ()
	{
		if (stageManager == null) {
			stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
		}
		if (myTransform == null) {
			myTransform = GetComponent<Transform>();
		}
		// Re-read every frame, so the inspector value is overwritten and a stage change takes
		// effect at once.
		followSettings = stageManager.currentStage.followSettings;
		if (scoreManager == null) {
			scoreManager = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		}
		if (TimeOfDayManager.timeOfDayManager == null) {
			Debug.Log("Finding Time of Day Manager...");
			TimeOfDayManager.timeOfDayManager = FindObjectOfType(typeof(TimeOfDayManager)) as TimeOfDayManager;
		}

		if (isChaseScene) {
			if (chaseSceneManager == null) {
				chaseSceneManager = FindObjectOfType(typeof(ChaseSceneManager)) as ChaseSceneManager;
			}
			moveToLocation = chaseSceneManager.mountainMoveToPoint.position;
			moveToLocation.z = GetZOffset();
		}
		else if (isElderDragonBoss && !TimeOfDayManager.timeOfDayManager.isDangerMode) {
			if (elderDragon == null && GameObject.FindWithTag("ElderDragon") != null) {
				elderDragon = GameObject.FindWithTag("ElderDragon").transform;
			}
			if (elderDragon == null) {
				// Without an elder dragon, boss mode is switched off for good. This frame keeps
				// the previous moveToLocation, and later frames use the other modes.
				isElderDragonBoss = false;
			}
			else {
				// Keep both the dragon and the elder dragon in view
				moveToLocation = (followTarget.position + elderDragon.position) / 2f;
				// Depth grows with the gap between the two. A gap of 10 with factor 3 gives -30,
				// inside the default band of -50 to -20. A gap of 4 gives -12, which is clamped to
				// -20.
				moveToLocation.z = (followTarget.position - elderDragon.position).magnitude * -elderDragonZOffsetFactor;
				moveToLocation.z = Mathf.Clamp(moveToLocation.z, -maxElderZDistance, -minElderZDistance);
			}
		}
		else if (TimeOfDayManager.timeOfDayManager.isDangerMode) {
			// Keep both the dragon and the child in view
			moveToLocation = (followTarget.position + childTransform.position) / 2f;
			// For example, a gap of 10 with factor 1 and minimum 5 gives -15. A gap of 20 gives
			// -25, which the default maxZDistance clamps to -20.
			moveToLocation.z = -(followTarget.position - childTransform.position).magnitude * distanceFactor - minimumZDistance;
			moveToLocation.z = Mathf.Clamp(moveToLocation.z, -maxZDistance, 0f);
		}
		else {
			moveToLocation = followTarget.position;
			moveToLocation.z = GetZOffset();
		}

		if (dragonSpeedBurst == null) {
			dragonSpeedBurst = GameObject.FindWithTag("DragonHead").GetComponent<DragonSpeedBurst>();
		}
		if (dragonSpeedBurst.isSpeedBurst || dragonSpeedBurst.isBerserk) {
			moveToLocation.z -= followSettings.speedBurstZoomOut;
		}

		ClampCameraToBoundaries();
		// Covers a share of the remaining gap each frame. With followDampen 0.5 and a 0.02 s
		// frame, the camera moves 4% of the gap.
		myTransform.position += (moveToLocation - transform.position) / followSettings.followDampen * Time.deltaTime;
	}

	/// <summary>
	/// Camera distance based on the progress through the current stage
	/// </summary>
	public float GetZOffset ()
	{
		// Progress is (score minus stage start score) divided by the score needed for max size.
		// For example, 150, 100 and 200 give 0.25, which is passed to the curve unclamped.
		return followSettings.cameraZCurve.Evaluate(((float)scoreManager.currentScore - (float)stageManager.scoreAtLevelStart) / stageManager.currentStage.additionalScoreNeededToMaxSize);
	}

	/// <summary>
	/// Snaps the camera onto the target
	/// </summary>
	public void InstantFollow ()
	{
		if (myTransform == null) {
			myTransform = GetComponent<Transform>();
		}
		Vector3 targetPosition = followTarget.position;
		// Uses the curve at zero progress, the stage's starting depth. stageManager must already
		// be set by Start.
		targetPosition.z = stageManager.currentStage.followSettings.cameraZCurve.Evaluate(0f);
		myTransform.position = targetPosition;
	}

	/// <summary>
	/// Keeps the camera view inside the limits of the current stage
	/// </summary>
	void ClampCameraToBoundaries ()
	{
		// Projects the top-right and bottom-left screen corners and the center onto the z = 0
		// plane at the current camera depth.
		float distance = -Camera.main.transform.position.z;
		cameraRightLimit = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, distance));
		cameraLeftLimit = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, distance));
		Vector3 cameraCenter = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f, distance));
		ZoneLimits limits = stageManager.currentStage.followSettings.limits;

		if (isLockedToXLimits) {
			// Keeps the left edge at or right of xLimits.x and the right edge at or left of
			// xLimits.y. For example, center 0, edges -10 and 10, and limits -50 to 50 allow -40
			// to 40.
			moveToLocation.x = Mathf.Clamp(moveToLocation.x, cameraCenter.x - (cameraLeftLimit.x - limits.xLimits.x), cameraCenter.x - (cameraRightLimit.x - limits.xLimits.y));
		}
		if (isLockedToYLimits) {
			moveToLocation.y = Mathf.Clamp(moveToLocation.y, cameraCenter.y - (cameraLeftLimit.y - limits.yLimits.x), cameraCenter.y - (cameraRightLimit.y - limits.yLimits.y));
		}
	}
}
