/*
 * Tracks play time and plays enemy waves in sequence. Update adds frame time only while the game
 * has started and is not over, and mirrors the total in a static field. ActivateWave picks a
 * starting index and waits until the first-play tutorial has written its PlayerPrefs key. It then
 * loops: it hides the previous wave object, activates one random option of the current Wave, waits
 * its waveLength, and advances the index, holding at the last entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveManager : MonoBehaviour {
	// Time played.
	public static float currentTimePlayed = 0;
	// Used to determine which set of waves this game should play.
	[Header("Time played")]
	public float timePlayed = 0;
	public float timePlayedInWave = 0;

	public JumpToWave jumpToWave;
	[System.Serializable]
	public class JumpToWave
	{
		[Tooltip("Does not apply if set to -1 or in the Unity Editor.")]
		[Range(-1, 50)]
		public int whichWave = -1;
		[Tooltip("Does not apply if in the Unity Editor.")]
		[Range(0, 50)]
		public int whichOption = 0;
	}

	[Header("Debugging")]
	[Header("Tutorial")]
	public bool isTrainingWave = false;
	
	// The different waves and their probabilities of being played.
	public Wave[] waves;
	public int currentWave = 0;
	private GameObject currentWaveObject;

	[Header("Waves")]
	public bool enableWaves = true;

	private void Start()
	{
		// Trails start hidden so each appears only when its own wave begins.
		DeactivateAllTrails();

		if (!enableWaves)
		{
			Debug.LogWarning("The Wave Manager will not spawn any enemies or boost rings. Please set \"Enable Waves\" to true.");
		}
	}

	private void Update()
	{
		if (GameManager.gameManager.gameHasStarted == true && GameManager.gameManager.isGameOver == false)
		{
			timePlayed += Time.deltaTime;
			timePlayedInWave += Time.deltaTime;
			currentTimePlayed = timePlayed;
		}
	}

	// Activates a wave.
	public void ActivateWaveWrapper()
	{
		StartCoroutine(ActivateWave());
	}
	public IEnumerator ActivateWave()
	{
		// One exception: the very first interaction with the boost loop.
		if (currentWave == 0 && (PlayerPrefs.HasKey("willPlayTutorialWave") == false))
		{
			// Wave 0 plays only on a first call with currentWave at 0 and no saved key; once the
			// key is set, every later call starts at index 1.
			PlayerPrefs.SetInt("willPlayTutorialWave", 1);
		}
		// Otherwise, the player HAS been through the boost loop once, so move on.
		else
		{
			currentWave = 1;
		}

		// In case we're jumping around debugging.
		bool willOverride = false;
		if (jumpToWave.whichWave != -1)
		{
			// A whichWave other than -1 sets the starting index and makes every wave in the loop
			// use option whichOption instead of a random one.
			willOverride = true;
			currentWave = jumpToWave.whichWave;
		}

		// Loop the spawning sequence during the game.
		while (enableWaves == true)
		{
			// enableWaves is rechecked only after a full waveLength wait.

			// If this is the first time playing, wait till the first time playing routine is over.
			while (PlayerPrefs.HasKey("firstPlaythrough") == false)
			{
				Debug.Log("Is training wave.");
				// Polls every 2 seconds until Tutorial writes firstPlaythrough at its end.
				yield return new WaitForSeconds(2f);
			}

			// Reset the timer which determines the time played in a session.
			timePlayedInWave = 0f;

			// Deactivate the previous wave.
			if (currentWaveObject != null)
			{
				currentWaveObject.SetActive(false);
			}

			// Set this wave from the currentWave int in the wave manager.
			Wave thisWave = waves[currentWave];

			// Random.Range with ints excludes the upper bound, so three options give index 0, 1 or
			// 2.
			if (willOverride)
			{
				currentWaveObject = thisWave.waves[jumpToWave.whichOption];
			}
			else
			{
				// From this wave, choose a random wave.
				currentWaveObject = thisWave.waves[Random.Range(0, thisWave.waves.Length)];
			}
				
			// Activate it...
			currentWaveObject.SetActive(true);

			// At the beginning of the wave, add a glow if there is one.
			if (thisWave.trailToAddAtWaveStart != null)
			{
				thisWave.trailToAddAtWaveStart.SetActive(true);
			}

			// And that's it, handle UI warning.
			if (thisWave.objectToDeactivateAtWaveStart != null)
			{
				thisWave.objectToDeactivateAtWaveStart.SetActive(false);
			}

			Debug.Log("Starting wave " + currentWave + ", " + thisWave.name);

			// Wait the length of the wave before starting the next completely new wave.
			yield return new WaitForSeconds(waves[currentWave].waveLength);
			currentWave += 1;
			// With 4 waves, index 3 becomes 4 and clamps back to 3, so the last wave keeps
			// repeating, with a fresh random option each time.
			currentWave = Mathf.Clamp(currentWave, 0, waves.Length - 1);
		}
	}

	// Deactivates all trails on the waves at runtime.
	private void DeactivateAllTrails()
	{
		for (int i = 0; i < waves.Length; i += 1)
		{
			if (waves[i].trailToAddAtWaveStart != null)
			{
				waves[i].trailToAddAtWaveStart.SetActive(false);
			}
		}
	}
}
