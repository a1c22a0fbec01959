/*
 * Manages pickups for a stage. At start it enables one randomly chosen "AddTime" object and hides
 * all the others, then spawns the timer pointer. SpawnCollectable places new instances at random
 * points inside the spawn ranges, but never closer to the dragon than minSpawnRadiusFromDragon.
 */
using UnityEngine;

public class CollectableManager : MonoBehaviour {
    public GameObject collectablePrefab;
    public GameObject addTimePrefab;
    public Vector2 xSpawnRange;
    public Vector2 ySpawnRange;
    public Vector2 zSpawnRange;
    public int numberOfCollectablesToSpawn = 35;
    public float minSpawnRadiusFromDragon = 1.5f;
    public GameObject dragon;
    public ZoneTransition zoneTransition;
    public GameObject timerPointer;
    public int addTimersToSpawn = 1;
    public GameObject[] addTimers;
    public GameObject currentAddTimer;

	// Use this for initialization
	void Start () 
    {
        AssignAddTimers();
        SpawnPointer();
	}

    void SpawnPointer()
    {
        Instantiate(timerPointer);
    }

    public void AssignAddTimers()
    {
        addTimers = GameObject.FindGameObjectsWithTag("AddTime");
        // Nothing changes if no add-timers exist or a zone transition is ready.
        if (addTimers.Length > 0 && !zoneTransition.isReadyForZoneTransition)
        {
            for (int i = 0; i < addTimers.Length; i++)
            {
                addTimers[i].GetComponent<CircleCollider2D>().enabled = false;
                addTimers[i].GetComponentInChildren<SpriteRenderer>().enabled = false;
            }
            // The int Random.Range excludes the upper bound, so the index runs from 0 to Length -
            // 1.
            int randomIndex = Random.Range(0, addTimers.Length);
            addTimers[randomIndex].GetComponent<CircleCollider2D>().enabled = true;
            addTimers[randomIndex].GetComponentInChildren<SpriteRenderer>().enabled = true;
            currentAddTimer = addTimers[randomIndex];
        }
    }
    public void SpawnCollectable(GameObject collectable)
    {
        GameObject newCollectable = Instantiate(collectable);
        Vector3 spawnPoint = GetRandomSpawnPoint();
        // Keeps drawing new points until one is at least minSpawnRadiusFromDragon away from the
        // dragon.
        while (Vector3.Distance(dragon.transform.position, spawnPoint) < minSpawnRadiusFromDragon)
        {
            spawnPoint = GetRandomSpawnPoint();
        }
        newCollectable.transform.position = spawnPoint;
    }

    Vector3 GetRandomSpawnPoint()
    {
        Vector3 randomSpawnPoint = new Vector3(Random.Range(xSpawnRange.x, xSpawnRange.y), Random.Range(ySpawnRange.x, ySpawnRange.y), Random.Range(zSpawnRange.x, zSpawnRange.y));
        return randomSpawnPoint;
    }
}
