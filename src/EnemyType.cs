/*
 * Inspector data for one enemy type: prefab, field cap (0 means unlimited), ticket weight and
 * cluster-size range.
 */
using UnityEngine;

[System.Serializable]
public class EnemyType
{
    public string name;
    public GameObject enemyPrefab;
    public int maxNumOnField = 10;
    public int probabilityTickets = 1;
    public int minClusterNum = 3;
    public int maxClusterNum = 5;
    public float range = 2;
}
