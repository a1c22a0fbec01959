/*
 * On each enable, picks the coin sprite by the current area's integer value, so levelSprites needs
 * an entry per area.
 */
using UnityEngine;

public class EndLevelCoin : MonoBehaviour {

    public Sprite[] levelSprites;

    private SpriteRenderer spriteRenderer;

    void Awake() {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    void OnEnable() {
        spriteRenderer.sprite = levelSprites[(int)StageManager.stageManager.currentArea];
    }
}
