using UnityEngine;

/* Purpose: Attach to an object and add it as a component to an audio source to have the pitch of the audiosource increase every time you play a sfx
 *          call PlayAndPitch(AudioClip clip) to play and add to pitch amount
 *          Call ResetPitch() to set the pitch back to default pitch
*/
public class SFXPitchShift : MonoBehaviour {

    AudioSource audioSource;
    [HideInInspector]
    public static SFXPitchShift sfxPitchShift;
    public float pitchIncreasePerSfx = 0.1f;
    public float maxPitch = 2f;

	void Awake()
    {
        sfxPitchShift = this;
        audioSource = GetComponent<AudioSource>();
        ResetPitch();
    }

    public void ResetPitch()
    {
        audioSource.pitch = 1;
    }

    public void PlayAndPitch(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
        audioSource.pitch += pitchIncreasePerSfx;
        audioSource.pitch = Mathf.Clamp(audioSource.pitch, 0 , maxPitch);
    }
}
