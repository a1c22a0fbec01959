/*
 * Runs the top-level game flow. Awake stores this instance in the static gameManager and finds the
 * player. Start may open the customize menu and, after a restart, starts gameplay at once.
 * StartGame hands control to the dragon and camera, GameOver banks dragnorbs and plays the
 * end-level screen, and ContinueGame or RestartGame leave it. Restarts reload the scene, so static
 * flags tell the next Start what to do.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using KHD;

public class GameManager : MonoBehaviour
{
	
	public static GameManager gameManager;
	public bool gameHasStarted;
	public GameObject mainMenuUI;
	public AudioClip startGameSfxButtonPress;
	public static Transform playerTransform;
	DragonMovement dragonMovement;
	public WaveManager waveManager; 

	public bool spawnCollectables = true;
	public bool spawnTimers = true;
	public static bool startGameWithMenuOpen;

	public MenuManager menuManager;

	[Header("Game Over")]
	public bool isGameOver;
	int dragnorbsAddedToPool; // this game's dragnorbs already in currentDragnorbs
	public GameObject whiteFade;
	public GameObject fadeToBlack;
	public GameObject elh;
	public float pauseBeforeELH = 2;
	public float displayELHTime = 8;

	[Header("Restart")]
	public GameObject pauseButton;
	public GameObject debugButtons;
	public GameObject BGText;
	public Text dragnorbsCollectedText;
	public GameObject dragnorbsCollected;
	public GameObject highscoreText;
	public GameObject customizeMenuPlayButtonIcon;
	public GameObject copyright;
	public GameObject title;
	public GameObject customizeMenuButton;
	public Text timer;
	public Text timerText;
	public Text score;
	public Text scoreText;
	public PolygonCollider2D headCollider;
	public static bool startGameplayFromRestart = false;
	CollectableManager collectableManager;

	void Awake ()
	{
		// Create singleton
		gameManager = this;
		// Needs an object tagged Player at Awake. The field is static so other classes can reach
		// the player.
		playerTransform = GameObject.FindWithTag("Player").transform;
		dragonMovement = playerTransform.GetComponent<DragonMovement>();
		collectableManager = GetComponent<CollectableManager>();

	}

	void Start () {

		SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("Time Until Dragnorbs Are Spent", true);
		
		if(startGameWithMenuOpen)
		{
			menuManager.gameObject.SetActive(true);
			customizeMenuPlayButtonIcon.SetActive(true);
			title.SetActive(false);
			copyright.SetActive(false);
			customizeMenuButton.SetActive(false);
		}

		// Set by RestartGame before the reload. It turns on the gameplay HUD and waves without
		// passing through the main menu.
		if(startGameplayFromRestart)
		{
			StartGame();
			pauseButton.SetActive(true);
			debugButtons.SetActive(false);
			BGText.SetActive(true);
			timer.enabled = true;
			timerText.enabled = true;
			score.enabled = true;
			scoreText.enabled = true;
			headCollider.enabled = true;
			waveManager.ActivateWaveWrapper();
			dragnorbsCollectedText.enabled = true;
			dragnorbsCollected.SetActive(true);
			highscoreText.SetActive(true);
		}

		// Initialize Unity Ads
		if(Advertisement.isSupported) {
			Debug.Log("Unity Ads supported. Initializing now.");
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
		}

	}

	/// <summary>
	/// Called when the user presses start game
	/// </summary>
	public void StartGame () {
		// Play SFX
		SFX.PlaySFX(startGameSfxButtonPress);

		// Start gameplay
		dragonMovement.isTurning = true;
		dragonMovement.isMoving = true;
		dragonMovement.currentMoveSpeed = dragonMovement.moveSpeed;
		// Detaches the player from its parent so it no longer moves with that object.
		playerTransform.parent = null;

		// The camera only starts tracking the player here, once Follow is enabled.
		Camera.main.gameObject.GetComponent<Follow>().enabled = true;
		GameObject.FindWithTag("Player").GetComponent<DragonMovement>().hasControl = true;
		if(GameObject.Find("Timer") != null)
		{
			GameObject.Find("Timer").GetComponent<TimerBehavior>().isPaused = false;
		}
		else
		{
			Debug.LogWarning("No TimerBehavior found.");
		}
		gameHasStarted = true;
		highscoreText.GetComponent<Text>().text = "Best " + ScoreManager.GetHighScore().ToString("n0");
		mainMenuUI.SetActive(false);
	}

	/// <summary>
	/// Displays a screen overlay, gives player option to get a 2nd chance by watching an ad
	/// </summary>
	public void GameOver() {
		// Guards against a second game over adding the same dragnorbs or restarting the end
		// sequence twice.
		if (!isGameOver) {
			isGameOver = true;
			Time.timeScale = 1;

			// Add the dragnorbs the player collected this game, less those an earlier game over of a
			// continued game already added, to the pool of total dragnorbs
			PlayerPrefs.SetInt("currentDragnorbs", PlayerPrefs.GetInt("currentDragnorbs") + ScoreManager.dragnorbsCollected - dragnorbsAddedToPool);
			// For example, 30 collected at the first game over adds 30. After a continue, 45 at
			// the next game over adds only 15.
			dragnorbsAddedToPool = ScoreManager.dragnorbsCollected;

			StartCoroutine(TimedGameOver());
			Achievements.PostScoreToLeaderboard(ScoreManager.scoreManager.currentScore);
			Achievements.CheckForAchievement(ScoreManager.scoreManager.currentScore);
		}
	}

	/// <summary>
	/// All ingame ELH commands (white fade, pause)
	/// </summary>
	IEnumerator TimedGameOver() {
		whiteFade.SetActive(true);
		// Realtime waits ignore Time.timeScale. The player is hidden half a second into the white
		// fade, and the end-level screen appears pauseBeforeELH seconds later.
		yield return new WaitForSecondsRealtime(0.5f);
		GameObject.FindWithTag("Player").SetActive(false);
		yield return new WaitForSecondsRealtime(pauseBeforeELH);
		elh.SetActive(true);
	}

	public void ContinueGame () 
	{
		// Refills the child timer and stops it, records the continue, hides the overlays, and
		// brings back the player and child.
		ChildTimer childTimer = EndLevelHUD.elh.childTimer;
		childTimer.timeLeft = childTimer.startingTime;
		childTimer.isCountingDown = false;
		EndLevelHUD.elh.hasUsedContinue = true;
		EndLevelHUD.elh.GetComponent<Animation>()["endText"].speed = 1;
		isGameOver = false;
		elh.SetActive(false);
		elh.GetComponent<EndLevelHUD>().continueScreen.SetActive(false);
		whiteFade.SetActive(false);
		playerTransform.gameObject.SetActive(true);
		GameObject.FindWithTag("Child").GetComponent<ChildBehavior>().ReturnToDragon();
		elh.SetActive(false);
	}

	public void RestartGame(bool restartAtGameplay = true)
	{
			SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent("gameRestartedFromGameOver");
			Debug.Log ("Game restarted from game over.");

		 	if(restartAtGameplay)
			{
				startGameWithMenuOpen = false;
			}

		   	if(EndLevelHUD.elh != null)
			{
				EndLevelHUD.elh.hasUsedContinue = false;
			}
		   	// Static, so it survives the scene reload and is read by the next Start.
		   	startGameplayFromRestart = restartAtGameplay;

		   	StartCoroutine(TimedRestartGame());
	}

	public void RestartGameWithMenuOpen()
	{
		startGameWithMenuOpen = true;
		// Passing false makes the reloaded scene open on the menu instead of starting gameplay.
		RestartGame(false);
	}

	/// <summary>
	/// Give time for effects to play, then restart the scene
	/// </summary>
	IEnumerator TimedRestartGame() {
		// Waits displayELHTime real seconds, shows the black fade, and reloads the active scene
		// one second later.
		yield return new WaitForSecondsRealtime(displayELHTime);
		fadeToBlack.SetActive(true);
		yield return new WaitForSecondsRealtime(1f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}


}
