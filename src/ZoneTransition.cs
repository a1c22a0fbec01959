/*
 * Decides when the dragon is big enough to leave its zone. CheckForZoneTransition compares the
 * head's x scale with six size thresholds, each paired with a zone index. Any passed threshold
 * whose index is above currentZone sets isReadyForZoneTransition and activates the zoneTransition
 * object. currentZone is not changed here, and the flag is never cleared here.
 */
using UnityEngine;


public class ZoneTransition : MonoBehaviour {
	// Cached references.
	[Header("Settings")]
	private DrawCameraBounds zones;

	// References to the dragon head.
	[Header("Debugging")]
	public Transform dragonHead;
	public ScoreManager scoreManager;
	
	// Turn on this bool to start the transition animation.
	public bool isReadyForZoneTransition = false;
	public int currentZone = 0;
	
	private void Awake()
	{
		zones = GetComponent<DrawCameraBounds>();
	}

	// Uses several if statements to check whether the dragon has grown enough for the next zone.
	public void CheckForZoneTransition()
	{
		// Each check is independent, so the thresholds need not be ordered. For example, with
		// currentZone 1 and a scale that passes only sizeNeededForVista, nothing happens; passing
		// sizeNeededForChase shows the markers.
		if (dragonHead.localScale.x >= sizeNeededForVista) {
			if (currentZone < 1) {
				DisplayTransitionMarkers();
			}
		} 
		if (dragonHead.localScale.x >= sizeNeededForChase) {
			if (currentZone < 2) {
				DisplayTransitionMarkers();
			}
		} 
		if (dragonHead.localScale.x >= sizeNeededForCity) {
			if (currentZone < 3) {
				DisplayTransitionMarkers();
			}
		} 
		if (dragonHead.localScale.x >= sizeNeededForSpace) {
			if (currentZone < 4) {
				DisplayTransitionMarkers();
			}
		} 
		if (dragonHead.localScale.x >= sizeNeededForSolarSystem) {
			if (currentZone < 5) {
				DisplayTransitionMarkers();
			}
		} 
		if (dragonHead.localScale.x >= sizeNeededForTheAfter) {
			if (currentZone < 6) {
				DisplayTransitionMarkers();
			}
		}
	}

	// To prevent this from being called every update, turn on the transition markers.
	private void DisplayTransitionMarkers()
	{
		isReadyForZoneTransition = true;
		zoneTransition.SetActive(true);
	}

	// Overrides for transition collider spawning.
	public GameObject zoneTransition;
	public float sizeNeededForVista;
	public float sizeNeededForChase;
	public float sizeNeededForCity;
	public float sizeNeededForSpace;
	public float sizeNeededForSolarSystem;
	public float sizeNeededForTheAfter;
}
