/*
 * Keeps a pointer sprite four units from the player, facing CollectableManager's current add-timer
 * target. When that target is gone or destroyed, each frame asks the manager to reassign and
 * fetches it again, hiding the sprite while there is none.
 */
using UnityEngine;

public class ExtraTimePointer : MonoBehaviour
{
    public GameObject target;
	public GameObject dragon;
	CollectableManager collectableManager;

	Vector3 newPos;

	void Start ()
	{
		dragon = GameObject.FindWithTag ("Player");
		collectableManager = GameObject.Find ("Game Manager").GetComponent<CollectableManager> ();

		FindTarget ();
	}

	void Update ()
	{
		newPos = dragon.transform.position;

		if (target != null)
        {
            transform.LookAt(target.transform.position);
            transform.position = newPos + transform.forward * 4;
        }
        else
        {
			collectableManager.AssignAddTimers ();

			FindTarget ();
        }
    }

	void FindTarget ()
	{
		target = collectableManager.currentAddTimer;

		if (collectableManager.currentAddTimer == null)
		{
			GetComponentInChildren<SpriteRenderer>().enabled = false;
		}
		else
		{
			GetComponentInChildren<SpriteRenderer>().enabled = true;
		}
	}
}
