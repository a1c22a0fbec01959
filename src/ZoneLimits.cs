/*
 * Serializable per-axis bounds, with x as the minimum and y as the maximum.
 */
using UnityEngine;

[System.Serializable]
public class ZoneLimits {
    public Vector2 xLimits;
    public Vector2 yLimits;
}
