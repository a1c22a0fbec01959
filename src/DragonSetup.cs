/*
 * On each enable, reapplies the base dragon and child hues through the linked ColorPicker.
 */
using UnityEngine;

public class DragonSetup : MonoBehaviour {

    public ColorPicker colorPicker;

    public TrailPicker trailPicker;


    void OnEnable() {
        colorPicker.SelectColor(ColorPicker.baseHue);
        colorPicker.SelectChildColor(ColorPicker.baseChildHue);

    }
}
