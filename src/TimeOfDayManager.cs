/*
 * Runs a looping day clock in the static timeOfDay, from 0 to 1, and tints sprites that carry a
 * BGPaletteChange by sampling that component's gradient at the current time. FindBGPalettes fills
 * two lists, palettes and spriteRenderers, that share indices. UpdateColors reads both lists and
 * rescans when a renderer has been destroyed. Update advances the clock every frame and recolors
 * at a fixed interval, while StageManager rescans and recolors after changing which stage is
 * active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeOfDayManager : MonoBehaviour {

    [Header ("Settings")][Range(0,1)]
    public static float timeOfDay;
    [Tooltip("How often, in seconds, the color palettes in the scene update.")]
    public float colorUpdateFrequency = 0.5f;
    /// <summary>
    /// Seconds since the last recolor, compared against colorUpdateFrequency.
    /// </summary>
    private float timeWithoutColorPaletteUpdate = 0f;
    public bool enableDangerMode = true;
    public bool isDangerMode;
    public bool startAtRealTimeOfDay = true;
    [Tooltip("How long a full 24-hour day cycle lasts (in seconds).")]
    public float fullDayCycleTime = 60f;
    public bool pauseTime;

    [Header ("Debugging")]
    [HideInInspector]
    public string timeOfDayString;

    private float prevTimeOfDay;

    public static TimeOfDayManager timeOfDayManager;

    [HideInInspector]
    public BGPaletteChange[] palettes;
    public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();


    void Awake () {
        timeOfDayManager = this;
    }

    void OnValidate() {
        if(!pauseTime) {
            UpdateColors();
        }
    }
    void Start () {
        timeOfDayManager = this;
        FindBGPalettes();
        if(startAtRealTimeOfDay) {
            SetToRealTimeOfDay();
        }
	}

	void Update () {
        if(pauseTime) {
            return;
        }
        timeWithoutColorPaletteUpdate += Time.deltaTime;
        if(timeWithoutColorPaletteUpdate >= colorUpdateFrequency) {
            UpdateColors();
            timeWithoutColorPaletteUpdate = 0f;
        }
        if (prevTimeOfDay != timeOfDay) {
            prevTimeOfDay = timeOfDay;
        }

        if (!pauseTime) {
            // With fullDayCycleTime 60 the clock gains 1/60 per second, so a full day takes one
            // minute before wrapping to 0.
            timeOfDay += (1f / fullDayCycleTime) * Time.deltaTime;
            if (timeOfDay > 1) {
                timeOfDay = 0;
            }
        }
        // KeypadPlus halves the cycle length, doubling the day's speed; KeypadMinus does the
        // reverse.
        if (Input.GetKeyDown (KeyCode.KeypadPlus)) {
            fullDayCycleTime /= 2;
        }
        if (Input.GetKeyDown (KeyCode.KeypadMinus)) {
            fullDayCycleTime *= 2;
        }
    }

    void SetToRealTimeOfDay() {
        // Only the hour counts: any time in hour 18 gives 0.75.
        timeOfDay = DateTime.Now.Hour / 24f;
    }

    public void FindBGPalettes () {
        palettes = FindObjectsOfType (typeof (BGPaletteChange)) as BGPaletteChange[];
        spriteRenderers.Clear();
        foreach (BGPaletteChange p in palettes) {
            // One renderer per palette, so index i in both lists refers to the same object.
            spriteRenderers.Add(p.gameObject.GetComponent<SpriteRenderer> ());
        }
    }
    public void UpdateColors () {
        for (int i = 0; i < spriteRenderers.Count; i++) {
            if (spriteRenderers[i] == null) {
                // A destroyed renderer triggers a rescan and skips recoloring for this call;
                // colors are applied on the next call.
                FindBGPalettes();
                Debug.LogError("Sprite renderer could not be found. Searching scene again for sprite renderers.");
                return;
            }
            // The danger gradient is used only when danger mode is both on and enabled.
            if (isDangerMode && enableDangerMode) {
                spriteRenderers[i].color = palettes[i].dangerColorPalette.Evaluate (timeOfDay);
            } else {
                spriteRenderers[i].color = palettes[i].colorPalette.Evaluate (timeOfDay);
            }
        }
    }
}
