using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class DragonSpeedBurst : MonoBehaviour {

    // The boost ring multiplies the dragon's current speed by this amount.
    [Tooltip("The boost ring multiplies the dragon's current speed by this amount.")]
    public float speedBurst = 2.0f;
    // How long the speed burst lasts
    [Tooltip("How long the speed burst lasts.")]
    public float speedBurstTime = 3.0f;
    // How long the current speed burst has lasted
    public float currentSpeedBurstTime;
    // Current speed
    [HideInInspector]
    public float currentBurstSpeed;
    // Are you in speed burst
    [HideInInspector]
    public bool isSpeedBurst;
    // Are you invulnerable after speed burst?
    [HideInInspector]
    public bool isBerserk;
    // How long (in seconds) until the boost ring is destroyed.
    [Tooltip("How long (in seconds) until the boost ring is destroyed.")]
    [HideInInspector]
    public float boostRingTimeToDestroy = 4f;

    [Header("Music")]
    public bool increasePitchOnSpeedBurst = true;
    public float musicPitchIncreaseOnBerserk = 0.25f;
    public float pitchIncreaseRate = 0.25f;


    [Header("Motion Blur")]
    public float motionBlurTime = 0.5f;
    public float motionBlurAmount = 0.9f;

    public AudioSource musicAudioSource;
    public AudioClip boostHoopBoostSfx;
    public MotionBlur motionBlur;
    public RandomHoopSpawns hoopSpawner;
    // Name of the boost ring animation to play when ring is collected. By default it should be "boostRingGet".
    [Header("Linkers")]
    [Tooltip("Name of the boost ring animation to play when ring is collected. By default it should be \"boostRingGet\".")]
    public string boostRingGetAnimation = "boostRingGet";
    public GameObject zoomLines;
    public GameObject ghostTrails;


    private MultiplierBehavior multiplierBehavior;
    private DragonMovement dragonMovement;
    private DragonGrow dragonGrow;

    void Start() {
        dragonGrow = GetComponentInParent<DragonGrow>();
        multiplierBehavior = (MultiplierBehavior)FindObjectOfType(typeof(MultiplierBehavior));
        dragonMovement = transform.parent.GetComponent<DragonMovement>();
        hoopSpawner = (RandomHoopSpawns)FindObjectOfType(typeof(RandomHoopSpawns));
    }

    void Update() {

        // Increase music pitch when going fast
        if (increasePitchOnSpeedBurst) {
            // If player is berserk or speed bursting, increase the pitch.
            if (isBerserk || isSpeedBurst) {
                if (musicAudioSource.pitch >= 1f + musicPitchIncreaseOnBerserk) {
                    musicAudioSource.pitch = 1f + musicPitchIncreaseOnBerserk;
                } else {
                    musicAudioSource.pitch += pitchIncreaseRate * Time.deltaTime;
                }
            }
            // Otherwise, reset the pitch to normal.
            else {
                musicAudioSource.pitch = 1f;
            }
        }

        if (isBerserk) {
            IsSpeedBursting();
            SpeedBurst();
        }
        else if (isSpeedBurst) {
            // Count speed burst time
            IsSpeedBursting();
            // If the speed burst time is used up, stop the speed burst
            if (currentSpeedBurstTime >= speedBurstTime) {
                StopSpeedBurst();
            }
        }

    }

    public void IsSpeedBursting() {
        currentSpeedBurstTime += Time.deltaTime;
        zoomLines.SetActive(true);
        ghostTrails.SetActive(true);
    }

    public void GoBerserk() {
        dragonMovement.turnSpeed = dragonMovement.berserkTurnSpeed;
        isBerserk = true;
    }

    public void StopBerserk() {
        isBerserk = false;

        StopSpeedBurst(false);
    }

    // StartSpeedBurst
    // Set all the settings for speed burst and call coroutine to keep count of it
    public void StartSpeedBurst(bool addMultiplier = true)
    {
        dragonMovement.turnSpeed = dragonMovement.berserkTurnSpeed;
        SpeedBurstHueShift.instance.StartHueShift();
        currentSpeedBurstTime = 0;
        if (multiplierBehavior == null)
            multiplierBehavior = (MultiplierBehavior)FindObjectOfType(typeof(MultiplierBehavior));
        if (addMultiplier) {
            multiplierBehavior.AddMultiplier();
        }
        multiplierBehavior.KeepComboGoing();
        SpeedBurst();
        StopAllCoroutines();
        StartCoroutine(Camera.main.gameObject.GetComponent<CameraShake>().Shake(10));
    }

    // SpeedBurst
    // Bumps up speed while in burst mode
    public void SpeedBurst() {
        if (!isSpeedBurst) {
            isSpeedBurst = true;
            currentBurstSpeed = speedBurst;
            GetComponentInParent<DragonGrow>().SetMoveSpeed();
        }
    }

    // StopSpeedBurst
    // Sets burst mode off and turns off the speed effects
    private void StopSpeedBurst(bool resetBurstSpeed = true) {
        if (resetBurstSpeed) { 
            currentBurstSpeed = 0f;
        }
        SpeedBurstHueShift.instance.StopHueShift();
        musicAudioSource.pitch = 1f;
        GetComponentInParent<DragonGrow>().SetMoveSpeed();
        dragonMovement.turnSpeed = dragonMovement.defaultTurnSpeed; 
        ghostTrails.SetActive(false);
        isSpeedBurst = false;
        currentSpeedBurstTime = 0;
        zoomLines.SetActive(false);
        dragonGrow.SetMoveSpeed();
    }

    // Activate Speed Burst on collecting a Boost Ring
    void OnTriggerEnter2D(Collider2D collider) {
        // Collected a Speed Burst/Boost Ring 
        if (collider.tag == "BoostRing") {
            

            // Set up animation
            // (1) Shut off collider, because we don't wanna collect any more than one at a time. Also turn off the following script.
            collider.GetComponent<Collider2D>().enabled = false;
            // (2) Start the speed burst stuff.
            StartSpeedBurst();
            // (3) Play a sound
            SFX.PlaySFX(boostHoopBoostSfx);

            // Spawn a new boost ring in a few seconds, but only if the level has boost rings spawning in them.
            if (StageManager.stageManager.currentStage.spawnRingsOnCollect) {
                hoopSpawner.SpawnRing();
            }

            // (4) Get the animator and call the boostring away animation.
            collider.GetComponent<DirectFollow>().enabled = true;
            collider.GetComponent<Animator>().Play(boostRingGetAnimation, 0, 0f);
            collider.GetComponent<Animator>().enabled = true;
            collider.GetComponent<BoostRingBehavior>().Collect();

            // (4) Shut off the spin scripts.
            Spin[] spins = collider.GetComponentsInChildren<Spin>();
            foreach (Spin spin in spins) {
                spin.enabled = false;
            }
            // (5) Shut of any particle systems
            ParticleSystem[] par = collider.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in par) {
                ps.Stop();
            }

            // (6) Destroy boost ring after some time.
            Destroy(collider.gameObject, boostRingTimeToDestroy);
        }
    }

    IEnumerator MotionBlurBoost() {
        motionBlur.blurAmount = motionBlurAmount;
        motionBlur.enabled = true;
        float timer = 0f;
        while (timer < motionBlurTime) {
            yield return null;
            timer += Time.deltaTime;
            motionBlur.blurAmount -= 1f / motionBlurTime * Time.deltaTime;
        }
        motionBlur.enabled = false;
    }
}
