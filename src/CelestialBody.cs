/*
 * Rotates its parent every frame, in the editor as well as in play, so a child sun or moon orbits
 * as TimeOfDayManager's static timeOfDay changes.
 */
using UnityEngine;

/// <summary>
/// Handles the orbit position of a celestial body such as the sun or the moon.
/// </summary>
[ExecuteInEditMode]
public class CelestialBody : MonoBehaviour {

    [Header("Settings")]
    [Range(0, 360)]
    public float xOffset;
    [Range(0, 360)]
    public float yOffset;
    public OrbitType orbitType;

    [Header("Debugging")]
    public TimeOfDayManager timeOfDayManager;
    [HideInInspector]
    public Sprite defaultCelestialSprite;

    private Vector3 orbit;
    

    void Update()
    {
        UpdateOrbit();
    }

    /// <summary>
    /// Sets the Celestial Body's orbit.
    /// </summary>
    void UpdateOrbit()
    {
        if (timeOfDayManager == null)
        {
            timeOfDayManager = (TimeOfDayManager)FindObjectOfType(typeof(TimeOfDayManager));
        }

        if (orbitType == OrbitType.IsSetting)
        {
            // Each whole unit of timeOfDay turns the orbit 360 degrees on x; setting bodies add
            // the angle and rising bodies subtract it. For example, at timeOfDay 0.25 a setting
            // body with xOffset 10 sits at 100 degrees.
            orbit = new Vector3(xOffset, yOffset, 0) + new Vector3(360 * TimeOfDayManager.timeOfDay, 0, 0);
        }
        else if (orbitType == OrbitType.IsRising)
        {
            orbit = new Vector3(xOffset, yOffset, 0) - new Vector3(360 * TimeOfDayManager.timeOfDay, 0, 0);
        }
        // Rotates the parent rather than this object, so the body needs a parent to act as its
        // pivot.
        transform.parent.eulerAngles = orbit;
    }
}
