/*
 * Holds one music clip per area as inspector fields and has no logic that plays them.
 */
using UnityEngine;

/// <summary>
/// Handles assignment of music assets to Areas.
/// </summary>
public class AudioManager : MonoBehaviour {

    [Header("Area Music")]
    public AudioClip forest;
    public AudioClip vista;
    public AudioClip chase;
    public AudioClip city;
    public AudioClip space;
    public AudioClip solarSystem;
    public AudioClip theAfter;
}
