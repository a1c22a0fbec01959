/*
 * Runs in edit mode too and drives the shared material's _Val from the time of day.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HSVPaletteShift : MonoBehaviour {

	Renderer thisRenderer;
	public Gradient silhouette = new Gradient();
	
	void Update ()
	{
		UpdateHSVPaletteShift();
	}
	
	void UpdateHSVPaletteShift ()
	{
		if (thisRenderer == null) {
			thisRenderer = GetComponent<Renderer>();
		}
		if (TimeOfDayManager.timeOfDayManager == null) {
			TimeOfDayManager.timeOfDayManager = FindObjectOfType(typeof(TimeOfDayManager)) as TimeOfDayManager;
		}

		// Sets 1 minus the gradient alpha, so alpha 0.25 gives 0.75. Being the shared material,
		// this affects every renderer that uses it.
		thisRenderer.sharedMaterial.SetFloat("_Val", (1 - silhouette.Evaluate(TimeOfDayManager.timeOfDay).a));
	}
}
