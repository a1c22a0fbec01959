/*
 * Loads lifetime totals from PlayerPrefs into static fields on Awake, with absent keys reading as
 * zero.
 */
using UnityEngine;

public class GameStats : MonoBehaviour {
	
	public static int dragnorbsCollected;
	public static int enemiesDestroyed;
	private static float totalTimePlayed;
	public static int fastestSpeedEver;
	public static int elderDragonsSaved;

	// Use this for initialization
	void Awake () {
		Debug.Log("GameStats");
		dragnorbsCollected = PlayerPrefs.GetInt("totalDragnorbsCollected");
		enemiesDestroyed = PlayerPrefs.GetInt("totalEnemiesDestroyed");
		totalTimePlayed = PlayerPrefs.GetFloat("totalTimePlayed");
		fastestSpeedEver = PlayerPrefs.GetInt("fastestSpeedEver");
	}

	/// <summary>
	/// totalTimePlayed is private, so this is the only outside read of it.
	/// </summary>
	public static float GetTotalTimePlayed()
	{
		return totalTimePlayed;
	}
}
