/*
 * Spawns boost rings at the current stage's spawn points, reading every setting from
 * StageManager.stageManager.currentStage. Start places the stage's starting count. When timed
 * rings are on, it also runs a coroutine that adds one ring at random intervals while the game has
 * started and fewer than the maximum BoostRing-tagged objects exist. Each SpawnRing call keeps
 * only the stage points that are near the player (when required), free of a BoostRing-tagged
 * object, and inside the camera follow limits, then instantiates the prefab at a random one.
 * RespawnRing is a separate path that recreates a ring at a given pose after the respawn delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Purpose: Manages the boost ring respawns, and random hoop respawns for hoops that are not permanent fixtures in the level
 *          Attach this to a blank gameobject; hoops spawn at the points in the current stage's boostRingSpawnPoints array
 * Methods: SpawnRing: takes a specified amount of hoop counts at specified points (currently only does randomly)
 *          TimedSpawning: spawns hoops in at a rate determined by the current stage settings
 *          RespawnRing: respawns a hoop after the stage's respawn delay
*/

[System.Serializable]
public class LevelHoops
{
    /// <summary>
    /// Serializable, so Unity shows the prefab and its spawn points as one group in the inspector.
    /// </summary>
    public GameObject levelHoopPrefab;
    public Transform[] spawnPoints;
}

public class RandomHoopSpawns : MonoBehaviour
{
    GameObject thisRing;



    /// <summary>
    /// Kept between calls, so it holds the previously chosen position until a new one is picked.
    /// </summary>
    Vector3 newSpawnPoint;


	// Use this for initialization
	void Start () {

        if (StageManager.stageManager == null)
        {
            Debug.LogError("Stage manager not found.");
        }
        else
        {
            Debug.Log("Stage manager found for RandomHoopSpawns!");
        }


        if (StageManager.stageManager.currentStage.spawnRings)
        {
            SpawnRing(StageManager.stageManager.currentStage.numOfStartingRings);

            if (StageManager.stageManager.currentStage.timedRings)
            {
                StartCoroutine(TimedSpawning());
            }
        }
	}

    /// <summary>
    /// Use this if you are trying to spawn something manually
    /// </summary>
    public void SpawnRing(int numToSpawn)
    {
        // Each pass reruns the whole filter, so a ring placed earlier in the loop blocks its point
        // if the prefab carries the BoostRing tag; with 3 requested and 2 free points, the third
        // call logs that no point was found.
        for (int i = 0; i < numToSpawn; i++)
        {
            SpawnRing();
        }
    }

