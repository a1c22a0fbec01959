/*
 * Whenever this panel is enabled, shows the current score, submits it as the high score, and then
 * shows the stored high score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueHUD : MonoBehaviour {

	public Text scoreText, highScoreText;

	void OnEnable () {
		scoreText.text = "Score: " + ScoreManager.scoreManager.currentScore.ToString("n0");
		ScoreManager.SetHighScore(ScoreManager.scoreManager.currentScore, true);
		highScoreText.text = "High Score: " + ScoreManager.GetHighScore().ToString("n0");
	}
}
