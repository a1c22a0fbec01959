using UnityEngine;

public class IntroBehavior : MonoBehaviour
{

	public static bool skipIntro = false;
	bool gameIsStarting = true;
	public GameObject[] objectsToTurnOn;
	public GameObject intro;

	void OnEnable(){
		StageManager.mainCamera.gameObject.SetActive(false);
		if(skipIntro)
			TurnOffIntro();
	}

	/// <summary>
	/// If the player has watched the intro once, prevent them from watching it again upon replaying the game
	/// </summary>
	public void SkipIntro ()
	{
		if (PlayerPrefs.HasKey("canSkipIntro")) {
			TurnOffIntro();
		}
	}

	public void TurnOffIntro () {

		foreach(GameObject go in objectsToTurnOn) {
			if (!gameIsStarting && go.name == "Main Menu")
				continue;
			else
				go.SetActive(true);
		}
		intro.SetActive(false);
		GameObject.Find ("forest").GetComponent<Animator>().Stop();
		StageManager.mainCamera.gameObject.SetActive(true);
		skipIntro = true;
		PlayerPrefs.SetInt("canSkipIntro", 1);

		// The main menu is only turned on the first time the intro is turned off
		gameIsStarting = false;
	}
}
