/*
 * Counts down on a TextMesh while its object is active, turning the text red in the last seconds
 * and ending the game at zero. Start deactivates the object at once, so counting only happens
 * after ChildBehavior turns it on when the child is thrown.
 */
using UnityEngine;

public class ChildTimer : MonoBehaviour 
{
    public float startingTime = 10f;
    public bool isCountingDown;
    public float timeLeft;

    public Color normalText = Color.white;
    public Color dangerText = Color.red;
    private TextMesh timerText;
    public int dangerTextStartTime = 5;

	// Use this for initialization
	void Awake() 
    {
        timerText = GetComponent<TextMesh>();
	}

    void Start()
    {
        gameObject.SetActive(false);
        timeLeft = startingTime;
        timerText.text = timeLeft.ToString();
    }

    void OnEnable()
    {
        isCountingDown = true;
    }

    void Update()
    {
        if (isCountingDown && !GameManager.gameManager.isGameOver)
        {
            timeLeft -= Time.deltaTime;
            timeLeft = Mathf.Clamp(timeLeft, 0f, startingTime);
            // Compares the whole seconds shown; for example 4.3 shows as 5, which at the default 5
            // is already red.
            if (Mathf.Ceil(timeLeft) <= dangerTextStartTime)
            {
                timerText.color = dangerText;
            }
            else
            {
                timerText.color = normalText;
            }
            timerText.text = (Mathf.Ceil(timeLeft)).ToString();
            if (timeLeft <= 0f)
            {
                GameManager.gameManager.GameOver();
            }
        }
	}
}
