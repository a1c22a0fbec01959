/*
 * Activates one trail object chosen by index, or opens a purchase confirmation screen when
 * MenuManager reports that trail as unavailable.
 */
using UnityEngine;
using KHD;

public class TrailPicker : MonoBehaviour {
    public GameObject[] trails;
    public GameObject confirmPurchaseScreen;

    	public static int defaultTrail = 0;
    	void DeselectAllTrails() {
    		for(int i = 0; i < trails.Length; i++) {
    			if(trails[i] != null) {
    				trails[i].SetActive(false);
    			}
    		}
    	}
    	public void ChooseTrail(int whichTrail) {
            // The static index is set before the availability check, so it holds the requested
            // trail even when the confirm screen opens.
            defaultTrail = whichTrail;
            //Purchasement or Adwatching confirmation screen
            if (!MenuManager.IsTrailAvailable(whichTrail)) {
                Debug.Log("Trail " + whichTrail.ToString() + " is not available.");
                defaultTrail = whichTrail;
                confirmPurchaseScreen.SetActive(true);
                return;
            }
    
            // All trails are turned off first, so a null entry leaves none active; whichTrail must
            // be within the array.
            DeselectAllTrails();
    		if(trails[whichTrail] == null) {
    			Debug.Log("No trail found for element " + whichTrail.ToString());
    			return;
    		}
    		trails[whichTrail].SetActive(true);
    		Debug.Log(trails[whichTrail].name + " used for element " + whichTrail.ToString());
    	}
}
