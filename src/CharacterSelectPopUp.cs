/*
 * Drives a character-select popup that slides in or out through an Animator and shifts the main
 * camera while it is shown. Three tab methods each show one of the dragon, rider or trail grids:
 * pressing a tab while the popup is hidden opens it on that grid, pressing the tab whose grid is
 * already open closes it, and pressing another tab switches grids. SetMenusInactive hides every
 * grid and every tab highlight before one is turned back on, so at most one stays visible.
 * Separately, two methods swap the dragon's head object and body texture.
 */
using UnityEngine;
using UnityEngine.UI;
public class CharacterSelectPopUp : MonoBehaviour
{
    /// <summary>
    /// Tracks whether the popup is on screen; ToggleShow flips it and moves the camera by
    /// moveOffset, so the camera returns to its start only if every show is matched by a hide.
    /// </summary>
    public bool isShowing;
    private Animator anim;

    public Image dragonSelected;
    public Image ridersSelected;
    public Image trailsSelected;

    public Image tapAnywhere;

    public ScrollRect gridScrollRect;
    public RectTransform dragonGridRectTransform;
    public RectTransform ridersGridRectTransform;
    public RectTransform trailsGridRectTransform;

    public Text menuHeaderText;

    public GameObject dragonGrid;
    public GameObject ridersGrid;
    public GameObject trailsGrid;

    [Header("Dragon")]
    public GameObject dragon;
    public GameObject defaultHead;
    public GameObject nightsHead;
    public Texture defaultTexture;
    public Texture nightsTexture;
    /// <summary>
    /// Subtracted from the camera position on show and added back on hide; with the default (-3, 0)
    /// the camera moves 3 units along +x while the popup is open.
    /// </summary>
    public Vector3 moveOffset = new Vector3(-3f, 0f);

	// Use this for initialization
	void Awake() 
    {
        anim = GetComponent<Animator>();
        // Only the dragon highlight is cleared here; Start clears the grids and the other
        // highlights through SetMenusInactive.
        dragonSelected.enabled = false;
        if (tapAnywhere != null)
        {
            tapAnywhere.enabled = false;
        }
	}

    void Start()
    {
        SetMenusInactive();
    }

    /// <summary>
    /// Plays the slide animation that matches the new state and keeps the camera and the "tap
    /// anywhere" image in step with it.
    /// </summary>
    public void ToggleShow()
    {
        if (isShowing)
        {
            anim.Play("titleSlideOut");
            isShowing = false;
            Camera.main.transform.position += moveOffset;
            if (tapAnywhere != null)
            {
                tapAnywhere.enabled = false;
            }
        }
        else
        {
            anim.Play("titleSlideIn");
            isShowing = true;
            Camera.main.transform.position -= moveOffset;
            if (tapAnywhere != null)
            {
                tapAnywhere.enabled = true;
            }
        }
    }

    public void OpenDragonMenu()
    {
        // Toggles when the popup is hidden (to open it) or when the dragon grid is already open
        // (to close it); when another grid is open, it stays shown and only the grid changes.
        if (!isShowing || dragonGrid.activeInHierarchy)
        {
            ToggleShow();
        }
        // Clears whichever grid was open before this one is turned on.
        SetMenusInactive();
        menuHeaderText.text = "DRAGONS";
        dragonSelected.enabled = true;
        dragonGrid.SetActive(true);
        // Points the shared ScrollRect at this grid so scrolling moves the visible content.
        gridScrollRect.content = dragonGridRectTransform;
        // When the toggle above just closed the popup, the grid and highlight that were turned on
        // are hidden again.
        if (!isShowing)
        {   
            SetMenusInactive();
        }
    }
    /// <summary>
    /// Same open, close or switch rule as OpenDragonMenu, applied to the riders grid.
    /// </summary>
    public void OpenRidersMenu()
    {
        if (!isShowing ||ridersGrid.activeInHierarchy)
        {
            ToggleShow();
        }
        SetMenusInactive();
        menuHeaderText.text = "RIDERS";
        ridersSelected.enabled = true;
        ridersGrid.SetActive(true);
        gridScrollRect.content = ridersGridRectTransform;
        if (!isShowing)
        {
            SetMenusInactive();
        }
    }
    /// <summary>
    /// Same open, close or switch rule as OpenDragonMenu, applied to the trails grid.
    /// </summary>
    public void OpenTrailsMenu()
    {
        if (!isShowing || trailsGrid.activeInHierarchy)
        {
            ToggleShow();
        }
        SetMenusInactive();
        menuHeaderText.text = "TRAILS";
        trailsSelected.enabled = true;
        trailsGrid.SetActive(true);
        gridScrollRect.content = trailsGridRectTransform;
        if (!isShowing)
        {
            SetMenusInactive();
        }
    }

    void SetMenusInactive()
    {
        dragonGrid.SetActive(false);
        ridersGrid.SetActive(false);
        trailsGrid.SetActive(false);
        dragonSelected.enabled = false;
        ridersSelected.enabled = false;
        trailsSelected.enabled = false;
    }
    /// <summary>
    /// Flips the popup state whatever it was and hides all grids and highlights.
    /// </summary>
    public void TapAnywhere()
    {
        ToggleShow();
        SetMenusInactive();
    }

    void DeactivateHeads()
    {
        defaultHead.SetActive(false);
        nightsHead.SetActive(false);
    }

    /// <summary>
    /// Hides both heads first so only one is active, then shows the default head and puts the
    /// matching texture on the dragon's material.
    /// </summary>
    public void ActivateDefaultHead()
    {
        DeactivateHeads();
        defaultHead.SetActive(true);
        dragon.GetComponent<Renderer>().material.mainTexture = defaultTexture;
    }

    public void ActivateNightsHead()
    {
        DeactivateHeads();
        nightsHead.SetActive(true);
        dragon.GetComponent<Renderer>().material.mainTexture = nightsTexture;
    }
}
