/*
 * Per-stage enemy data read by EnemySpawner: enemy types, spawn points, the tick interval and the
 * initial delay. Most fields are hidden from the inspector but still serialized.
 */
using UnityEngine;

[System.Serializable]
public class LevelEnemies
{
    [Tooltip("The types of enemies in the scene.")]
    [HideInInspector]
    public EnemyType[] enemies;

    public Transform[] enemySpawnPoints;
    [Tooltip("How frequently an enemy cluster will appear.")]
    [HideInInspector]
    public float enemySpawnFrequency = 2;
    [Tooltip("How long (in seconds) before the enemies will appear.")]
    [HideInInspector]
    public float delayBeforeEnemiesAppear = 3;
    [Tooltip("How frequently (in seconds) the number of enemies in a cluster will increase.")]
    [HideInInspector]
    public float difficultyIncreaseFrequency = 10;
    [HideInInspector]
    public int currentDifficultyLevel = 1;
    float currentDifficultyIncreaseTime;
}
