/*
 * Scrubs the galaxy animation in step with how far the score has advanced through the current
 * stage.
 */
using UnityEngine;

public class GalaxyBehavior : MonoBehaviour
{
	
	Animator animator;
	ScoreManager scoreManager;
	private float completion;

	void Awake () {
		animator = GetComponent<Animator>();
		scoreManager = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
	}

	void Update () {
		// For example, start 100, score 300 and 400 needed give 0.5, so the animation sits
		// halfway.
		completion = ((scoreManager.currentScore - StageManager.stageManager.scoreAtLevelStart) / (float)StageManager.stageManager.currentStage.additionalScoreNeededToCompleteLevel);
		completion = Mathf.Clamp01(completion);
		animator.Play("galaxyAnimation", 0, completion);
	}
}
