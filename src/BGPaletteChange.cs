/*
 * Holds a normal and a danger background gradient, and can reset the normal one to a fixed
 * six-colour cycle.
 */
using UnityEngine;

public class BGPaletteChange : MonoBehaviour {

    public Gradient colorPalette = new Gradient();
    public Gradient dangerColorPalette = new Gradient();

    GradientColorKey[] gck = new GradientColorKey[6];
    GradientAlphaKey[] gak = new GradientAlphaKey[2];
    
    /// <summary>
    /// The colour keys sit at fixed points from 0 to 1 and begin and end on white, so the cycle
    /// loops without a jump; alpha stays fully opaque throughout.
    /// </summary>
    public void SetDefaultDayCycleKeys()
    {
        gck[0].color = Color.white;
        gck[0].time = 0f;
        gck[1].color = Color.red;
        gck[1].time = 0.25f;
        gck[2].color = Color.green;
        gck[2].time = 0.417f;
        gck[3].color = Color.blue;
        gck[3].time = 0.75f;
        gck[4].color = Color.yellow;
        gck[4].time = 0.875f;
        gck[5].color = Color.white;
        gck[5].time = 1f;
        gak[0].alpha = 1f;
        gak[0].time = 0f;
        gak[1].alpha = 1f;
        gak[1].time = 1f;
        colorPalette.SetKeys(gck, gak);
    }

}
