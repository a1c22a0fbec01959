/*
 * Once hasStarted is set, counts time spent climbing. After timeUntilBattle seconds it enters
 * free-fly mode one time and switches off the main camera's choke-point follow, bounds drawing and
 * zone transition components.
 */
using UnityEngine;

public class MountainBossBattleManager : MonoBehaviour
{
    public bool hasStarted;
    public float timeSpentClimbing;
	public bool isFreeFlyMode;
    public bool isReadyForFreeFlyMode;
    public float timeUntilBattle = 15.0f;

    void Update()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        // Setting isFreeFlyMode stops the counting, so the camera components are disabled only
        // once.
        if(!isFreeFlyMode && hasStarted)
        {
            timeSpentClimbing += Time.deltaTime;
            if(timeSpentClimbing >= timeUntilBattle)
            {
                isFreeFlyMode = true;
                isReadyForFreeFlyMode = true;
                Camera.main.GetComponent<MountainChokePointCamFollow>().enabled = false;
                Camera.main.GetComponent<DrawCameraBounds>().enabled = false;
                Camera.main.GetComponent<ZoneTransition>().enabled = false;
            }
        }
    }

}
