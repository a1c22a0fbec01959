/*
 * Moves a top bar horizontally with a target RectTransform and highlights the Text child that
 * matches the ScrollSnapRect's current page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopUIBarFollow : MonoBehaviour {

    public RectTransform targetRectTransform;
    public float followDampen = .5f;
    public float xOffset = 100f;

    public Color selectedColor;
    public Color UnselectedColor;

    private float startingX;
    private float targetStartingX;
    private RectTransform thisRectTransform;
    private Vector2 newPos;
    private ScrollSnapRect scrollSnapRect;
    private int prevPage = -1;

    private Text[] topTexts;

    void Awake () {
        thisRectTransform = GetComponent<RectTransform> ();
        scrollSnapRect = (ScrollSnapRect) FindObjectOfType (typeof (ScrollSnapRect));
        topTexts = GetComponentsInChildren<Text> ();
        startingX = thisRectTransform.anchoredPosition.x;
        targetStartingX = targetRectTransform.anchoredPosition.x;
    }

    void Update () {
        if (prevPage != scrollSnapRect.CurrentPage) {
            UpdateTextHighlight ();
        }
        newPos = thisRectTransform.anchoredPosition;
        // Offset is measured from the target's starting x: startingX 0, target moved from 0 to
        // -200, xOffset 100 and followDampen 0.5 give (0 - 200 + 100) × 0.5 = -50.
        newPos.x = (startingX + (targetRectTransform.anchoredPosition.x - targetStartingX) + xOffset) * followDampen;
        thisRectTransform.anchoredPosition = newPos;
    }

    void UpdateTextHighlight () {
        foreach (Text t in topTexts) {
            t.color = UnselectedColor;
        }
        // Texts are indexed by page, so CurrentPage must be below the number of child Text
        // components.
        topTexts[scrollSnapRect.CurrentPage].color = selectedColor;
    }
}
