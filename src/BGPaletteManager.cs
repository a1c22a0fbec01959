/*
 * Switches the scene between the dawn, day, dusk and night object groups and shows the current one
 * on a button label. ToggleThroughDayCycles moves currentTimeOfDay around a fixed loop, and
 * ChangeTimeOfDay then turns on only the matching group. Awake applies the starting value from the
 * inspector before any Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGPaletteManager : MonoBehaviour {
    public TimeOfDay currentTimeOfDay = TimeOfDay.Day;
    public GameObject dawnObjects;
    public GameObject dayObjects;
    public GameObject duskObjects;
    public GameObject nightObjects;
    public GameObject generalObjects;

    public Text buttonText;
    [HideInInspector]
    public bool showPaletteSaveWarning;

    void Awake()
    {
        ChangeTimeOfDay();
    }

    void Start()
    {
        buttonText.text = currentTimeOfDay.ToString();
    }

    public void ChangeTimeOfDay()
    {
        SetTimeOfDayObjects();
        ChangePaletteToTimeOfDay();
    }

    /// <summary>
    /// The cycle runs Dawn, Day, Dusk, Night and back to Dawn; the label is updated after the
    /// objects change, so both show the same state.
    /// </summary>
    public void ToggleThroughDayCycles()
    {
        if (currentTimeOfDay == TimeOfDay.Dawn)
        {
            currentTimeOfDay = TimeOfDay.Day;
        }
        else if (currentTimeOfDay == TimeOfDay.Day)
        {
            currentTimeOfDay = TimeOfDay.Dusk;
        }
        else if (currentTimeOfDay == TimeOfDay.Dusk)
        {
            currentTimeOfDay = TimeOfDay.Night;
        }
        else if (currentTimeOfDay == TimeOfDay.Night)
        {
            currentTimeOfDay = TimeOfDay.Dawn;
        }
        ChangeTimeOfDay();
        buttonText.text = currentTimeOfDay.ToString();
    }

    public void SavePaletteToTimeOfDay()
    {
    }

    public void ChangePaletteToTimeOfDay()
    {
        if (currentTimeOfDay == TimeOfDay.Night)
        {
            TimeOfDayManager.timeOfDay = 0f;
        }
        if (currentTimeOfDay == TimeOfDay.Dawn)
        {
            TimeOfDayManager.timeOfDay = 0.25f;
        }
        if (currentTimeOfDay == TimeOfDay.Day)
        {
            TimeOfDayManager.timeOfDay = 0.5f;
        }
        if (currentTimeOfDay == TimeOfDay.Dusk)
        {
            TimeOfDayManager.timeOfDay = 0.75f;
        }
        TimeOfDayManager.timeOfDayManager.UpdateColors();
    }

    /// <summary>
    /// All four groups are switched off first so that exactly one stays on; generalObjects is not
    /// changed here.
    /// </summary>
    void SetTimeOfDayObjects()
    {
        dawnObjects.SetActive(false);
        dayObjects.SetActive(false);
        duskObjects.SetActive(false);
        nightObjects.SetActive(false);
        if (currentTimeOfDay == TimeOfDay.Dawn)
        {
            dawnObjects.SetActive(true);
        }
        if (currentTimeOfDay == TimeOfDay.Day)
        {
            dayObjects.SetActive(true);
        }
        if (currentTimeOfDay == TimeOfDay.Dusk)
        {
            duskObjects.SetActive(true);
        }
        if (currentTimeOfDay == TimeOfDay.Night)
        {
            nightObjects.SetActive(true);
        }
    }
}
