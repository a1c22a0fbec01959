// Play through the scene, then the rules they rest on.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>The scene after the intro, Play clicked.</summary>
    public static Host Play(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        var host = Run.Scene(platform);
        // Two seconds on the title screen, then Play is clicked.
        host.Do("seconds 2");
        host.Do("click Play");
        return host;
    }
    static DragonMovement Dragon => DragonMovement.instance;

    [Fact]
    public void PlayStartsTheRun()
    {
        var host = Run.Scene();
        host.Do("seconds 2");
        // The high score is saved before Play, and the best-score text shows it with a thousands
        // separator once the run starts.
        PlayerPrefs.SetInt("highscore", 2600);
        host.Do("click Play");
        host.Do("seconds 0.5");
        Assert.Equal(Dragon.moveSpeed, Dragon.currentMoveSpeed, 2);
        // After 0.5 s the timer has 119.5 left, and its label rounds up to 120.
        Assert.Equal(119.5f, TimerBehavior.timerBehavior.timeLeft, 2);
        Assert.Equal("120", Run.Text("Timer"));
        Assert.True(Run.Logged("Current area set to Forest"));
        Assert.True(GameManager.gameManager.gameHasStarted);
        Assert.Null(Dragon.transform.parent);
        Assert.True(Camera.main.GetComponent<Follow>().enabled);
        Assert.Equal("Best 2,600", Run.Text("Best Score Text"));
        Assert.False(EngineHost.Find("Main Menu").activeSelf);
    }

    [Fact]
    public void HoldingTurnsOneWayReleasingTheOther()
    {
        var host = Play();
        // Holding turns at +180 degrees per second and releasing turns at -180.
        host.Do("hold");
        host.Do("seconds 1.1");
        Assert.Equal(180f, Dragon.turnSpeed);
        host.Do("release");
        host.Do("seconds 1.1");
        Assert.Equal(-180f, Dragon.turnSpeed);
        Assert.True(Dragon.topSpeed >= Dragon.currentMoveSpeed);
    }

    [Fact]
    public void TheCameraFollowsAndLeavingTheLimitsTurnsTheDragonBack()
    {
        var host = Play();
        host.Do("seconds 1");
        var cam = Camera.main.transform.position;
        Assert.True((cam - new Vector3(0, 0, -10)).magnitude > 0.1f);
        // The camera has moved from its start but stays within ±3.8 on x.
        Assert.True(cam.x >= -3.8f && cam.x <= 3.8f);
        // At x 15 the dragon is outside the limits, so control is taken away. Within 0.6 s it
        // faces within 45 degrees of the camera centre, and control returns a second later.
        Dragon.transform.position = new Vector3(15, 0, 0);
        host.Do("frames 1");
        Assert.True(Run.Logged("Out of bounds! Turning you around!"));
        Assert.False(Dragon.hasControl);
        host.Do("seconds 0.6");
        var centre = Camera.main.transform.position;
        centre.z = 0;
        Assert.True(Vector3.Angle(Dragon.transform.right, centre - Dragon.transform.position) < 45);
        host.Do("seconds 1");
        Assert.True(Dragon.hasControl);
    }

    [Fact]
    public void FlyingThroughDragnorbsScoresAndGrows()
    {
        var host = Play();
        // Three dragnorbs on the starting path within 0.9 s give 300 points and a pickup sound
        // pitched to 1.20, and enlarge the head.
        host.Do("seconds 0.9");
        Assert.Equal("300", Run.Text("Score Text"));
        Assert.Equal("3", Run.Text("Dragnorbs Text"));
        Assert.True(Run.Logged("[sound] dragnorbGet on SFXPitchShift at pitch 1.20"));
        Assert.True(Run.Get<Transform>("Head").localScale.x > 1f);
        host.Do("seconds 0.5");
        // The three collected dragnorbs are back in the pool and inactive after another 0.5 s.
        Assert.Equal(3, pickUpPool().Count(d => d.GetComponent<CollectableBehavior>().hasBeenCollected && !d.activeSelf));
    }
    static System.Collections.Generic.List<GameObject> pickUpPool() => DragnorbPooler.current.dragnorbList;

    [Fact]
    public void ABoostRingBurstsSpeedAndCombo()
    {
        var host = Play();
        // By 1.6 s the dragon has passed through a boost ring: speed 12, combo 2, music pitched up
        // and the hue shifting.
        host.Do("seconds 1.6");
        var burst = Run.Get<DragonSpeedBurst>("Head");
        var ring = GameObject.FindGameObjectsWithTag("BoostRing").First(r => r.GetComponent<Animator>().currentState == "boostRingGet");
        Assert.True(burst.isSpeedBurst);
        Assert.Equal(12f, Dragon.moveSpeed);
        Assert.Equal(2, Run.Get<MultiplierBehavior>("MultiplierBehavior").multiplier);
        Assert.True(Run.Get<AudioSource>("music").pitch > 1f);
        Assert.True(Run.Get<SpeedBurstHueShift>("Dragon").isHueShifting);
        Assert.True(Run.Logged("[sound] boostHoop"));
        // Four seconds later the ring is gone, the burst is over, the music is back at pitch 1,
        // and a ring stands on one of the forest spawn points.
        host.Do("seconds 4");
        Assert.True(ring == null);
        Assert.False(burst.isSpeedBurst);
        Assert.Equal(1f, Run.Get<AudioSource>("music").pitch);
        Assert.Contains(GameObject.FindGameObjectsWithTag("BoostRing"), r => StageManager.stageManager.forest.boostRingSpawnPoints.Any(p => p.position == r.transform.position));
    }

    [Fact]
    public void TheTimerCountsDownGainsTimeAndEndsTheGame()
    {
        var host = Play();
        host.Do("seconds 1.2");
        var timer = TimerBehavior.timerBehavior;
        // A time pickup has added 15 s, so 120 − 1.2 + 15 = 133.8.
        Assert.Equal(120f - 1.2f + 15f, timer.timeLeft, 1);
        var pointer = GameObject.Find("timePointer(Clone)").GetComponent<ExtraTimePointer>();
        host.Do("frames 2");
        // After two frames the pointer targets the added-time object.
        Assert.Equal("addTime(Clone)", pointer.target.name);
        // From 10.5 s left, one second on, the timer text is red and the countdown sound has
        // played.
        timer.timeLeft = 10.5f;
        host.Do("seconds 1");
        Assert.Equal(Color.red, Run.Get<Text>("Timer").color);
        Assert.True(Run.Logged("[sound] countdown"));
        timer.timeLeft = 0.2f;
        host.Do("seconds 0.5");
        Assert.True(GameManager.gameManager.isGameOver);
    }

    [Fact]
    public void ScoreIsBaseValueTimesTheComboWhichEndsAfterItsTime()
    {
        var host = Play();
        var combo = Run.Get<MultiplierBehavior>("MultiplierBehavior");
        // Two added combo steps make every dragnorb worth 300, so the score is 300 times the
        // count.
        combo.AddMultiplier();
        combo.AddMultiplier();
        host.Do("seconds 0.3");
        Assert.Equal(300 * ScoreManager.dragnorbsCollected, ScoreManager.scoreManager.currentScore);
        // Eight seconds without a pickup drop the combo back to 1.
        host.Do("seconds 8");
        Assert.Equal(1, combo.multiplier);
        combo.AddMultiplier();
        combo.ResetTimer();
        Assert.Equal(1, combo.multiplier);
    }

    [Fact]
    public void ACollectedDragnorbIsNotCountedTwice()
    {
        var host = Play();
        host.Do("seconds 0.3");
        var taken = pickUpPool().First(d => d.GetComponent<CollectableBehavior>().hasBeenCollected);
        // Passing an already collected dragnorb to GetCollectable again changes nothing: the count
        // stays 1 and the score 100.
        Run.Get<PickUpCollectables>("Head").GetCollectable(taken.GetComponent<Collider2D>());
        Assert.Equal(1, ScoreManager.dragnorbsCollected);
        Assert.Equal(100, ScoreManager.scoreManager.currentScore);
    }

    [Fact]
    public void TheTimerRunsFasterWhileTheChildFallsAndStopsAtZero()
    {
        var host = Play();
        var timer = TimerBehavior.timerBehavior;
        host.Do("seconds 1.2");
        float before = timer.timeLeft;
        // While the child falls, the timer loses 3 s for each second of play.
        Run.Get<ChildBehavior>("Child").FallFromDragon();
        host.Do("seconds 1");
        Assert.Equal(before - 3f, timer.timeLeft, 1);
        // The timer stops at 0 and does not go below it.
        timer.timeLeft = 0.01f;
        host.Do("frames 2");
        Assert.Equal(0f, timer.timeLeft);
    }

    [Fact]
    public void AWallAheadReflectsTheHeadingAndStunsAndAGlancingOneCountsAsAHit()
    {
        var host = Play();
        host.Do("seconds 1.6");
        // Facing left at (-8,-2) with control off, the wall ahead reflects the heading to face
        // right within 0.5 s. The dragon is not turning during the stun.
        Dragon.hasControl = false;
        Dragon.isTurning = false;
        Dragon.transform.position = new Vector3(-8, -2, 0);
        Dragon.transform.eulerAngles = new Vector3(0, 0, 180);
        host.Do("seconds 0.5");
        Assert.True(Dragon.transform.right.x > 0.9f);
        Assert.False(Dragon.isTurning);
        host.Do("seconds 0.6");
        // Control and turning are both back 0.6 s later.
        Assert.True(Dragon.isTurning && Dragon.hasControl);
        // Facing up at (-10,-6), the wall alongside counts as one enemy hit.
        Dragon.transform.position = new Vector3(-10, -6, 0);
        Dragon.transform.eulerAngles = new Vector3(0, 0, 90);
        host.Do("frames 2");
        Assert.Equal(1, DragonHit.instance.timesHitByEnemies);
    }
}
