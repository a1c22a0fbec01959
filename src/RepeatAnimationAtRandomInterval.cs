using System.Collections;
using UnityEngine;

/* Purpose: Attach to a tendril in the stageSelect scene. Rather than use multiple tendrils, just set this to reset the animation after a random interval between parameters
 * Method: TimedRepeatAnimation() -> replays the anim after specified time
*/
public class RepeatAnimationAtRandomInterval : MonoBehaviour {
    private Animator anim;
    public string animToPlay = string.Empty;
    public bool playAnimationBeforeDelay = true;
    public Vector2 animationPlayFrequency = new Vector2(5, 10); 
	
    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    //When object is enabled, start the coroutine
    void OnEnable()
    {
        StartCoroutine(TimedRepeatAnimation());
    }

    //Reset the anim after random delay
    IEnumerator TimedRepeatAnimation()
    {
        if (playAnimationBeforeDelay) //some need to play
        {
            anim.Play(animToPlay, 0, 0f);
        }
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(animationPlayFrequency.x, animationPlayFrequency.y));
            anim.Play(animToPlay, 0, 0f); //Play takes animClip name, layer, and start normalized time
        }
    }
}
