/*
 * Moves a dragonfly back and forth along x between two limits. It reverses direction and flips its
 * child sprite vertically on reaching either end, and in New Game Plus its speed is scaled by a
 * multiplier.
 */
using UnityEngine;

public class DragonflyBehavior : MonoBehaviour
{

    private Transform thisTransform;

    public float moveSpeed = 3.0f;
    public float newGamePlusMovementMultiplier = 1.0f;
    /// <summary>
    /// x is the left turn-around point and y is the right one.
    /// </summary>
    public Vector2 xLimits = new Vector2(-10.00f, 10.00f);
    private Vector3 moveVector = Vector3.left;

    // Use this for initialization
    void Awake()
    {
        thisTransform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {

        Move();

    }

    private void Move() {
        // Direction changes only at a limit, so the dragonfly keeps going the same way until it
        // reaches the opposite bound.
        if (thisTransform.position.x <= xLimits.x) {
            if (GetComponentInChildren<SpriteRenderer> ()) {
                GetComponentInChildren<SpriteRenderer> ().flipY = true;
            }
            moveVector = Vector3.right;
        }

        if (thisTransform.position.x >= xLimits.y) {
            if (GetComponentInChildren<SpriteRenderer> ()) {
                GetComponentInChildren<SpriteRenderer> ().flipY = false;
            }
            moveVector = Vector3.left;
        }

        if (NewGamePlusManager.instance.isNewGamePlus) {
            thisTransform.position += moveVector * moveSpeed * newGamePlusMovementMultiplier * Time.deltaTime;
        } else {
            thisTransform.position += moveVector * moveSpeed * Time.deltaTime;
        }
    }
}
