/*
 * Counts down the level time shown in a UI Text and calls GameManager.GameOver when it reaches
 * zero. StageManager sets startingTime and calls ResetTimer for each stage, and enables or
 * disables this component to run or halt the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using KHD;

public class TimerBehavior : MonoBehaviour {
    public bool enableTimer = true;
    public float timeLeft;
    public float startingTime = 60f;
    public bool isPaused;
    public float fallingChildCountDownFactor = 3;
    public Color defaultColor = Color.white;
    public Color lessThan10SecondsLeftColor = Color.red;

    public GameObject child;
    public GameManager gameManager;
    public Text timerText;

    public AudioClip finalCountdown;

    public static TimerBehavior timerBehavior;
    private int prevWholeSecond;

    void Awake () {
        timerText = GetComponent<Text> ();

        timerBehavior = this;
    }

	// Use this for initialization
	void Start () {
        timeLeft = startingTime;

        DisplayText ();
    }
	
	// Update is called once per frame
	void Update () {
        if(isPaused || !enableTimer) {
            return;
        }
        CountDown ();
	}

    void CountDown () {
        if (!IsChildFalling()) {
            timeLeft -= Time.deltaTime;
        } else {
            // While the child is falling, time runs fallingChildCountDownFactor times faster: with
            // 3, one real second removes three.
            timeLeft -= Time.deltaTime * fallingChildCountDownFactor;
        }

        // Clamped at 0 so the display never shows a negative time.
        timeLeft = Mathf.Clamp(timeLeft, 0, Mathf.Infinity);

        DisplayText ();

        if (timeLeft <= 0) {
            gameManager.GameOver ();
        }
    }

    public void ResetTimer () {
        timeLeft = startingTime;
        DisplayText ();
    }

    public void ToggleTimer () {
        enableTimer = !enableTimer;
    }

    public void AdjustTime (float amount = 10f) {
        timeLeft += amount;
    }
    public void SetTimeTo(float amount = 30f) {
        timeLeft = amount;
    }

    void DisplayText () {
        if(timeLeft <= 10) {
            timerText.color = lessThan10SecondsLeftColor;
            // At 10 s or less the text turns red, and the countdown clip plays once each time the
            // whole second changes, e.g. 9.9 and 9.1 share second 9.
            if (prevWholeSecond != (int) timeLeft) {
                prevWholeSecond = (int) timeLeft;
                SFX.PlaySFX(finalCountdown);
            }
        } else {
            timerText.color = defaultColor;
        }
        // Rounds up, so 9.3 displays as 10.
        timerText.text = Mathf.Ceil (timeLeft).ToString ("n0");
    }

    bool IsChildFalling() {
        // The child counts as falling whenever it has no parent.
        if(child.transform.parent == null) {
            return true;
        }
        return false;
    }
}
