/*
 * On start, spawns one randomly chosen prefab from dragnorbs at this position and makes it a child
 * of this object.
 */
using UnityEngine;

public class DragnorbBehavior : MonoBehaviour
{
    public GameObject[] dragnorbs;

    void Start()
    {
        GameObject newDragnorb = Instantiate(dragnorbs[Random.Range(0, dragnorbs.Length)]);
        newDragnorb.transform.position = this.transform.position;
        newDragnorb.transform.parent = this.gameObject.transform;
    }
}
