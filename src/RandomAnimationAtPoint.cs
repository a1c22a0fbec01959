using UnityEngine;

public class RandomAnimationAtPoint : MonoBehaviour {
    private Animator anim;
    public string animationToPlay = "dragnorbRotate";

    void Awake() {
        anim = GetComponent<Animator>();
    }

    //Whenever the object is enabled, it plays the animation with a random starting frame
    private void OnEnable() {
        if (anim != null) {
            anim.Play(animationToPlay, 0, Random.Range(0.0f, 1.0f));
        }
    }

}
