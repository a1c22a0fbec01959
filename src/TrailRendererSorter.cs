/*
 * Applies the configured sorting layer and order to the object's TrailRenderer once, in Awake.
 */
using UnityEngine;

public class TrailRendererSorter : MonoBehaviour
{
    public string sortingLayer;
    public int sortOrder;

    private TrailRenderer trailRenderer;

    void Awake()
    {
        trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.sortingLayerName = sortingLayer;
        trailRenderer.sortingOrder = sortOrder;
    }
}
