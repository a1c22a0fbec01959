/*
 * Swaps which area scene is active and runs the timed move from one area to the next. SetArea is
 * the one place that enables a single area root, toggles the new-game-plus root against the main
 * dragon and switches the chase camera script. It then has TimeOfDayManager find the palettes.
 * ShiftToNextArea moves currentArea along a fixed order and calls SetArea. The TransitionDragon
 * coroutine wraps that step with a delay, enemy cleanup, a respawn and a short loss of dragon
 * control.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Handles transition between areas.
/// </summary>
public class AreaManager : MonoBehaviour
{
    [Header("Settings")]
    public Area currentArea;
    public float areaTransitionTime = 4f;
    public bool isNewGamePlus;
    [Tooltip("How long (in seconds) control is taken from the dragon while trasition is happening.")]
    public float takeAwayDragonControlTime = 1f;

    [Header("Area Scenes")]
    public GameObject forestArea;
    public GameObject vista;
    public GameObject chase;
    public GameObject city;
    public GameObject space;
    public GameObject solarSystem;
    public GameObject theAfter;
    public GameObject newGamePlus;

    [Header("Debugging")]
    public GameObject zoneTransition;
    public GameObject areaTransitionBlock;
    public DragonSetup dragonSetup;
    public GameObject mainDragon;
    public TimeOfDayManager timeOfDayManager;
    private DragonGrow dragonGrow;


	void Start ()
	{
        dragonGrow = GameObject.FindWithTag("Player").GetComponent<DragonGrow>();
        // Applies the starting area from the inspector, so only that area's scene is active when
        // play begins.
        SetArea(currentArea);
    }

    /// <summary>
    /// Runs in the editor whenever inspector values change, so choosing another area there shows it
    /// right away; every area reference and timeOfDayManager must be assigned for this to run.
    /// </summary>
    void OnValidate()
    {
        SetArea(currentArea);
    }

    /// <summary>
    /// The order is Forest, Vista, City, Space, SolarSystem, TheAfter. Chase leads on to City but
    /// is never chosen here. TheAfter has no branch, so it stays current and is simply applied
    /// again.
    /// </summary>
    public void ShiftToNextArea()
    {
        if (currentArea == Area.Forest)
        {
            currentArea = Area.Vista;
        }
        else if (currentArea == Area.Vista)
        {
            currentArea = Area.City;
        }
        else if (currentArea == Area.Chase)
        {
            currentArea = Area.City;
        }
        else if (currentArea == Area.City)
        {
            currentArea = Area.Space;
        }
        else if (currentArea == Area.Space)
        {
            currentArea = Area.SolarSystem;
        }
        else if (currentArea == Area.SolarSystem)
        {
            currentArea = Area.TheAfter;
        }
        SetArea(currentArea);
    }

    public void SetArea(Area changeAreaTo)
    {
        currentArea = changeAreaTo;   

        // Every area is switched off first, so exactly one is on afterwards, whatever was active
        // before.
        forestArea.SetActive(false);
        vista.SetActive(false);
        chase.SetActive(false);
        city.SetActive(false);
        space.SetActive(false);
        solarSystem.SetActive(false);
        theAfter.SetActive(false);

        newGamePlus.SetActive(isNewGamePlus);
        mainDragon.SetActive(!isNewGamePlus);

        // The chase camera follow is off by default and switched back on only in the Chase branch.
        Camera.main.GetComponent<MountainChokePointCamFollow>().enabled = false;

        if(currentArea == Area.Forest)
        {
            forestArea.SetActive(true);
        }
        else if (currentArea == Area.Vista)
        {
            vista.SetActive(true);
        }
        else if (currentArea == Area.Chase)
        {
            chase.SetActive(true);
            Camera.main.GetComponent<MountainChokePointCamFollow>().enabled = true;
        }
        else if (currentArea == Area.City)
        {
            city.SetActive(true);
        }
        else if (currentArea == Area.Space)
        {
            space.SetActive(true);
        }
        else if (currentArea == Area.SolarSystem)
        {
            solarSystem.SetActive(true);
        }
        else if(currentArea == Area.TheAfter)
        {
            theAfter.SetActive(true);
        }

        // Called after the area roots are switched, so it runs against the area that was just
        // activated.
        timeOfDayManager.FindBGPalettes();

    }

    /// <summary>
    /// Must be started with StartCoroutine. It stops the dragon turning, resets its growth count,
    /// shows the transition block and waits areaTransitionTime. It then clears enemies, moves to
    /// the next area and places the dragon at spawn_player if that object exists. After waiting
    /// takeAwayDragonControlTime it restores turning, so with the defaults the dragon has no
    /// control for 4 + 1 = 5 seconds.
    /// </summary>
    public IEnumerator TransitionDragon()
    {
        GameObject dragon = GameObject.FindWithTag("Player");
        dragon.GetComponent<DragonMovement>().isTurning = false;
        dragon.GetComponent<DragonGrow>().currentTimesGrown = 0;

        areaTransitionBlock.SetActive(true);

        zoneTransition.SetActive(false);

        yield return new WaitForSeconds(areaTransitionTime);

        zoneTransition.SetActive(false);

        GetComponent<EnemySpawner>().DestroyAllEnemies();

        ShiftToNextArea();

        // Looked up after ShiftToNextArea so the spawn point comes from the new area;
        // GameObject.Find only returns active objects, so the spawn point in the old area, now
        // inactive, is not found.
        GameObject spawnObject = GameObject.Find("spawn_player");
        
        if (spawnObject != null)
        {
            dragon.transform.position = spawnObject.transform.position;
        }

        // Cleared after the dragon is moved, so its trails do not stretch from the old position to
        // the new one.
        GameObject.FindWithTag("Player").GetComponentInChildren<DragonHit>().ClearTrails();

        yield return new WaitForSeconds(takeAwayDragonControlTime);
        dragon.GetComponent<DragonMovement>().isTurning = true;
    }
}
