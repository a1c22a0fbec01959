/*
 * Flower enemy parts: any part with no parent chases the player, and parts other than the main
 * body also face the player plus rotationOffset. When the main body is destroyed, it detaches its
 * first grandchild and enables that child's Animator. EnableColliders detaches a part after 1.1
 * seconds, enables its collider and stops its Animator.
 */
using UnityEngine;
using System.Collections;

public class FlowerEnemyBehavior : MonoBehaviour {
	public GameObject[] pedals;
	public bool mainBody;
	public Vector3 rotationOffset;
	public float moveSpeed = 3f;
	public float newGamePlusSpeedMultiplier = 1f;

	private Transform thisTransform;
	private Transform player;
	private Transform child;
	private bool isQuitting;

	void Awake () {
		thisTransform = transform;
	}

	void OnEnable () {
		if (player == null && GameObject.FindWithTag ("Player") != null) {
			player = GameObject.FindWithTag ("Player").transform;	
		}
	}

	void Update () {
		if (thisTransform.parent == null) { // If it isn't attached to anything.
			if (NewGamePlusManager.instance.isNewGamePlus) {
				thisTransform.position = Vector3.MoveTowards (thisTransform.position, player.position, moveSpeed * newGamePlusSpeedMultiplier * Time.deltaTime);
			} else {
				thisTransform.position = Vector3.MoveTowards (thisTransform.position, player.position, moveSpeed * Time.deltaTime);
			}
		}

		if (!mainBody && thisTransform.parent == null) {
			Vector3 dir = player.position - thisTransform.position;
			dir.Normalize ();
			float angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
			thisTransform.rotation = Quaternion.Euler (0f, 0f, angle);
			thisTransform.localEulerAngles += rotationOffset;
		}
	}


	void OnDestroy () {
		// OnApplicationQuit sets this flag before the objects are torn down, so the detach logic
		// is skipped on quit.
		if (isQuitting) return;
		if (mainBody) {
			// Assumes the main body has a child with its own child; the grandchild is the part
			// that gets freed.
			child = thisTransform.GetChild (0).GetChild (0);
			child.GetComponent<Animator> ().enabled = true;
			child.parent = null;
		}
	}

	void OnApplicationQuit () {
		isQuitting = true;
	}

	/// <summary>
	/// Plain void entry point that starts the coroutine.
	/// </summary>
	void EnableCollidersWrapper () {
		StartCoroutine (EnableColliders ());
	}

	IEnumerator EnableColliders () {
		yield return new WaitForSeconds (1.1f);
		thisTransform.parent = null;
		GetComponent<CircleCollider2D> ().enabled = true;
		GetComponent<Animator> ().enabled = false;
	}
}
