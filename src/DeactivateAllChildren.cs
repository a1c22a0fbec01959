/*
 * On wake, deactivates each direct child, which hides its whole subtree.
 */
using UnityEngine;

public class DeactivateAllChildren : MonoBehaviour
{
    void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
