/*
 * On Start, creates one randomly chosen prefab from the list at this object's position.
 */
using UnityEngine;

public class SpawnPrefabs : MonoBehaviour
{
	private Transform thisTransform;
	public GameObject[] prefabs;

    // Use this for initialization
    void Start()
    {
		thisTransform = transform;
		// The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
		// be picked.
		var rPrefab = Instantiate(prefabs[Random.Range(0,prefabs.Length)]);
		rPrefab.transform.position = thisTransform.position;
	}
}
