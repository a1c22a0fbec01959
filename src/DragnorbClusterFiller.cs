/*
 * Fills a cluster at Start by walking its direct children. Each child tagged DragnorbSpawn
 * receives a dragnorb from the pool, and each child tagged HoopSpawn receives a new boost ring
 * from the current stage. Everything spawned goes under the object named "Dragnorbs Parent".
 */
using UnityEngine;

public class DragnorbClusterFiller : MonoBehaviour {

    public GameObject dragnorb;
    public GameObject boostRing;
    Transform dragnorbsParent;

    void Start() {
        // The stage's prefab replaces any boost ring set in the inspector.
        boostRing = StageManager.stageManager.currentStage.boostRingPrefab;
        dragnorbsParent = GameObject.Find("Dragnorbs Parent").transform;
        FillInDragnorbs();
    }

    void FillInDragnorbs() {
        foreach (Transform child in transform) {
            if (child.tag == "DragnorbSpawn") {
                GameObject currentDragnorb = DragnorbPooler.current.GetPooledDragnorb();
                // When the pool has nothing to give, that spawn point is skipped, while hoops are
                // always instantiated.
                if (currentDragnorb != null) {
                    currentDragnorb.transform.position = child.transform.position;
                    currentDragnorb.transform.parent = dragnorbsParent;
                }
            }
            if (child.tag == "HoopSpawn") {
                GameObject hoop = Instantiate(boostRing);
                hoop.transform.position = child.transform.position;
                hoop.transform.parent = dragnorbsParent;
			}
        }
    }
}
