/*
 * When the dragon's head stays in this trigger, spawns the next mountain segment segmentLength
 * units along its own right axis, once only.
 */
using UnityEngine;

public class MountainSegmentTrigger : MonoBehaviour
{
    public bool hasBeenUsed = false;
    public GameObject mountainSegment;
    public GameObject mountainTopSegment;
    public float segmentLength = 20.0f;

    private void OnTriggerStay2D(Collider2D collider)
    {
        // OnTriggerStay2D fires every physics step, so hasBeenUsed keeps this to a single spawn.
        if(collider.tag == "DragonHead" && !hasBeenUsed)
        {
            SpawnNextSegment();
        }
    }

    void SpawnNextSegment()
    {
        GameObject newMountainSegment = Instantiate(mountainSegment);
        newMountainSegment.transform.Translate(Vector3.right * segmentLength);
        hasBeenUsed = true;
    }


}
