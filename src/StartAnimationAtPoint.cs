/*
 * Each time the object is enabled, plays a chosen animator state from a normalized point between 0
 * and 1.
 */
using UnityEngine;

public class StartAnimationAtPoint : MonoBehaviour
{
    public string animToPlay;
    public int layer;

    [Range(0, 1)]
    public float startAtPoint;
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        anim.Play(animToPlay, layer, startAtPoint);
    }
}
