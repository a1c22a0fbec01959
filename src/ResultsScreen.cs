/*
 * Drives the end-of-area results panel. On enable it picks a phrase, hides the timers and resets
 * the stat labels. PauseAnimation freezes the animator and starts ShowTime, which counts up three
 * stats in turn. After a display pause it loads the next area's stage, re-enables and snaps the
 * camera follow, resumes the animator and plays the fade from black. It then clears the spawner's
 * transition flag and, after the stage's move-in delay, gives the dragon control. Disabling the
 * panel shows the timers again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultsScreen : MonoBehaviour
{

	[Header("Debugging")]
	public Text phraseText;
	public Text timerText;
	public Text timerText2;
	public Text stat1;
	public Text stat1Num;
	public Text stat2;
	public Text stat2Num;
	public Text stat3;
	public Text stat3Num;
	public PickUpCollectables pickUpCollectables;
	public DragonMovement dragonMovement;
	public DragonHit dragonHit;
	private Animator anim;
	private float currentStat;

    public string stat1Name;
    public string stat2Name;
    public string stat3Name;
    public int results1;
    public int results2;
    public int results3;

    [Header("Settings")]
    [Tooltip("After all stats have been tallied, how long the results screen shows before fading out.")]
    public float resultsScreenShowTime = 3.0f;
    [Tooltip("How long (in seconds) it takes to tally up each individual stat.")]
    public float timeToTallyUpStat = 0.25f;
    [Tooltip("How long to pause between tallying up stats.")]
    public float timeBetweenStats = 0.25f;

    void Start ()
	{
		anim = GetComponent<Animator> ();
	}

	void OnEnable()
	{
        phraseText.text = GetPhrase();

		timerText.enabled = false;
		timerText2.enabled = false;
        stat1.text = stat1Name;
        stat2.text = stat2Name;
        stat3.text = stat3Name;
        stat1Num.text = "0";
        stat2Num.text = "0 mph";
        stat3Num.text = "0";
    }

    //After the results screen has closed, the timer should pop back up
    void OnDisable()
    {
        // Resets the animator in case the panel closes while it is still frozen.
        anim.speed = 1.0f;
         if (timerText != null)
         {
             timerText.enabled = true;
         }

         if (timerText2 != null)
         {
             timerText2.enabled = true;
         }
     }

	public void PauseAnimation()
	{
		anim.speed = 0.0f;
		StartCoroutine (ShowTime ());
	}

	public void ResumeAnimation()
	{
		anim.speed = 1.0f;
	}

	IEnumerator ShowTime()
	{
		currentStat = 0.0f;
		yield return new WaitForSeconds (timeBetweenStats);
		// Each frame adds total × deltaTime / timeToTallyUpStat, so every count finishes in about
		// timeToTallyUpStat seconds whatever its size. For example, 40 orbs over 0.25 s climb by
		// about 2.7 a frame at 60 fps, with the last step clamped to 40. A zero total skips the
		// loop, so the label stays "0".
		while (currentStat < pickUpCollectables.dragnorbsCollected) {
			currentStat += (pickUpCollectables.dragnorbsCollected * Time.deltaTime) / timeToTallyUpStat;
			if (currentStat > pickUpCollectables.dragnorbsCollected) {
				currentStat = pickUpCollectables.dragnorbsCollected;
			}
			// The int cast truncates, so the label shows whole numbers while counting.
			stat1Num.text = ((int)currentStat).ToString();
			yield return null;
		}

		currentStat = 0.0f;
		yield return new WaitForSeconds (timeBetweenStats);
		while (currentStat < dragonMovement.topSpeed) {
			// Uses the same timed count-up as the first stat, with the value shown in mph.
			currentStat += (dragonMovement.topSpeed * Time.deltaTime) / timeToTallyUpStat;
			if (currentStat > dragonMovement.topSpeed) {
				currentStat = dragonMovement.topSpeed;
			}
			stat2Num.text = ((int)currentStat).ToString() + " mph";
			yield return null;
		}

		currentStat = 0.0f;
		yield return new WaitForSeconds (timeBetweenStats);
		while (currentStat < dragonHit.enemiesKilled) {
			currentStat += (dragonHit.enemiesKilled * Time.deltaTime) / timeToTallyUpStat;
			if (currentStat > dragonHit.enemiesKilled) {
				currentStat = dragonHit.enemiesKilled;
			}
			stat3Num.text = ((int)currentStat).ToString();
			yield return null;
		}

		yield return new WaitForSeconds (resultsScreenShowTime);

        // Switches to the next area before the camera follow is re-enabled and snapped to the new
        // position.
        StageManager.stageManager.SetStage(StageManager.stageManager.GetNextArea());

		Camera.main.GetComponent<Follow> ().enabled = true;
		Camera.main.GetComponent<Follow> ().InstantFollow ();

		ResumeAnimation ();
        StageManager.stageManager.fadeToBlack.GetComponent<Animator>().Play("fadeFromBlack", 0, 0f);
        StageManager.stageManager.fadeToBlack.GetComponent<TimedDeactivate>().enabled = true;
        
		EnemySpawner enemySpawner = (EnemySpawner)FindObjectOfType (typeof(EnemySpawner));
		enemySpawner.isLevelTransitioning = false;

        yield return new WaitForSeconds(StageManager.stageManager.currentStage.timeForDragonToMoveIn);

        StageManager.stageManager.GiveDragonControl();
        }

    void DeactivateThisObject()
    {
        // Disabling the panel fires OnDisable, which shows the timers again.
        gameObject.SetActive(false);
    }

    public string GetPhrase() {
        // The checks run in order. The three late areas always get their fixed lines, then more
        // than 50 kills picks one of two lines at random, and East gets a speed-based line only
        // when kills are 50 or fewer.
        if(StageManager.stageManager.currentArea == Area.TheAfter) {
            return "Your journey has been long and hard fought. Thank you.";
        } else if (StageManager.stageManager.currentArea == Area.SolarSystem) {
            return "I can sense your presence.\nIt won't be long now.";
        } else if (StageManager.stageManager.currentArea == Area.Space) {
            return "You've come so far.\nDon't give up now.";
        } else if(dragonHit.enemiesKilled > 50) {
            // Random.Range with ints excludes the upper bound, so selector is 0 or 1.
            int selector = Random.Range(0, 2);
            if (selector == 0) {
                return "It is not an easy task, but one\nyou are destined to fulfill.";
            } else if (selector == 1) {
                return "There are great and many obstacles.\nI'm sure you'll find a way";
            }
        } else if (StageManager.stageManager.currentArea == Area.East) {
            if (dragonMovement.topSpeed > 20) {
                return "Ah, but you have always been a quick one.";
            } 
            else {
                return "You flew well, little one.";
            }
        }
        return "Well done.";
    }
}
