/*
 * Gives a boost ring a lifetime taken from the current stage and, when it is collected, can ask
 * the hoop spawner to place a new ring where it was.
 */
using UnityEngine;

/// <summary>
/// Handles player interaction with boost hoops.
/// </summary>
public class BoostRingBehavior : MonoBehaviour
{
    public bool isPermanent;
    public bool respawnsAfterDestroy;
    private Vector3 startRotation;

    private void OnEnable()
    {
        // A lifetime of zero or less, or isPermanent, keeps the ring alive. Otherwise destruction
        // and the despawn animation are timed from the same value; for example, a 5 s lifetime
        // plays the animation at 4.7 s.
        if (StageManager.stageManager.currentStage.boostRingLifetime > 0 && !isPermanent)
        {
            Destroy(gameObject, StageManager.stageManager.currentStage.boostRingLifetime);
            StartCoroutine(PlayDespawnAnimation());
        }

        if (StageManager.stageManager.currentArea == Area.City)
        {
            GetComponent<Animator>().Play("hueShift", 1, 0f);
        }

        // Stored on enable so that a respawn uses the ring's original rotation.
        startRotation = transform.localEulerAngles;
    }


    public void Collect()
    {
        if(respawnsAfterDestroy)
        {
            var ringSpawner = (RandomHoopSpawns)FindObjectOfType(typeof(RandomHoopSpawns));
            ringSpawner.RespawnRing(transform.position, startRotation, transform.parent);
        }
    }

    public void DisableAnimator()
    {
        GetComponent<Animator>().enabled = false;
    }
    System.Collections.IEnumerator PlayDespawnAnimation()
    {
        yield return new WaitForSeconds(StageManager.stageManager.currentStage.boostRingLifetime - 0.3f);
        GetComponent<Animator>().Play("boostRingGet", 0, 0f);
    }
}
