/*
 * Builds the game-over flow: on enable it clears all enemy dragons. If no continue has been used,
 * it hides itself and shows the continue screen. Otherwise it fills the results panel from
 * ScoreManager, DragonHit, WaveManager and DragonMovement, adds the session to lifetime
 * PlayerPrefs totals, may show an interstitial and logs an analytics event. Rewarded video goes in
 * two steps: ShowUnityVideoAd stores the chosen reward, and AdCallbackHandler later acts on it
 * when the ad reports its result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using KHD;

public class EndLevelHUD : MonoBehaviour
{
    [HeaderAttribute("Settings")]
    public string[] gameOverPhrases;
    /// <summary>
    /// Chooses the branch in OnEnable: false sends the player to the continue screen, true builds
    /// the results panel; SetHasUsedContinue writes it.
    /// </summary>
    public bool hasUsedContinue = false;
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static EndLevelHUD elh;
    [HideInInspector]
    public VideoAdReward reward = 0;

    [HeaderAttribute("Linkers")]
    public Text gameOverPhraseText;
    /// <summary>
    /// OnEnable writes indices 0 to 4 (dragnorbs, score, kills, hits taken, time played), so at
    /// least five entries are needed.
    /// </summary>
    public Text[] results;
    public Text newHighScoreText;
    public Text highScoreText;
    public Text currentDragnorbs;
    public GameObject continueScreen;
    public GameObject dragnorbRedirectScreen;
    public MenuManager menuManager;
    public ChildTimer childTimer;
    public PauseScreenBehavior pauseScreenBehavior;

    Animator anim;
    WaveManager waveManager;
    /// <summary>
    /// Used as the divisor in ShowChartboostInterstitial, so it must be nonzero; with 3, the ad
    /// shows on counted game overs 3, 6 and 9.
    /// </summary>
    public int chartboostInterstitialFrequency = 3; // Number of views before every showChartboostInterstitial call can take place.
    /// <summary>
    /// Static, so the count carries across instances and only advances past the early return in
    /// ShowChartboostInterstitial.
    /// </summary>
    public static int numberOfGameOvers = 0; // how many times the player has died.

    void Awake()
    {
        elh = this;
        anim = GetComponent<Animator>();
        waveManager = FindObjectOfType(typeof(WaveManager)) as WaveManager;
        GetComponent<CanvasGroup>().alpha = 0;
    }

    void OnEnable()
    {
        EnemySpawner.instance.DestroyAllEnemies();

        // On the first game over of a run the panel turns itself off and hands over to the
        // continue screen; results appear only when it is enabled again with hasUsedContinue true.
        if (!hasUsedContinue)
        {
            gameObject.SetActive(false);
            continueScreen.SetActive(true);
        }
        else
        {
            continueScreen.SetActive(false);

            // Set the high score text.
            highScoreText.text = "Best Score\t" + ScoreManager.GetHighScore().ToString("n0");

            // Determine if you have attained a new high score.
            newHighScoreText.enabled = (ScoreManager.scoreManager.currentScore > ScoreManager.GetHighScore()) ? true : false;

            // Runs before the results are written, so the interstitial counter advances once per
            // results screen.
            ShowChartboostInterstitial();

            // Fetch the phrase to display on the screen.
            gameOverPhraseText.text = gameOverPhrases[UnityEngine.Random.Range(0, gameOverPhrases.Length)];


            // Display the score screen results.
            results[0].text = ScoreManager.dragnorbsCollected.ToString("n0");
            results[1].text = ScoreManager.scoreManager.currentScore.ToString("n0");
            results[2].text = DragonHit.instance.enemiesKilled.ToString("n0");
            results[3].text = DragonHit.instance.timesHitByEnemies.ToString("n0");
            results[4].text = FloatToTime(waveManager.timePlayed);

            // Add this session's results to the lifetime totals.
            PlayerPrefs.SetInt("totalDragnorbsCollected", PlayerPrefs.GetInt("totalDragnorbsCollected") + ScoreManager.dragnorbsCollected);
            // GetInt and GetFloat return 0 for missing keys, so the first session starts each
            // total from zero; every results screen adds again.
            PlayerPrefs.SetInt("totalEnemiesDestroyed", PlayerPrefs.GetInt("totalEnemiesDestroyed") + DragonHit.instance.enemiesKilled);
            PlayerPrefs.SetFloat("totalTimePlayed", PlayerPrefs.GetFloat("totalTimePlayed") + waveManager.timePlayed);

            // Determine if you got a new speed record, and award dragnorbs if you did.
            if ((int)DragonMovement.instance.topSpeed > PlayerPrefs.GetInt("fastestSpeedEver"))
            {
                // topSpeed is cast to int before the check, so 41.9 counts as 41 and must beat the
                // stored value strictly.
                PlayerPrefs.SetInt("fastestSpeedEver", (int)DragonMovement.instance.topSpeed);
                menuManager.BuyDragnorbs(10, false);
            }

            // If it is the first time you have gotten a game over, then enable the screen that explains
            // what dragnorbs are.
            dragnorbRedirectScreen.SetActive(!PlayerPrefs.HasKey("firstGameOver"));
            // HasKey is read before this write, so the explanation screen appears only on the
            // first saved game over; swapping the two lines would hide it every time.
            PlayerPrefs.SetInt("firstGameOver", 1);

            // The total is read after the update above, so it already includes this session.
            FlurryAnalytics.Instance.LogEventWithParameters("Game Session", new Dictionary<string, string>{
                {"Session Time", waveManager.timePlayed.ToString()},
                {"Dragnorbs Collected", ScoreManager.dragnorbsCollected.ToString()},
                {"Total Dragnorbs Collected", PlayerPrefs.GetInt("totalDragnorbsCollected").ToString()},
                {"Score", ScoreManager.scoreManager.currentScore.ToString()},
                {"Wave Reached", waveManager.currentWave.ToString()}
            });

            // Assign the number of dragnorbs in the currentDragnorbs text.
            currentDragnorbs.text = PlayerPrefs.GetInt("currentDragnorbs").ToString("n0");

        }
    }

    /// <summary>
    /// Pauses the legacy Animation clip named endText by zeroing its speed, which requires an
    /// Animation component holding that clip.
    /// </summary>
    public void PauseAnimation()
    {
        GetComponent<Animation>()["endText"].speed = 0;
    }

    public void ResumeAnimation()
    {
        GetComponent<Animation>()["endText"].speed = 1;
    }

	public void ShowChartboostInterstitial () {
        // Returns without counting when the willShowInterstitialAds key exists;
        // TurnOffInterstitialAds creates it, so after that both counting and ads stop.
        if (WillShowInterstitialAds()) return;
        numberOfGameOvers++;
        Debug.Log("Number of game overs: " + numberOfGameOvers);
		if (numberOfGameOvers % chartboostInterstitialFrequency == 0) {
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
			Debug.Log ("Showing interstitial.");
		} else {
			Debug.Log ("Not showing interstitial.");
		}
	}

	public static bool WillShowInterstitialAds () {
		// True whenever the key exists, whatever value it holds.
		return PlayerPrefs.HasKey ("willShowInterstitialAds");
	}

	public static void TurnOffInterstitialAds () {
		PlayerPrefs.SetInt ("willShowInterstitialAds", 1);
	}

    // Display a unity ad video.
    public void ShowUnityVideoAd(int whichReward)
    {
        // 0 maps to ContinueGame and 1 to ResetChildTimer; any other int matches neither branch in
        // the callback, but the child timer is still refilled.
        reward = (VideoAdReward)whichReward;

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;
        Debug.Log("Showing Unity Ad...");
        Advertisement.Show(null, options);
    }

    private void AdCallbackHandler(ShowResult result)
    {
        // Finished and Skipped take the same steps; Failed only logs, leaving the timer and
        // screens unchanged.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Finished video.");
                childTimer.timeLeft = childTimer.startingTime;
                if (reward == VideoAdReward.ContinueGame)
                {
                    GameManager.gameManager.ContinueGame();
                    continueScreen.SetActive(false);
                }
                else if (reward == VideoAdReward.ResetChildTimer)
                {
                    // GameObject.Find returns only active objects, so each named object must be
                    // active here or SetActive is called on null.
                    GameObject.Find("watchAdToRestoreChildTimer").SetActive(false);
                    GameObject.Find("Block").SetActive(false);
                    GameObject.Find("plus").SetActive(false);
                    pauseScreenBehavior.UpdatePauseScreen();
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("Skipped video.");
                childTimer.timeLeft = childTimer.startingTime;
                if (reward == VideoAdReward.ContinueGame)
                {
                    GameManager.gameManager.ContinueGame();
                    continueScreen.SetActive(false);
                }
                else if (reward == VideoAdReward.ResetChildTimer)
                {
                    GameObject.Find("watchAdToRestoreChildTimer").SetActive(false);
                    GameObject.Find("Block").SetActive(false);
                    GameObject.Find("plus").SetActive(false);
                    pauseScreenBehavior.UpdatePauseScreen();
                }

                break;
            case ShowResult.Failed:
                Debug.Log("Video failed to show.");
                break;
        }
    }

    public static string FloatToTime(float time)
    {
        // Example: 125.7 gives mins 2 and seconds 5, formatted as "02' 05''"; D2 pads to two
        // digits but does not cap, so 100 minutes prints three digits.
        int mins = (int)(time / 60);

        int seconds = (int)(time % 60);

        return mins.ToString("D2") + "' " + seconds.ToString("D2") + "''";
    }

    public void SetHasUsedContinue(bool hasUsed)
    {
        hasUsedContinue = hasUsed;
    }

    /// <summary>
    /// Its values match the int passed to ShowUnityVideoAd.
    /// </summary>
    public enum VideoAdReward
    {
        ContinueGame,
        ResetChildTimer
    }
}
