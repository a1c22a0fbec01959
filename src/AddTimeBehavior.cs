/*
 * Makes a pickup that adds timeToAdd seconds to the Timer when the dragon's head or an attack
 * collider touches it. It then destroys itself, and can first ask the Game Manager to spawn a
 * replacement.
 */
using UnityEngine;

public class AddTimeBehavior : MonoBehaviour
{
    public bool spawnTimerOnCollect;
    public float timeToAdd = 15f;
    public GameObject addTimePointer;
    public GameObject thisPointer;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Spawns a pointer aimed at this object; OnDestroy removes that pointer, so it disappears with
    /// the pickup.
    /// </summary>
    void SpawnTimer()
    {
        thisPointer = Instantiate(addTimePointer);
        thisPointer.GetComponent<ExtraTimePointer>().target = this.gameObject;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "DragonHead" || collider.tag == "AttackRadius")
        {
            GameObject.Find("Timer").GetComponent<TimerBehavior>().AdjustTime(timeToAdd);
            if (spawnTimerOnCollect)
            {
                CollectableManager collectableManager = GameObject.Find("Game Manager").GetComponent<CollectableManager>();
                collectableManager.SpawnCollectable(collectableManager.addTimePrefab);
            }
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        Destroy(thisPointer);
    }
}
