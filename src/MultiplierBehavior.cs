/*
 * The combo multiplier for dragnorb scores. Each boost ring adds one to it; the combo timer counts
 * up every frame, and once it reaches comboTime the combo ends and the multiplier drops back to 1.
 * KeepComboGoing restarts the timer, and ResetTimer (on being hit) ends the combo at once.
 */
using UnityEngine;

public class MultiplierBehavior : MonoBehaviour
{
    public int multiplier = 1;
    [Tooltip("How long (in seconds) a combo lasts unless it is kept going.")]
    public float comboTime = 5f;
    public float currentTimer;

    void Update()
    {
        currentTimer += Time.deltaTime;
        if (currentTimer >= comboTime)
        {
            multiplier = 1;
        }
    }

    public void AddMultiplier()
    {
        multiplier++;
    }

    public void KeepComboGoing()
    {
        currentTimer = 0f;
    }

    public void ResetTimer()
    {
        currentTimer = 0f;
        multiplier = 1;
    }
}
