/*
 * Spawns enemy clusters for the current stage. After the stage's initial delay, each
 * enemySpawnFrequency tick picks an enemy type by weighted tickets and rolls a cluster size. It
 * then starts a coroutine that chooses a spawn point, counts how many of that type are already on
 * the field, shows a warning, waits and instantiates the enemies. Stage values are read from
 * StageManager on each tick, so changes take effect on the next tick. The static instance also
 * serves the rage-mode and destroy-all helpers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {
	public GameObject spawnWarning;
	public GameObject hoopSpawnWarning;
	public float warningWaitTime = 0.5f;
	[HideInInspector]
	public bool isLevelTransitioning; // Tell this script not to spawn enemies.

	static public EnemySpawner instance;

	Vector3 prevSpawn;
	StageManager stageManager;

	void Awake () {
		instance = this;
		stageManager = FindObjectOfType (typeof(StageManager)) as StageManager;
	}

	void Start () {
		StartCoroutine (StartEnemySpawning ());
	}

	IEnumerator StartEnemySpawning () {
		// The delay is read once, while the frequency is read again on every loop pass.
		yield return new WaitForSeconds (stageManager.currentStage.enemies.delayBeforeEnemiesAppear);
		while (true) {
			yield return new WaitForSeconds (stageManager.currentStage.enemies.enemySpawnFrequency);
			if (GameManager.gameManager.gameHasStarted && stageManager.currentStage.isSpawningEnemies && !isLevelTransitioning) {
				int index = GetEnemyIndex ();
                if (index != -1)
                {
                    GameObject enemyToSpawn = stageManager.currentStage.enemies.enemies[index].enemyPrefab;
                    // The int Random.Range excludes its max, so the +1 makes maxClusterNum
                    // reachable: min 3 and max 5 give 3, 4 or 5.
                    int numToSpawn = Random.Range(stageManager.currentStage.enemies.enemies[index].minClusterNum, stageManager.currentStage.enemies.enemies[index].maxClusterNum + 1);

                    StartCoroutine (SpawnEnemyCluster (enemyToSpawn, index, numToSpawn));
                }
			}
		}
	}


	IEnumerator SpawnEnemyCluster (GameObject enemy, int indexNum, int numToSpawn = 1) {
		Vector3 spawnLocation; // each cluster's own, as clusters can overlap during the warning wait
        if (stageManager.currentStage.enemies.enemySpawnPoints.Length > 0)
        {
            // Only points within minimumSpawnDistanceFromDragon of the player qualify; if none do,
            // the cluster ends before any warning appears.
            if (stageManager.currentStage.spawnEnemiesOnlyWhenWithinRangeOfPlayer)
            {
                List<Transform> tempLocations = new List<Transform>();
                Transform player = GameObject.FindWithTag("Player").transform;

                foreach (Transform t in stageManager.currentStage.enemies.enemySpawnPoints)
                {
                    if (t != null && player != null)
                    {
                        if (Vector3.Distance(t.position, player.position) <= stageManager.currentStage.minimumSpawnDistanceFromDragon)
                        {
                            tempLocations.Add(t);
                        }
                    }
                }

                if (tempLocations.Count <= 0) yield break;

                spawnLocation = tempLocations[Random.Range(0, tempLocations.Count)].position;
            }
            else
            {
                spawnLocation = stageManager.currentStage.enemies.enemySpawnPoints[Random.Range(0, stageManager.currentStage.enemies.enemySpawnPoints.Length)].position;
            }
        }
        else
        {
            Debug.Log("No spawn point found. Placing at origin.");
            spawnLocation = Vector3.zero;
        }

        // Check number of selected enemies
        GameObject[] enemiesInScene = GameObject.FindGameObjectsWithTag ("EnemyDragon");
		int thisEnemyTypeNum = 0;
		foreach (GameObject g in enemiesInScene) {
			// Instantiate appends "(Clone)", which is seven characters, so trimming seven recovers
			// the prefab name: "Bat(Clone)" becomes "Bat".
			if (g.name.Substring (0, g.name.Length - 7) == enemy.name) {
				thisEnemyTypeNum++;
			}
		}

		bool enemiesWillSpawn = false;
		for (int i = 0; i < numToSpawn; i++) {
			// The running count enforces the cap per enemy: a cap of 10 with 8 on the field and
			// numToSpawn 4 spawns 2. A cap of 0 means no limit.
			if (thisEnemyTypeNum < stageManager.currentStage.enemies.enemies [indexNum].maxNumOnField || stageManager.currentStage.enemies.enemies [indexNum].maxNumOnField == 0) {
				// A single warning per cluster, shown only when at least one enemy will appear;
				// after the wait, all of them spawn at the same point.
				if (!enemiesWillSpawn) {
					GameObject thisWarning = Instantiate (spawnWarning);
					thisWarning.transform.position = spawnLocation;
					enemiesWillSpawn = true;
					yield return new WaitForSeconds(warningWaitTime);
				}

				thisEnemyTypeNum++;

				GameObject thisEnemy = Instantiate (enemy);
				thisEnemy.transform.position = spawnLocation;
			}
		}
	}

	/// <summary>
	/// Builds a ticket pool: tickets 1 and 3 give [0, 1, 1, 1], so type 1 is picked 3 times in 4.
	/// Types with 0 or fewer tickets never appear, and an empty pool returns -1, which skips the
	/// tick.
	/// </summary>
	int GetEnemyIndex () {
		List<int> eventList = new List<int> ();

        if (stageManager.currentStage.enemies.enemies.Length > 0)
        {
            // Go through each enemy type, and see the number of appearances they are allowed to have in the pool.
            for (int i = 0; i < stageManager.currentStage.enemies.enemies.Length; i++)
            {
                if (stageManager.currentStage.enemies.enemies[i].probabilityTickets > 0)
                {
                    for (int j = 0; j < stageManager.currentStage.enemies.enemies[i].probabilityTickets; j++)
                    {
                        // Add that index that number of times.
                        eventList.Add(i);
                    }
                }
            }
        }

		if (eventList.Count > 0) {
			return eventList [Random.Range (0, eventList.Count)];
		}
			
		return -1;
	}

	/// <summary>
	/// Objects tagged EnemyDragon without an EnemyDragonBehavior are skipped.
	/// </summary>
	public void AllDragonsRageMode () {
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("EnemyDragon");
		foreach (GameObject g in enemies) {
			if (g.GetComponent<EnemyDragonBehavior> () != null) {
				g.GetComponent<EnemyDragonBehavior> ().RageMode ();
			}
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the objects still exist for the
	/// rest of this frame.
	/// </summary>
	public void DestroyAllEnemies () {
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("EnemyDragon");
		foreach (GameObject e in enemies) {
			Destroy (e);
		}
	}
}
