/*
 * Runs the chase stage. It spawns mountain segments under this object and keeps at most two alive,
 * destroying the oldest when a third arrives. It unlocks the camera for the chase and moves
 * mountainMoveToPoint forward each frame at a rate scaled by the dragon's current speed. When a
 * spawned segment has a "changeToAllRangeMode" marker, the stage camera limits are shifted to that
 * segment. Once the boss is following and the move point passes the marker, the camera is locked
 * again, out-of-bounds checks come back on and the boss switches to free-range mode. Because
 * ResetCamera clears isChaseScene, Update does nothing after that switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaseSceneManager : MonoBehaviour
{
    [Header("Settings")]
    [Range(0f, 1f)]
    public float percentageToSpawnMountainTop = 0.75f;
    public Vector3 followPointMovement;
    public Vector3 distanceBetweenSegments;
    public float followSpeedFactor;
    public Vector3 cameraFollowOffset;

    [Header("Linkers")]
    public GameObject mountainSidePrefab;
    public GameObject mountainSideBossPrefab;
    public GameObject mountainTopPrefab;
    public Transform mountainMoveToPoint;
    public GameObject lightning;
    public GameObject rain;

    /// <summary>
    /// Oldest segment first; SpawnNewMountainSegment destroys index 0 when two are already kept.
    /// </summary>
    private List<GameObject> mountainSegments = new List<GameObject>();
    private Follow cameraFollow;
    private ChaseBossBehavior chaseBossBehavior;
    private Transform player;
    private DragonMovement dragonMovement;
    private ScoreManager scoreManager;
    private Transform allRangeModePoint;
	
	void OnEnable()
	{
        lightning.SetActive(true);
        rain.SetActive(true);
	}

	void OnDisable()
	{
        // Null checks cover teardown, when the linked objects may already have been destroyed.
        if (lightning != null)
        lightning.SetActive(false);

        if (rain != null)
        rain.SetActive(false);
	}


    void Start()
    {
        cameraFollow = Camera.main.GetComponent<Follow>();
        scoreManager = (ScoreManager)FindObjectOfType(typeof(ScoreManager));
        // The boss segment is spawned first so chaseBossBehavior is set before Update reads it.
        SpawnNewMountainSegment(mountainSideBossPrefab);
        SetupCamera();
        player = GameObject.FindWithTag("Player").transform;
        dragonMovement = player.GetComponent<DragonMovement>();
    }

    void Update()
    {
        if (GameManager.gameManager.gameHasStarted && cameraFollow.isChaseScene)
        {
            // Before the boss starts following, the point advances each frame and the all-range
            // check is skipped.
            if (!chaseBossBehavior.isFollowing)
            {
                mountainMoveToPoint.position += followPointMovement * dragonMovement.currentMoveSpeed * followSpeedFactor * Time.deltaTime;
                return;
            }
            else
            {
                Vector3 mountainMoveToPointPos = mountainMoveToPoint.position;
                if (allRangeModePoint != null)
                {
                    // Reaching the marker's x ends the chase; the return stops the point from
                    // moving again.
                    if (mountainMoveToPointPos.x >= allRangeModePoint.position.x)
                    {
                        ResetCamera();
                        GameObject.FindWithTag("Player").GetComponent<DragonOutOfBounds>().enabled = true;
                        chaseBossBehavior.EnterFreeRangeMode();
                        return;
                    }
                }
                
                mountainMoveToPoint.position += followPointMovement * dragonMovement.currentMoveSpeed * followSpeedFactor * Time.deltaTime;
            }
        }
    }
	
	public void SpawnNewMountainSegment(GameObject segment)
	{
        // Out-of-bounds checks stay off while segments are being added; they are turned back on
        // only when the chase switches to all-range mode.
        GameObject.FindWithTag("Player").GetComponent<DragonOutOfBounds>().enabled = false;
        // Score at which the current stage began: total needed minus this stage's extra amount.
        int prevStageScore = StageManager.stageManager.scoreNeededToCompleteLevel - StageManager.stageManager.currentStage.additionalScoreNeededToCompleteLevel;
        float bossStageScoreMinusStagePrevCompleted = ((float)scoreManager.currentScore - (float)prevStageScore);
        // Progress through the current stage; for example, with 5000 needed, 2000 extra and a
        // score of 4600, progress is (4600 - 3000) / 2000 = 0.8, which at the 0.75 default spawns
        // the mountain top.
        float percentageCompleted = bossStageScoreMinusStagePrevCompleted / StageManager.stageManager.currentStage.additionalScoreNeededToCompleteLevel;
        if (percentageCompleted >= percentageToSpawnMountainTop)
        {
            // The requested prefab is replaced, so any caller can end up spawning the top.
            segment = mountainTopPrefab;
        }
        else
        {
            Debug.Log("Spawning regular mountain side.");
        }
		
		GameObject newMountainSegment = Instantiate(segment);
		newMountainSegment.transform.SetParent(transform);
        if (segment == mountainTopPrefab)
        {
            // Segments are spaced by distanceBetweenSegments times the number currently kept; the
            // top adds a fixed extra offset.
            newMountainSegment.transform.position = distanceBetweenSegments * mountainSegments.Count + new Vector3(224f, 167f);
        }
        else
        {
            newMountainSegment.transform.position = distanceBetweenSegments * mountainSegments.Count;
        }

		if (segment == mountainSideBossPrefab)
		{
			chaseBossBehavior = newMountainSegment.GetComponentInChildren<ChaseBossBehavior>();
		}

        // The palette list is rebuilt and colours reapplied so the new segment matches the current
        // time-of-day colours.
        TimeOfDayManager.timeOfDayManager.FindBGPalettes();
        TimeOfDayManager.timeOfDayManager.UpdateColors();

		if (mountainSegments.Count >= 2)
		{
			Destroy(mountainSegments[0]);
			mountainSegments.RemoveAt(0);
		}
		mountainSegments.Add(newMountainSegment);
       // The marker exists only in a segment built for the all-range switch.
       if (GameObject.Find("changeToAllRangeMode") != null)
       {
           Transform cameraBoundsStartPoint = GameObject.Find("cameraBoundsStartPoint").transform;
           // Stage camera limits are shifted by the bounds start point so they apply around this
           // segment.
           StageManager.stageManager.currentStage.followSettings.limits.xLimits.x += cameraBoundsStartPoint.position.x;
           StageManager.stageManager.currentStage.followSettings.limits.xLimits.y += cameraBoundsStartPoint.position.x;
           StageManager.stageManager.currentStage.followSettings.limits.yLimits.x += cameraBoundsStartPoint.position.y;
           StageManager.stageManager.currentStage.followSettings.limits.yLimits.y += cameraBoundsStartPoint.position.y;
           allRangeModePoint = GameObject.Find("changeToAllRangeMode").transform;
       }
	}

    /// <summary>
    /// Unlocks both camera axes and marks the chase scene so the camera can follow freely.
    /// </summary>
    public void SetupCamera()
    {
        cameraFollow.isLockedToXLimits = false;
        cameraFollow.isLockedToYLimits = false;
        cameraFollow.isChaseScene = true;
        GameObject.FindWithTag("Player").GetComponent<DragonOutOfBounds>().enabled = false;
    }

    /// <summary>
    /// Locks the camera back to its limits and ends the chase scene, which also stops this
    /// manager's Update.
    /// </summary>
    public void ResetCamera()
    {
        cameraFollow.isLockedToXLimits = true;
        cameraFollow.isLockedToYLimits = true;
        cameraFollow.isChaseScene = false;
    }
}
