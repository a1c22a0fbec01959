/*
 * Inspector camera-follow settings: movement limits, lag, z-distance curve and extra zoom during
 * boosts, where a negative value moves the camera further back.
 */
using UnityEngine;

[System.Serializable]
public class FollowSettings {
	[Tooltip ("The X and Y limits the camera can move.")]
	public ZoneLimits limits;
	[Tooltip ("How far back the camera lags from the dragon. Lower means it follows closer.")]
	public float followDampen = 0.7f;
	[Tooltip ("How far back the camera will move on the z-axis.")]
	public AnimationCurve cameraZCurve;
	[Tooltip ("How much further back the camera moves from the dragon when going through a boost ring. Negative number means further back.")]
	public float speedBurstZoomOut = 5f;
}
