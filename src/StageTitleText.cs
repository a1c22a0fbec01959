/*
 * Shows a two-line stage title each time the object is enabled, then after a delay plays the
 * sceneTitle animation from its start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageTitleText : MonoBehaviour {

    public string stageTitle = "Stage Title";
    public string stageSubtext = "Stage subtext";

    public int stageTitleSize = 240;
    public int stageSubtextSize = 140;
    public bool titleOnTop;

    public float delay = 2f;


    private Animator animator;
    private Text text;
    void Awake () {
        animator = GetComponentInChildren<Animator> ();
        text = GetComponentInChildren<Text> ();
    }
    void OnEnable () {
        // The text starts white and fully transparent on every enable.
        text.color = new Color32 (255, 255, 255, 0);
        if (titleOnTop) {
            // Rich-text size tags set each line's size; titleOnTop decides which line comes first.
            text.text = "<size=" + stageTitleSize + ">" + stageTitle + "</size>\n<size=" + stageSubtextSize + ">" + stageSubtext + "</size>";
        } else {
            text.text = "<size=" + stageSubtextSize + ">" + stageSubtext + "</size>\n<size=" + stageTitleSize + ">" + stageTitle + "</size>";
        }
        StartCoroutine (TimedDelay ());
    }

    IEnumerator TimedDelay () {
        yield return new WaitForSeconds (delay);
        // Normalized time 0 restarts the state even if it is already playing.
        animator.Play ("sceneTitle", 0, 0f);
    }
}
