/*
 * Runs one level change at a time. TransitionLevel fades to white, waits transitionTime, asks
 * StageManager to move to its next area, plays the fade-out, and unlocks after 2.5 more seconds.
 * Other scripts reach it through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class TransitionManager : MonoBehaviour
{
	// The transition to and from white.
	public GameObject fadeToWhite;
	public bool enableWhiteFade = true;
	public float transitionTime = 1f;

	// Singleton.
	public static TransitionManager instance;

	// Allows us to prevent other areas from beginning transitions.
	private bool isTransitioning = false;

	// Sets the instance to itself.
	private void Awake()
	{
		// Whichever TransitionManager wakes last is the one that instance points to.
		instance = this;
	}

	// Calls the TransitionLevel coroutine.
	public void TransitionLevelWrapper()
	{
		StartCoroutine(TransitionLevel());
	}

	/// <summary>
	/// This must run as a coroutine, because calling it directly runs none of its body;
	/// TransitionLevelWrapper starts it that way.
	/// </summary>
	public IEnumerator TransitionLevel()
	{
		Debug.Log("Transitioning.");

		// Exit if this instance is already transitioning.
		if (isTransitioning == true)
		{
			yield break;
		}

		// Note that this script is in the middle of a transition.
		isTransitioning = true;

		// If this bool is enabled, activate and play the whitepanel.
		if (enableWhiteFade == true)
		{
			fadeToWhite.SetActive(true);
		}
		
		yield return new WaitForSeconds(transitionTime);

		// Tell the Stage Manager to move to the next area.
		StageManager.stageManager.SetStage(StageManager.stageManager.GetNextArea());
		
		// End the white transition once the scene change is complete.
		if (enableWhiteFade == true)
		{
			fadeToWhite.GetComponentInChildren<Animator>().Play("fadeOut", 0, 0);
		}
		
		// Finally, once the fade has played out, unlock this class.
		yield return new WaitForSeconds(2.5f);
		isTransitioning = false;
		// The panel is deactivated here even when enableWhiteFade is off.
		fadeToWhite.SetActive(false);
	}
}
