/*
 * Plays one-shot clips through a single AudioSource that Awake stores in a static field, shared by
 * both static play methods.
 */
using UnityEngine;

public class SFX : MonoBehaviour {

    public static AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public static void PlaySFX(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
        audioSource.pitch = 1;
    }

    public static void PlaySFXAtRandomPitch(AudioClip clip, float pitchVariance)
    {
        // A variance of 0.1 gives a pitch between 0.9 and 1.1.
        audioSource.pitch = 1 + Random.Range(-pitchVariance, pitchVariance);
        audioSource.PlayOneShot(clip);
    }
}
