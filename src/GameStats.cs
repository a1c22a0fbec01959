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
	}

	public static float GetTotalTimePlayed()
	{
		return totalTimePlayed;
	}
}
