/*
 * Sweeps a "_HueShift" shader value back and forth between ColorPicker.baseHue and baseHue plus
 * hueIncrease while isHueShifting is on. The value goes to the shared materials of this object,
 * the head and an optional eyelid renderer. StopHueShift writes the base hue back.
 */
using UnityEngine;

public class SpeedBurstHueShift : MonoBehaviour {
	public bool isHueShifting = false;
	public float hueIncrease = 90f;
	public float hueShiftSpeed = 360f;

	public Renderer headRenderer;
	public Renderer eyelidRenderer;


	private float startingHue;
	private float endingHue;
	private float currentShiftValue;

	private Renderer thisRenderer;
	private bool shiftingUp;

	/// <summary>
	/// Set by Awake, so with several instances the last one to wake is the one stored here.
	/// </summary>
	public static SpeedBurstHueShift instance;



	void Awake()
	{
		instance = this;

		if (thisRenderer == null)
		{
			thisRenderer = GetComponent<Renderer>();
		}

		if (headRenderer == null)
		{
			headRenderer = GetComponentInChildren<Renderer>();
		}
	}

	public void StartHueShift()
	{
		isHueShifting = true;
		startingHue = ColorPicker.baseHue;
		endingHue = startingHue + hueIncrease;
		currentShiftValue = startingHue;
	}

	public void StopHueShift()
	{
		isHueShifting = false;
		currentShiftValue = ColorPicker.baseHue;
		UpdateHue(currentShiftValue);
	}

	void Update()
	{
		if (isHueShifting)
		{
			// shiftingUp starts false, so the first frame dips below startingHue, is clamped back,
			// and flips to rising.
			if (shiftingUp)
			{
				currentShiftValue += hueShiftSpeed * Time.deltaTime;
			}
			if (!shiftingUp)
			{
				currentShiftValue -= hueShiftSpeed * Time.deltaTime;
			}

			// With hueIncrease 90 and hueShiftSpeed 360, each sweep between the two bounds takes
			// 0.25 seconds.
			if (currentShiftValue >= endingHue)
			{
				shiftingUp = false;
				currentShiftValue = endingHue;
			}
			if (currentShiftValue <= startingHue)
			{
				shiftingUp = true;
				currentShiftValue = startingHue;
			}

			UpdateHue(currentShiftValue);
		}
	}

	public void UpdateHue (float hue) 
	{
		// sharedMaterial changes the material asset itself, so every renderer using it shows the
		// new hue.
		thisRenderer.sharedMaterial.SetFloat("_HueShift", hue);
		headRenderer.sharedMaterial.SetFloat("_HueShift", hue);
		if (eyelidRenderer != null)
		{
			eyelidRenderer.sharedMaterial.SetFloat("_HueShift", hue);
		}
	}

}