    public void SpawnRing()
    {
        // Once the stage is flagged ready for transition (ScoreManager.SpawnExit sets it),
        // spawning stops if the stage asks for that.
        if (StageManager.stageManager.currentStage.stopRingSpawnsOnLevelComplete == true &&
            StageManager.stageManager.currentStage.isReadyForStageTransition == true)
        {
            return;
        }

        List<Transform> availableSpawnPoints = new List<Transform>();
        // Needs an object tagged Player even when the range check is off.
        Transform playerTransform = GameObject.FindWithTag("Player").transform;

        var existingHoops = GameObject.FindGameObjectsWithTag("BoostRing");
        foreach (Transform spawnPoint in StageManager.stageManager.currentStage.boostRingSpawnPoints)
        {
            if (StageManager.stageManager.currentStage.spawnRingsOnlyWhenWithinRangeOfPlayer == true)
            {
                // The setting acts as an upper bound: with 10, a point 8 units away is kept and
                // one 12 away is dropped.
                if (Vector3.Distance(spawnPoint.position, playerTransform.position) <= StageManager.stageManager.currentStage.minimumSpawnDistanceFromDragon)
                {
                    availableSpawnPoints.Add(spawnPoint);
                }
            }
            else
            {
                availableSpawnPoints.Add(spawnPoint);
            }
        }


        // Overlapping Hoops?
        List<Transform> spawnPointsToRemove = new List<Transform>();
        foreach (Transform availableSpawnPoint in availableSpawnPoints)
        {
            foreach (GameObject existingHoop in existingHoops)
            {
                // Unity's Vector3 == allows only a tiny tolerance, so just a ring sitting on the
                // point itself blocks it.
                if (availableSpawnPoint.position == existingHoop.transform.position)
                {
                    spawnPointsToRemove.Add(availableSpawnPoint);
                    break;
                }
            }
        }
        // Removal runs in a second pass because removing from a List while enumerating it with
        // foreach throws.
        foreach (Transform spawnPoint in spawnPointsToRemove)
        {
            availableSpawnPoints.Remove(spawnPoint);
        }
        spawnPointsToRemove.Clear();


        // Removing all spawn points outside of the screen/limit
        ZoneLimits currentScreenLimits = StageManager.stageManager.currentStage.followSettings.limits;
        foreach (Transform spawnPoint in availableSpawnPoints)
        {
            // Keeps points inside the follow limits shrunk by the margin: with xLimits (-10, 10)
            // and margin 2, x must lie between -8 and 8; y is checked the same way.
            if (spawnPoint.position.x >= currentScreenLimits.xLimits.x + StageManager.stageManager.currentStage.spawnMarginFromScreenEdge &&
                spawnPoint.position.x <= currentScreenLimits.xLimits.y - StageManager.stageManager.currentStage.spawnMarginFromScreenEdge &&
                spawnPoint.position.y >= currentScreenLimits.yLimits.x + StageManager.stageManager.currentStage.spawnMarginFromScreenEdge &&
                spawnPoint.position.y <= currentScreenLimits.yLimits.y - StageManager.stageManager.currentStage.spawnMarginFromScreenEdge)
            {
                continue;
            }
            else
                spawnPointsToRemove.Add(spawnPoint);
        }
        foreach (Transform spawnPoint in spawnPointsToRemove)
        {
            availableSpawnPoints.Remove(spawnPoint);
        }
        spawnPointsToRemove.Clear();

        if (availableSpawnPoints.Count < 1)
        {
            Debug.Log("No available spawn point was found.");
            return;
        }

        if (StageManager.stageManager.currentStage.boostRingSpawnPoints.Length > 0)
        {
            if (StageManager.stageManager.currentStage.boostRingSpawnPoints[0] != null)
            {
                // Integer Random.Range excludes its upper bound, so the index stays within the
                // list.
                newSpawnPoint = availableSpawnPoints[Random.Range(0, availableSpawnPoints.Count)].position;
            }
        }

        thisRing = Instantiate(StageManager.stageManager.currentStage.boostRingPrefab);
        thisRing.transform.position = newSpawnPoint;

        if (StageManager.stageManager.currentStage.ringsHaveRandomRotation)
            thisRing.transform.Rotate(0, 0, Random.Range(0f, 360f));
    }

    IEnumerator TimedSpawning()
    {
        // Tries a spawn before the first wait, then repeats for as long as the coroutine runs.
        while (true)
        {
            if (GameManager.gameManager.gameHasStarted)
            {
                int numOfRings = GameObject.FindGameObjectsWithTag("BoostRing").Length;
                if (numOfRings < StageManager.stageManager.currentStage.maxRingsToSpawn)
                {
                    SpawnRing();
                }
            }
            yield return new WaitForSeconds(Random.Range(StageManager.stageManager.currentStage.spawnFrequencyRange.x, StageManager.stageManager.currentStage.spawnFrequencyRange.y));
        }
    }


    public void RespawnRing(Vector3 position, Vector3 rotation, Transform parent)
    {
        StartCoroutine(RespawnRingTimed(position, rotation, parent));
    }

    IEnumerator RespawnRingTimed(Vector3 position, Vector3 rotation, Transform parent)
    {
        yield return new WaitForSeconds(StageManager.stageManager.currentStage.boostRingRespawnTime);
        GameObject ring = Instantiate(StageManager.stageManager.currentStage.boostRingPrefab);
        ring.transform.position = position;
        ring.transform.localEulerAngles = rotation;
        // Rotation is set while unparented and assigning parent keeps the world pose, so the given
        // angles act as world angles.
        ring.transform.parent = parent;
        // Needs a BoostRingBehavior on the prefab; the respawned ring gets isPermanent and
        // respawnsAfterDestroy set.
        ring.GetComponent<BoostRingBehavior>().isPermanent = true;
        ring.GetComponent<BoostRingBehavior>().respawnsAfterDestroy = true;
    }



}
