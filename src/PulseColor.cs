/*
 * Blends the attached Image's colour each frame between its colour at Awake and shiftToColor,
 * sweeping there and back continuously.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulseColor : MonoBehaviour
{
    Image thisImage;
    Color startingColor;
    public Color shiftToColor = Color.red;
    public float pulseSpeed = 1f;

    // Use this for initialization
    void Awake()
    {
        thisImage = GetComponent<Image>();
        startingColor = thisImage.color;
    }

    // Update is called once per frame
    void Update()
    {
        // The blend goes 0 to 1 and back over 2×pulseSpeed seconds, so a larger pulseSpeed pulses
        // slower; with pulseSpeed 1, at 1.5s the blend is 0.5.
        thisImage.color = Color.Lerp(startingColor, shiftToColor, Mathf.PingPong(Time.time / pulseSpeed, 1));
    }
}
