/*
 * Releases up to five children of the "outer" child into the scene root with their colliders
 * turned on, then destroys this object.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    Transform currentChild;

    public void SelfDestruct()
    {
        Transform outer = transform.FindChild("outer");

        for (int i = 0; i < 5; i++)
        {
            if (outer.childCount <= 0)
            {
                break;
            }

            // Index 0 is read each time because unparenting a child shifts the next one down to
            // index 0.
            currentChild = outer.GetChild(0);
            currentChild.GetComponent<CircleCollider2D>().enabled = true;
            currentChild.parent = null;
        }

        Destroy(gameObject);
    }
}
