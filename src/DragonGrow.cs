using UnityEngine;

[System.Serializable]
public class LevelGrowth
{
	[Tooltip("All values should be between 0 and 1 on the x-axis.")]
	public AnimationCurve growthCurve; // Animation curve that defines HOW BIG the dragon is over time for this specific growth phase.
	[Tooltip("All values should be between 0 and 1 on the x-axis.")]
	public AnimationCurve speedCurve; // Animation curve that defines WHAT SPEED the dragon is over time for this specific growth phase.
	[Tooltip("This will be the additional score you need before you complete the level and stop growing.")]
	public int additionalScoreNeededForGrowth = 10000;
	[Tooltip("How wide the dragon tail is at the top compared to the size of the dragon head.")]
    public float tailToHeadRatio = .175f;
}

 public class DragonGrow : MonoBehaviour
{
	[HideInInspector]
	public int currentTimesGrown;

	[Header("Linkers")]
	public TrailRenderer trailRenderer;
	public DragonMovement dragonMovement;
	public Transform headTransform;
	public DragonSpeedBurst dragonSpeedBurst;
	public LevelGrowth currentGrowth;
	public ScoreManager scoreManager;
	public StageManager stageManager;

	private float tailToHeadRatio = .175f;

	public void Grow()
	{
		if(headTransform == null)
		{
			headTransform = GameObject.FindWithTag("DragonHead").transform;
		}

		if(trailRenderer == null)
		{
			trailRenderer = GetComponent<TrailRenderer>();
		}

		currentTimesGrown++;
		
		//If nothing was specified, then attempt to find the components on our own.
		if (scoreManager == null)
        {
            scoreManager = (ScoreManager) FindObjectOfType(typeof(ScoreManager));
        }

        if (stageManager == null)
        {
            stageManager = (StageManager) FindObjectOfType(typeof(StageManager));
        }

		//Calculate how much additional score we currently have and the % towards next growth.
		float currentAdditionalScore = ((float)scoreManager.currentScore - (float)stageManager.scoreAtLevelStart) / (float)stageManager.currentStage.additionalScoreNeededToMaxSize ;

		//Calculate what the size of our dragon should be based on that progress.
		float sizeToBe = stageManager.currentStage.dragonGrowth.Evaluate(currentAdditionalScore);

		SetMoveSpeed();

		headTransform.localScale = new Vector3(sizeToBe, sizeToBe, sizeToBe);

		trailRenderer.startWidth = headTransform.localScale.x * tailToHeadRatio;
	}

	public void SetMoveSpeed()
	{
		//Calculate how much additional score we currently have and the % towards next growth.
		float currentAdditionalScore = ((float)scoreManager.currentScore - (float)stageManager.scoreAtLevelStart) / (float)stageManager.currentStage.additionalScoreNeededToMaxSize ;

		//Calculate what the speed of our dragon should be based on that progress.
		float speedToBe = stageManager.currentStage.speedCurve.Evaluate(currentAdditionalScore);

        if (dragonMovement == null)
        {
            dragonMovement = GetComponent<DragonMovement>();
        }
        if (dragonSpeedBurst == null)
        {
            dragonSpeedBurst = GetComponentInChildren<DragonSpeedBurst>();
        }

        if (dragonSpeedBurst.isSpeedBurst)
        {
            dragonMovement.moveSpeed = speedToBe * dragonSpeedBurst.speedBurst;
        }
        else
        {
            dragonMovement.moveSpeed = speedToBe;
        }
	}
}
