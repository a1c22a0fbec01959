/*
 * Sits on the menu's ScrollRect; the pages are the content's children, and CurrentPage is the page
 * nearest the ScrollRect's horizontal position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapRect : MonoBehaviour
{
    private ScrollRect scrollRect;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public int CurrentPage
    {
        get
        {
            int pages = scrollRect.content.childCount;
            if (pages <= 1)
            {
                return 0;
            }
            return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (pages - 1));
        }
    }
}
