/*
 * Each frame, shifts the texture offset of the trail's material, or of the mesh renderer's
 * material when no trail renderer is present.
 */
using UnityEngine;

public class MaterialScroller : MonoBehaviour
{
	
	[Tooltip("How fast the material will scroll. A positive value will scroll the material to the right and a negative value will scroll it to the left.")]
	public Vector2 materialScrollSpeed;
	public bool isScrolling = true;
	private float xOffset;
	private float yOffset;
	private Material mat;

	void Awake ()
	{
		if (GetComponent<TrailRenderer>() != null) {
			// Using .material rather than sharedMaterial gives this renderer its own instance, so
			// other objects do not scroll.
			mat = GetComponent<TrailRenderer>().material;
		}
		else if (GetComponent<MeshRenderer>() != null) {
			mat = GetComponent<MeshRenderer>().material;
		}
	}

	void Update ()
	{
		if (isScrolling)
		{
			// Reads the current offset each frame, so scrolling accumulates from wherever the
			// offset already is. Speed is subtracted, which flips the sign of the offset change.
			xOffset = mat.mainTextureOffset.x - materialScrollSpeed.x * Time.deltaTime;
			yOffset = mat.mainTextureOffset.y - materialScrollSpeed.y * Time.deltaTime;
			mat.mainTextureOffset = new Vector2(xOffset, yOffset);
		}
	}
}
