/*
 * Sits on the dragon's head and collects the dragnorbs it touches (the attack area hands its own
 * through GetCollectable). A dragnorb is counted once: it is marked collected and set moving, so
 * CollectableBehavior arcs it into the head and hides it. The score grows by its value times the
 * combo multiplier, the pickup sound rises in pitch and the dragon grows. In a stage whose
 * preplaced dragnorbs respawn, one that will respawn comes back after the stage's respawn time;
 * StageManager stops those coroutines when a new stage begins.
 */
using System.Collections;
using UnityEngine;

public class PickUpCollectables : MonoBehaviour
{
    public static string collectableTag = "Collectable";
    public int dragnorbsCollected;
    public AudioClip pickupSfx;

    private MultiplierBehavior multiplierBehavior;
    private DragonGrow dragonGrow;

    void Start()
    {
        multiplierBehavior = (MultiplierBehavior)FindObjectOfType(typeof(MultiplierBehavior));
        dragonGrow = GetComponentInParent<DragonGrow>();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == collectableTag)
        {
            GetCollectable(collider);
        }
    }

    public void GetCollectable(Collider2D collider)
    {
        CollectableBehavior collectable = collider.GetComponent<CollectableBehavior>();
        if (collectable == null || collectable.hasBeenCollected)
        {
            return;
        }
        collectable.hasBeenCollected = true;
        collectable.isMoving = true;

        ScoreManager.dragnorbsCollected++;
        dragnorbsCollected++;
        ScoreManager.scoreManager.UpdateScore(collectable.baseValue * multiplierBehavior.multiplier);
        SFXPitchShift.sfxPitchShift.PlayAndPitch(pickupSfx);
        dragonGrow.Grow();

        if (collectable.willRespawn && StageManager.stageManager.currentStage.preplacedDragnorbsWillRespawn)
        {
            StartCoroutine(RespawnDragnorb(collectable, collectable.transform.position));
        }
    }

    IEnumerator RespawnDragnorb(CollectableBehavior collectable, Vector3 position)
    {
        yield return new WaitForSeconds(StageManager.stageManager.currentStage.dragnorbRespawnTime);
        collectable.transform.position = position;
        collectable.OnRespawn();
        collectable.gameObject.SetActive(true);
    }
}
