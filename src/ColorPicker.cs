/*
 * Sets a "_HueShift" value on shared materials to recolour either the dragon or the children,
 * chosen by colorPickerMode. The chosen hues are also kept in static fields, which outlive the
 * scene, and the last instance to wake is exposed as a static.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour {

    public GameObject colorPickerPanel;
    public static float baseHue = 0;
    public static float baseChildHue;
    public static ColorPicker instance;
    public Renderer dragonTrailRenderer;
    public Renderer dragonHeadRenderer;
    public Renderer eyeLidRenderer;
    public Renderer[] childRenderers;
    [Range(0f, 1f)]
    public int colorPickerMode;

    void Awake()
    {
        instance = this;
    }

    public void ToggleColorPanel()
    {
        colorPickerPanel.SetActive(!colorPickerPanel.activeInHierarchy);
    }

    public void SelectChildColor(float hue)
    {
        for (int i = 0; i < childRenderers.Length; i++)
        {
            // Changing sharedMaterial affects every renderer that uses the same material, not only
            // those listed here.
            childRenderers[i].sharedMaterial.SetFloat("_HueShift", hue);
        }
        baseChildHue = hue;
    }
    public void SetColorPickerMode(int mode = 0)
    {
        colorPickerMode = mode;
    }

    public void SelectColor(float hue)
    {
        // Mode 0 recolours the trail, head and eyelid; any other mode goes to the child renderers.
        if (colorPickerMode == 0) //dragon body colors
        {
            dragonTrailRenderer.sharedMaterial.SetFloat("_HueShift", hue);
            dragonHeadRenderer.sharedMaterial.SetFloat("_HueShift", hue);
            eyeLidRenderer.sharedMaterial.SetFloat("_HueShift", hue);
            baseHue = hue;
        }
        else
        {
            SelectChildColor(hue);
        }
    }
}
