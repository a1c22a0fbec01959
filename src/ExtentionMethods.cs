/*
 * Resets a transform: world position to origin, local rotation to identity, local scale to one.
 */
using UnityEngine;

public static class ExtentionMethods {
	public static void ResetTransformation(this Transform trans) {
		trans.position = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1, 1, 1);
	}
}
