/*
 * Attack collider behaviour. Enemy dragons it touches burst into dragnorbs, are counted and
 * destroyed, and can extend the combo and speed burst. Collectables it touches are passed to the
 * dragon head's pickup.
 */
using UnityEngine;

public class DragonAttack : MonoBehaviour {

    /// <summary>
    /// mb and dragonSpeedBurst are set from code by DragonAttackTrail when it spawns this collider.
    /// </summary>
    [HideInInspector]
    public MultiplierBehavior mb;
    [HideInInspector]
    public DragonSpeedBurst dragonSpeedBurst;

    public bool continueSpeedBurstOnKill = true;
    
    void OnTriggerEnter2D(Collider2D collider)
    {
		if (collider.tag == "EnemyDragon")
        {
            collider.GetComponent<DragnorbsUponDestruction>().ExplodeInDragnorbs();

            if (continueSpeedBurstOnKill)
            {
                mb.KeepComboGoing();
                dragonSpeedBurst.StartSpeedBurst(false);
            }

			DragonHit.instance.enemiesKilled++;

			Destroy(collider.gameObject);
		}
		if (collider.tag == "Collectable")
        {
			GameObject.FindWithTag("DragonHead").GetComponent<PickUpCollectables>().GetCollectable(collider);
		}
	}
}
