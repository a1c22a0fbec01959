using UnityEngine;

/// <summary>
/// For the scene intro, this will allow each child to fly away
/// on their own instead of as a synchronized unit.
/// </summary>
public class EmancipateChildren : MonoBehaviour {
    private Transform thisTransform;

    void Awake() {
        thisTransform = GetComponent<Transform>();
        Transform[] children = GetComponentsInChildren<Transform>();
        foreach (Transform child in children) {
            child.parent = thisTransform.parent;
        }
    }
}
