/*
 * The pause button's handler: stops time and shows the pause screen with the current score and
 * child time, or resumes. Ignored while the pause screen animates (AnimatorEvents sets
 * isAnimating).
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    public bool isAnimating;
    public bool isPaused;
    public GameObject pauseScreen;
    public PauseScreenBehavior pauseScreenBehavior;

    public void TogglePause()
    {
        if (isAnimating)
        {
            return;
        }
        isPaused = !isPaused;
        Time.timeScale = isPaused ? 0f : 1f;
        pauseScreen.SetActive(isPaused);
        if (isPaused)
        {
            pauseScreenBehavior.UpdatePauseScreen();
        }
    }
}
