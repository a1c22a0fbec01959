/*
 * Shows the vista hint once: after delayBeforeShowing seconds it plays the sceneTitle animation
 * and records the vistaTutorial key, so later enables skip it.
 */
using UnityEngine;
using System.Collections;

public class VistaTutorial : MonoBehaviour
{
	public Animator vistaTutorial;
	// Time to wait before activating the tutorial.
	public float delayBeforeShowing = 4f;

	// Only show this if it hasn't been shown before.
	private void OnEnable()
	{
		if (PlayerPrefs.HasKey("vistaTutorial"))
		{
			return;
		}
		StartCoroutine(ShowVistaTutorial());
	}

	// Waits a few seconds and then displays the tutorial info.
	private IEnumerator ShowVistaTutorial()
	{
		yield return new WaitForSeconds(delayBeforeShowing);

		vistaTutorial.Play("sceneTitle", 0, 0);
		PlayerPrefs.SetInt("vistaTutorial", 1);
	}
}
