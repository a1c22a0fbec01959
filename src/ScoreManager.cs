using UnityEngine;
using UnityEngine.UI;

/* Purpose: Manages score
 * Method: UpdateScore() -> refreshes the collected text and starts the level transition once the needed score is reached
 *         SpawnExit() -> shows the level completion coin and UI, or transitions the level
 *         UpdateScore(int) -> adds an int
 *         SetScore() -> sets score to an int
 *         DisplayScoreText() -> returns correctly formatted text
 *         GetHighScore() -> returns highscore from playerPrefs
 *         SetHighScore() -> sets player prefs highscore
*/
public class ScoreManager : MonoBehaviour
{
    public int currentScore = 0;
    public GameObject readyForNextStageUI;
    public GameObject pointer;
    public AudioClip bonusTimeStart;
    public Text scoreText;
    public Text dragnorbsCollectedText;

    public bool spawnEndLevelBoostRing = false;

    public int textSize = 50;
    public int scoreTextSize = 80;

    private EnemySpawner enemySpawner;
    private StageManager stageManager;
    public static ScoreManager scoreManager;

    GameObject chaseSceneBoostRing;
    [HideInInspector]
    public static int dragnorbsCollected = 0;

    private int prevScore = -1;

    void Awake()
    {
        scoreManager = this;
        stageManager = (StageManager)FindObjectOfType(typeof(StageManager));
        enemySpawner = (EnemySpawner)FindObjectOfType(typeof(EnemySpawner));
    }

    void Start()
    {
        dragnorbsCollected = 0;
        dragnorbsCollectedText.text = DisplayDragnorbsCollectedText();
    }

    void LateUpdate()
    {
        if (prevScore != currentScore)
        {
            prevScore = currentScore;
            scoreText.text = DisplayScoreText();
        }
    }

    public void UpdateScore()
    {
        dragnorbsCollectedText.text = DisplayDragnorbsCollectedText();

        if (currentScore >= StageManager.stageManager.scoreNeededToCompleteLevel)
        {
            StartCoroutine(TransitionManager.instance.TransitionLevel());
        }
    }

    public void SpawnExit() //this is called when the level is complete 
    {
        stageManager.currentStage.isReadyForStageTransition = true;
        if (spawnEndLevelBoostRing)
        {
            if (stageManager.currentArea != Area.TheAfter)
            {
                if (readyForNextStageUI.activeInHierarchy == false)
                {
                    if (stageManager.currentStage.levelCompletionCoin != null)
                    {
                        stageManager.currentStage.levelCompletionCoin.SetActive(true);
                        enemySpawner.AllDragonsRageMode();
                        
                    }

                    //Stops this UI from going off in the chase area
                    if (stageManager.currentArea != Area.Chase)
                    {
                        readyForNextStageUI.SetActive(true);
                       
                        SFX.PlaySFX(bonusTimeStart);
                    }
                    
                    pointer.SetActive(true);
                }
                
            }
   
        }
        else
        {
            StartCoroutine(TransitionManager.instance.TransitionLevel());
        }
    }

    public void UpdateScore(int scoreToAdd)
    {
        currentScore += scoreToAdd;
        UpdateScore();
    }
    public void SetScore(int setTo)
    {
        currentScore = setTo;
        UpdateScore();
    }

    private string DisplayScoreText()
    {
        return currentScore.ToString("n0"); //This adds a comma to separate thousands
    }

    private string DisplayDragnorbsCollectedText()
    {
        return dragnorbsCollected.ToString("n0");
    }

    public static int GetHighScore()
    {
        return PlayerPrefs.GetInt("highscore", 0);
    }

    //Only replaces the stored score if it is the new high score, unless onlySetIfHighscore is false
    public static void SetHighScore(int score, bool onlySetIfHighscore = true)
    {
        if (onlySetIfHighscore)
        {
            if (score <= GetHighScore())
                return;
        }

        PlayerPrefs.SetInt("highscore", score);
    }
}
