/*
 * Writes the current score and the child timer's time left into the pause screen's texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreenBehavior : MonoBehaviour
{
    public Text scoreText;
    public Text childTimeText;
    public ChildTimer childTimer;

    public void UpdatePauseScreen()
    {
        scoreText.text = ScoreManager.scoreManager.currentScore.ToString("n0");
        childTimeText.text = Mathf.Ceil(childTimer.timeLeft).ToString();
    }
}
