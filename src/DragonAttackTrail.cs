/*
 * Lays a trail of attack nodes behind the dragon and turns a closed loop into an attack. While
 * placing, it drops a node at the dragon's position every minTimeBetweenNodes seconds and keeps at
 * most maxNumOfNodes of them, dropping the oldest. When the dragon touches any node but the
 * newest, it plays a sound and spawns a scaled explosion. It then builds a polygon collider from
 * the touched node through the newest one and passes that collider the speed-burst and multiplier
 * references before clearing every node. Placing stops after the explosion until the next mouse
 * click.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonAttackTrail : MonoBehaviour
{
    Transform thisTransform;
    DragonSpeedBurst dragonSpeedBurst;

    Vector3 prevNodeLocation;

    public bool isPlacingNodes = true;

    public int maxNumOfNodes = 8;

    public float minTimeBetweenNodes = .5f;
    float currentTimeBetweenNodes;

    public float attackExplosionTime = 1f;
    public float explosionScaleFactor = 1f;

    public GameObject attackNodePrefab;
    public GameObject attackExplosionPrefab;
    public GameObject attackColliderPrefab;

    public AudioClip attackSfx;

    public TrailRenderer whiteTrail;

    public MultiplierBehavior multiplierBehavior;

    public List<GameObject> attackNodes = new List<GameObject>();

    void Awake ()
	{
		thisTransform = GetComponent<Transform>();
        dragonSpeedBurst = GetComponent<DragonSpeedBurst>();
	}

    void Update()
    {
        // A click restarts node placement after SpawnAttackExplosion has stopped it.
        if (GameManager.gameManager.gameHasStarted && !GameManager.gameManager.isGameOver && Input.GetMouseButtonDown(0))
        {
            isPlacingNodes = true;
        }

        if (isPlacingNodes && GameManager.gameManager.gameHasStarted)
        {
            if (currentTimeBetweenNodes >= minTimeBetweenNodes)
            {
                currentTimeBetweenNodes = 0;

                // With the cap at 8, adding a ninth node first destroys the oldest one and removes
                // it from the list.
                if (attackNodes.Count >= maxNumOfNodes)
                {
                    Destroy(attackNodes[0].gameObject);
                    attackNodes.RemoveAt(0);
                }

                GameObject newNode = Instantiate(attackNodePrefab);
                newNode.transform.position = thisTransform.position;
                prevNodeLocation = thisTransform.position;

                attackNodes.Add(newNode);
            }

            currentTimeBetweenNodes += Time.deltaTime;
        }
        else
        {
            // Resetting the timer while not placing makes the first node after a new click wait a
            // full interval.
            currentTimeBetweenNodes = 0;
        }
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        // The newest node is excluded because it was just dropped at the dragon's own position and
        // would trigger at once.
        if (col.CompareTag("AttackNode") && attackNodes.Count > 0 && col != attackNodes[attackNodes.Count -1].GetComponent<CircleCollider2D>())
        {
            SFX.PlaySFX(attackSfx);

			// Integer midpoint between the touched node and the end of the list; with the touched
			// index at 2 and 8 nodes, (2 + 8) / 2 = 5.
			int midPoint = (attackNodes.IndexOf(col.gameObject) + attackNodes.Count) / 2;

            Vector3 explosionPosition = (attackNodes[midPoint].transform.position + col.transform.position) / 2;

            // The explosion's size is the distance between the midpoint node and the touched node.
            float explosionScale = Vector3.Distance(attackNodes[midPoint].transform.position, col.transform.position);

            SpawnAttackExplosion(explosionPosition, explosionScale);

			// The collider uses the nodes from the touched one to the newest; with index 2 of 8,
			// that is nodes 2 to 7, so 6 points.
			Vector2[] colliderPoints = new Vector2[attackNodes.Count-attackNodes.IndexOf(col.gameObject)];

			int touchedNodeIndex = attackNodes.IndexOf(col.gameObject);

			for (int i = 0; i < colliderPoints.Length; i++)
			{
				Vector2 nodePos = new Vector2();
				nodePos.x = attackNodes[i + touchedNodeIndex].transform.position.x;
				nodePos.y = attackNodes[i + touchedNodeIndex].transform.position.y;
				colliderPoints[i] = nodePos;
			}

			GameObject attackCollider = Instantiate(attackColliderPrefab);
            DragonAttack attackColliderScript = attackCollider.GetComponent<DragonAttack>();

            attackColliderScript.dragonSpeedBurst = this.dragonSpeedBurst;
            attackColliderScript.mb = multiplierBehavior;

            attackCollider.GetComponent<PolygonCollider2D>().points = colliderPoints;
			// Clears the nodes after their positions are copied, so the loop cannot trigger a
			// second time.
			DestroyAttackNodes();
		}
    }

    public void DestroyAttackNodes()
    {
        // Destroys every active object tagged "AttackNode", not only those in the list.
        GameObject[] nodes = GameObject.FindGameObjectsWithTag("AttackNode");

        foreach (GameObject node in nodes)
        {
            Destroy(node);
        }
        attackNodes.Clear();
    }

    private void SpawnAttackExplosion(Vector3 explosionPosition, float explosionScale)
    {
        // Clearing the trail and stopping placement means a new loop starts only after the next
        // click.
        whiteTrail.Clear();
        isPlacingNodes = false;
        // The distance is scaled by explosionScaleFactor and applied evenly on all three axes.
        explosionScale *= explosionScaleFactor;
        GameObject attackExplosion = Instantiate(attackExplosionPrefab);
        attackExplosion.transform.position = explosionPosition;
        attackExplosion.transform.localScale = new Vector3(explosionScale, explosionScale, explosionScale);

        // The explosion object is destroyed after attackExplosionTime seconds.
        Destroy(attackExplosion, attackExplosionTime);
    }
}
