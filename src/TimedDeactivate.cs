/*
 * Deactivates its object a set time after each enable; disabling the component or object cancels
 * the countdown, so a re-enable starts it over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimedDeactivate : MonoBehaviour
{
    public float timeUntilDeactivation = 3f;

    void OnEnable () {
        StartCoroutine (Timed ());
    }
    void OnDisable () {
        StopAllCoroutines ();
    }

    IEnumerator Timed () {
        yield return new WaitForSeconds (timeUntilDeactivation);
        gameObject.SetActive (false);
    }
}
