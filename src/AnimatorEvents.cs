/*
 * Animation events call these at the start and end of an animation to set isAnimating on the
 * linked PauseGame.
 */
using UnityEngine;

/// <summary>
/// Used to activate or deactivate scripts, used by the Unity Animator.
/// </summary>
public class AnimatorEvents : MonoBehaviour {

    public PauseGame pauseGame;

    /// <summary>
    /// Sets pauseGame.isAnimating to false.
    /// </summary>
    public void SetIsAnimatingFalse()
    {
        pauseGame.isAnimating = false;
    }

    /// <summary>
    /// Sets pauseGame.isAnimating to true.
    /// </summary>
    public void SetIsAnimatingTrue()
    {
        pauseGame.isAnimating = true;
    }




}
