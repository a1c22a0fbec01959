/*
 * Runs the first-play tutorial once: CheckForTutorial starts a timed sequence only while the
 * firstPlaythrough PlayerPrefs key is missing. The sequence shows the steering title and waits for
 * the training hoop to be destroyed. It then shows looping, warns of and spawns the training
 * enemy, and waits for that enemy to be destroyed too. The key is written only at the very end, so
 * a session that quits midway replays the whole tutorial next time, and WaveManager holds back its
 * waves until the key exists.
 */
using UnityEngine;

using System.Collections;

public class Tutorial : MonoBehaviour
{
	// Controlled via animations.
	public GameObject steering;
	public GameObject looping;
	public GameObject growing;

	// Overrides.
	public GameObject trainingHoop;
	public GameObject trainingEnemy;
	public GameObject enemySpawnWarning;
	
	// Internal.
	private int currentTutorialPhase = 1;

	#region First Check, First Hoop Check, and Players Pref Grab

	// Handles everything tutorial related.
	public void CheckForTutorial()
	{
		if (IsFirstTimePlaying())
		{
			StartCoroutine(StartTutorial());
		}
	}

	private IEnumerator StartTutorial()
	{
		// Wait a few seconds before starting the tutorial sequence.
		yield return new WaitForSeconds(5f);
		
		KHD.FlurryAnalytics.Instance.LogEvent("Time To Get First Hoop", true);

		// First, display the steering tutorial.
		steering.GetComponent<Animator>().Play("sceneTitle", 0, 0);
		
		// Activate the training hoop.
		trainingHoop.SetActive(true);
		
		// While there's a training hoop in the scene, take note, and pause the sequence.
		while (trainingHoop != null)
		{
			// Unity's == treats a destroyed object as null, so this waits for the hoop to be
			// destroyed; merely deactivating it keeps the loop polling every 0.25 seconds.
			yield return new WaitForSeconds(0.25f);
		}
		
		KHD.FlurryAnalytics.Instance.EndTimedEvent("Time To Get First Hoop", null);

		yield return new WaitForSeconds(2.5f);
		
		// Once the player is successful with the training hoop, play the looping tutorial.
		looping.GetComponent<Animator>().Play("sceneTitle", 0, 0);

		yield return new WaitForSeconds(2f);

		// Spawn a warning text at the right of the screen.
		enemySpawnWarning.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		// Finally, spawn a special enemy.
		trainingEnemy.SetActive(true);

		yield return new WaitForSeconds(3f);

		// Display the iterative movement text.
		growing.GetComponent<Animator>().Play("sceneTitle", 0, 0);

		// While there's a training enemy in the scene, take note, and pause the sequence.
		while (trainingEnemy != null)
		{
			yield return new WaitForSeconds(1f);
		}

		yield return new WaitForSeconds(1f);

		// Otherwise, end the tutorial.
		PlayerPrefs.SetInt("firstPlaythrough", 1);
	}

	private bool IsFirstTimePlaying()
	{
		if (PlayerPrefs.HasKey("firstPlaythrough"))
		{
			return false;
		}
		return true;
	}
	#endregion
}
