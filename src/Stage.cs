/*
 * Holds one stage's settings, edited in the Unity inspector. These cover dragon growth and speed
 * curves, camera following, enemy and boost ring spawning, dragnorb respawning, music, level
 * timing, score thresholds and transition timing. Header, Tooltip and HideInInspector only shape
 * how the fields are shown there.
 */
using UnityEngine;

[System.Serializable]
public class Stage
{
	[Header("Dragon Settings")]
	public AnimationCurve dragonGrowth;

	public AnimationCurve speedCurve;

	public GameObject trailGainedUponLevelStart;

	public GameObject levelCompletionCoin;

	[Header("Camera")]
	public FollowSettings followSettings;

	/// <summary>
	/// Hidden from the inspector but still serialized as a public field, so it cannot be edited
	/// there.
	/// </summary>
	[HideInInspector]
	public LevelEnemies enemies;
	public EnemySpawnPoint[] enemySpawns;

	[Tooltip("Determines whether boost rings will spawn once the level has been completed.")]
	public bool stopRingSpawnsOnLevelComplete;
	public bool timedRings;

	public GameObject boostRingPrefab;

	public Transform[] boostRingSpawnPoints;

	[Header("Dragnorbs")]
	public bool preplacedDragnorbsWillRespawn;

	[Header("Audio")]
	public AudioClip stageMusic;

	[Header("Stage")]
	[Tooltip("This is the parent gameobject that houses all the other gameobjects for the stage.")]
	public GameObject stageContainer;

	[Header("Stage Transition")]
	[HideInInspector]
	public bool isReadyForStageTransition = false;

	[Header("Level Progression")]
	public int levelTime = 120;
	/// <summary>
	/// Defaults keep the completion threshold of 20000 above the max-size threshold of 10000.
	/// </summary>
	public int additionalScoreNeededToMaxSize = 10000;
	public int additionalScoreNeededToCompleteLevel = 20000;

	[Header("Transition")]
	[Tooltip("How long the dragon is moving upwards, without player input, when the level starts.")]
	public float timeForDragonToMoveIn = 3f;

	[Header("Child")]
	public float childGravity = 0.32f;

	[Header("Enemies")]
	public bool isSpawningEnemies = true;
	[Tooltip("If true, enemies will only spawn from their spawn points if they are within a certain distance from the dragon.")]
	public bool spawnEnemiesOnlyWhenWithinRangeOfPlayer = true;
	[Tooltip("Player must be within this distance to be able to spawn. This applies to both enemies and boost rings.")]
	public float minimumSpawnDistanceFromDragon = 5f;

	[Header("Boost Rings")]
	public bool spawnRings = true;
	public bool spawnRingsOnlyWhenWithinRangeOfPlayer = true;
	[Tooltip("Will rings spawn every time you fly through one.")]
	public bool spawnRingsOnCollect = true;
	public bool ringsHaveRandomRotation = true;
	public int numOfStartingRings = 3;
	/// <summary>
	/// With the defaults, 3 rings are placed at the start and at most 5 are spawned.
	/// </summary>
	public int maxRingsToSpawn = 5;
	[Tooltip("How long (in seconds) the boost ring will stay on the screen. If set to 0 or lower, then rings will never be destroyed.")]
	public float boostRingLifetime = 10f;
	[Tooltip("How long (in seconds) before a collected boost ring will respawn, if that boost ring is designated to do so.")]
	public float boostRingRespawnTime = 10f;
	[Tooltip("How much of a margin (in Unity units) can the boost rings spawn from the edge of the play area.")]
	public float spawnMarginFromScreenEdge = 5f;
	[Tooltip("How frequently (in seconds) that a boost ring will try to spawn.")]
	public Vector2 spawnFrequencyRange = new Vector2(10f, 15f);

	[Tooltip("Only applicable if \"Preplaced Dragnorbs Will Respawn\" is set to true.")]
	public float dragnorbRespawnTime = 10f;
	[Tooltip("The scale of the dragnorbs. If unsure, set to 0.75")]
	public float dragnorbScale = 0.75f;
}
