using UnityEngine;
using System.Collections;

// A spawn point that will spawn enemies.
public class EnemySpawnPoint : MonoBehaviour {
	public Enemy[] enemiesToSpawn;
	public float spawningRadius = 25f; // The point at which enemies will be spawned if this spawned is a spawn-if-ouside (or not within distance.)

	private float percent; // How far the player has progressed through the stage's time.
	private EnemySpawner enemySpawner;
	private Transform player;

	void OnEnable () {
		player = GameObject.FindWithTag ("Player").transform;
		enemySpawner = GameObject.Find ("manager_area_enemy").GetComponent<EnemySpawner> ();

		for (int i = 0; i < enemiesToSpawn.Length; i++) {
			StartCoroutine (SpawningLoop (enemiesToSpawn [i]));
		}
	}


	void OnDisable () {
		StopAllCoroutines ();
	}

    IEnumerator SpawningLoop(Enemy whichEnemy)
    {
        while (true)
        {
            if (TimerBehavior.timerBehavior == null)
            {
                yield return new WaitForSeconds(1f);
            }
            else
            {
                // Set the difficulty percentage
                percent = (TimerBehavior.timerBehavior.startingTime - TimerBehavior.timerBehavior.timeLeft) / TimerBehavior.timerBehavior.startingTime;
				if (GameManager.gameManager.gameHasStarted && !GameManager.gameManager.isGameOver && !enemySpawner.isLevelTransitioning) {
					StartCoroutine (SpawnEnemy (whichEnemy));
				}
				yield return new WaitForSeconds (whichEnemy.waitTime.Evaluate (percent));
			}
        }
	}

	IEnumerator SpawnEnemy (Enemy enemyToSpawn) {
		float distanceFromPlayer = Vector3.Distance (transform.position, player.position);

		if (enemyToSpawn.spawnIfWithinRadius && !enemyToSpawn.spawnIfOutsideRadius && distanceFromPlayer > spawningRadius) yield break;
		if (enemyToSpawn.spawnIfOutsideRadius && !enemyToSpawn.spawnIfWithinRadius && distanceFromPlayer < spawningRadius) yield break;
		if (!enemyToSpawn.spawnIfWithinRadius && !enemyToSpawn.spawnIfOutsideRadius) yield break;

		// Check if the number of that type has exceeded the maxNumberOnField. If the maxNumberOnField is 0, then don't check.
		if (enemyToSpawn.maxNumberOnField != 0) {
			GameObject[] enemiesInScene = GameObject.FindGameObjectsWithTag ("EnemyDragon");
			int thisEnemyTypeNum = 0;
			foreach (GameObject g in enemiesInScene) {
				if (g.name.Substring (0, g.name.Length - 7) == enemyToSpawn.enemy.name) {
					thisEnemyTypeNum++;
				}
			}
			if (thisEnemyTypeNum >= enemyToSpawn.maxNumberOnField) {
				yield break;
			}
		}

		// Instantiate a warning spawn at the correct spawn point.
		GameObject warningGlow = Instantiate (enemySpawner.spawnWarning);
		warningGlow.transform.position = transform.position;

		yield return new WaitForSeconds (enemySpawner.warningWaitTime);

		for (int i = 0; i < (int)enemyToSpawn.clusterSize.Evaluate (percent); i++) {
			GameObject thisEnemy = Instantiate (enemyToSpawn.enemy);
			thisEnemy.transform.position = transform.position;
		}
	}

	// A class to store the type of enemy and how frequently they spawn.
	[System.Serializable]
	public class Enemy {
		public GameObject enemy;
		[Tooltip ("The maximum number of this enemy type you can have on the field. If set to zero, there is no limit.")]
		[RangeAttribute(0, 100)]
		public int maxNumberOnField = 20;
		[Tooltip ("How frequently the enemies will spawn. This lasts as long as the stage time. The x-axis should range from 0 to 1 (start of the stage to zero time left). The y-axis represents the actual time in seconds between spawns.")]
		public AnimationCurve waitTime;
		public AnimationCurve clusterSize;
		public bool spawnIfOutsideRadius;
		public bool spawnIfWithinRadius = true;
	}
}
