/*
 * Attaches itself to the player's Head child and keeps turning to face the object tagged Child,
 * searching again every frame while none is found.
 */
using UnityEngine;

public class TargetPointer :MonoBehaviour {

	public GameObject target;

	void Start () {
		transform.parent = GameObject.FindWithTag("Player").transform.FindChild("Head");
	}

	void Update () {
		if(target == null) {
			target = FindTarget();
		}

		if(target != null) {
			transform.LookAt(target.transform.position);
		}
	}

	GameObject FindTarget() {
		return GameObject.FindWithTag("Child");
	}
}
