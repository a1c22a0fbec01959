using UnityEngine;
using System.Collections;

public class GalaxyBoss : MonoBehaviour
{
	public Transform enemySpawnPoint;

	public GameObject follower;
	[Header("Linkers")]
	public GameObject enemySpawnWarningPrefab;

	[Header("Debugging")]
	private bool isInvincible;
	private Animator anim;

	[Header("Settings")]
	[Range(1,5)]
	public int health = 3;
	public float invincibilityTime = 2;
	public float phase1Delay = 5;
	public float phase2Delay = 3;
	public float enemySpawnWarningTime = 0.5f;

	void Awake () {
		anim = GetComponent<Animator>();
	}

	void OnEnable ()
	{
		StartCoroutine(TimedAttacks());
	}

	/// <summary>
	/// Plays the attacks one after another, faster after the first round
	/// </summary>
	IEnumerator TimedAttacks ()
	{
		yield return new WaitForSeconds(phase1Delay);
		float waitTime = phase1Delay;
		while (true)
		{
			anim.Play("meander", 0, 0f);
			yield return new WaitForSeconds(waitTime);
			anim.Play("leftAttack", 0, 0f);
			yield return new WaitForSeconds(waitTime);
			anim.Play("rightAttack", 0, 0f);
			yield return new WaitForSeconds(waitTime);
			anim.Play("xAttack", 0, 0f);
			yield return new WaitForSeconds(waitTime);
			waitTime = phase2Delay;
		}
	}

	/// <summary>Spawns a cluster of followers at the spawn point</summary>
	public void SpawnFollowerCluster (int numberToSpawn = 3) {
		StartCoroutine(SpawnEnemies(follower, numberToSpawn));
	}

	/// <summary>
	/// Spawns enemies after displaying a warning
	/// </summary>
	IEnumerator SpawnEnemies (GameObject enemyToSpawn, int numToSpawn)
	{
		Vector3 spawn = enemySpawnPoint.position;
		GameObject warning = Instantiate(enemySpawnWarningPrefab);
		warning.transform.position = spawn;
		yield return new WaitForSeconds(enemySpawnWarningTime);

		for (int i = 0; i < numToSpawn; i++) {
			GameObject thisEnemy = Instantiate(enemyToSpawn);
			thisEnemy.transform.position = spawn;
		}
	}

	/// <summary>
	/// Invincibility window after being hit
	/// </summary>
	IEnumerator TemporaryInvincibility ()
	{
		isInvincible = true;
		yield return new WaitForSeconds(invincibilityTime);
		isInvincible = false;
	}

	/// <summary>
	/// Called by Destructible upon being hit
	/// </summary>
	public void TakeDamage () 
	{
		if (!isInvincible) {
			health--;
			if (health <= 0) {
				Die();
				ScoreManager.scoreManager.SpawnExit();
			}
			else {
				StartCoroutine(TemporaryInvincibility());
			}
		}
	}

	/// <summary>
	///  Destroys the galaxy gameobject
	/// </summary>
	void Die ()
	{
		Destroy(gameObject);
	}
}
