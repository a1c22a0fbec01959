/*
 * When told to explode, chooses how many dragnorbs to release from a time-based table and then
 * scatters them evenly around a circle from this object's position.
 */
using UnityEngine;

public class DragnorbsUponDestruction : MonoBehaviour
{
    public DragnorbDropTime[] dropRate;
    public GameObject dragnorb;
    int numOfOrbsToExplode;

    [System.Serializable]
    public class DragnorbDropTime
    {
        public float time;
        public int dragnorbsToDrop = 3;
    }

    public void ExplodeInDragnorbs()
    {
        if (dropRate.Length == 0)
        {
            return;
        }

        // The table is read as sorted by ascending time, and the last entry whose time has passed
        // wins. For example, with entries (0s, 3) and (60s, 5), at 75 seconds played 5 orbs drop.
        for (int i = 0; i < dropRate.Length; i++)
        {
            if (WaveManager.currentTimePlayed >= dropRate[i].time)
            {
                numOfOrbsToExplode = dropRate[i].dragnorbsToDrop;
            }
            else
            {
                break;
            }
        }

        if (numOfOrbsToExplode <= 0)
        {
            return;
        }

        // Splits the full circle evenly: with 5 orbs each gets an angle 72 degrees apart (0, 72,
        // 144, 216, 288).
        float degreesApart = 360.0f / numOfOrbsToExplode;

        for (int i = 0; i < numOfOrbsToExplode; i++)
        {
            GameObject currentDragnorb = DragnorbPooler.current.GetPooledDragnorb();
            // Orbs the pool cannot supply are skipped, which leaves a gap at their angle.
            if (currentDragnorb != null)
            {
                currentDragnorb.transform.position = this.transform.position;
                currentDragnorb.GetComponent<CollectableBehavior>().ExplodeInDirection(degreesApart * i);
            }
        }
    }
}
