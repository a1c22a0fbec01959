/*
 * Keeps collectables active only near the camera. The "Collectable" objects are gathered once at
 * start, then a coroutine re-checks them every cullUpdateFrequency seconds. Objects inside a
 * square of half-width cullDistance around the camera's x and y are switched on, and the rest are
 * switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragnorbOptimizer : MonoBehaviour
{
    Transform cam;
    Vector3 cameraTopRight, cameraBottomLeft;

    float camDepth;

    public float cullDistance = 20f;
    public float cullUpdateFrequency = .1f;
    
    List<GameObject> dragnorbList = new List<GameObject>();

    void Start()
    {
        cam = StageManager.mainCamera.transform;
        GetAllDragnorbs();
        StartCoroutine(CullDragnorbsCoroutine());
    }

    public void GetAllDragnorbs()
    {
        // FindGameObjectsWithTag returns only active objects, so a refresh taken after culling
        // leaves out collectables that are switched off at that moment.
        dragnorbList.Clear();

        dragnorbList.AddRange(GameObject.FindGameObjectsWithTag("Collectable"));
    }

    void CullDragnorbs()
    {
        // The camera is read again on each pass in case the main camera has changed since start.
        cam = StageManager.mainCamera.transform;

        for (int i = 0; i < dragnorbList.Count; i++)
        {
            Transform child = dragnorbList[i].transform;

            // With the camera at x = 0 and cullDistance 20, an object stays active only for x
            // strictly between -20 and 20, and the same holds for y.
            if (child.position.x > cam.position.x - cullDistance && child.position.x < cam.position.x + cullDistance &&
                child.position.y > cam.position.y - cullDistance && child.position.y < cam.position.y + cullDistance)
            {
                // activeSelf is checked first so SetActive runs only when the state actually
                // changes.
                if (!dragnorbList[i].activeSelf)
                {
                    dragnorbList[i].SetActive(true);
                }
            }
            else
            {
                if (dragnorbList[i].activeSelf)
                {
                    dragnorbList[i].SetActive(false);
                }
            }
        }
    }

    // I can do this because Unity's coroutines, while they look like it, are NOT multithreaded. They simply yield, and return control back to the main thread for later execution.
    IEnumerator CullDragnorbsCoroutine()
    {
        while (true)
        {
            CullDragnorbs();
            yield return new WaitForSeconds(cullUpdateFrequency);
        }
    }
}
