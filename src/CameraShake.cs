/*
 * Shakes the view by jittering the main camera's field of view around the value read at Start,
 * then restores that value.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public float shakeFrequency = 0.05f;
    public int numberOfShakes = 10;
    public int numberOfLongShakes = 100;
    public float shakeSeverity = 5f;

    float fov;

    private void Start()
    {
        fov = StageManager.mainCamera.fieldOfView;
    }

    /// <summary>
    /// Must be started as a coroutine; it makes shakeCount changes spaced shakeFrequency seconds apart, so
    /// the default 10 lasts about 0.5 s.
    /// </summary>
    public System.Collections.IEnumerator Shake(int shakeCount = 10)
    {
        for (int i = 0; i < shakeCount; i++)
        {
            Camera.main.fieldOfView = fov + Random.Range(-shakeSeverity, shakeSeverity);

            yield return new WaitForSeconds(shakeFrequency);
        }

        Camera.main.fieldOfView = fov;
    }
}
