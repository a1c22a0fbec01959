// Stages, areas and bosses through the scene, then the rules they rest on.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Being expression-bodied, these shorthands re-read the static instance on each access, so
    /// they follow whichever scene the latest Play() or Scene() call started.
    /// </summary>
    static StageManager Stages => StageManager.stageManager;
    static DragonMovement Dragon => DragonMovement.instance;
    /// <summary>
    /// Sets the score to exactly the current stage's target through the scene's own command path.
    /// The target is read at call time, so after a switch it is the new stage's target.
    /// </summary>
    static void FinishStage(Host host) => host.Do("call ScoreManager SetScore " + Stages.scoreNeededToCompleteLevel);
    /// <summary>Boosts into the target, then waits in the middle of the stage.</summary>
    static void BoostInto(Host host, Component target)
    {
        // The burst has to be running before the dragon is placed on the target, because the tests
        // count a boosted touch as a kill, while a plain touch (as with the chase boss below)
        // counts as the dragon being hit.
        host.Do("call Head StartSpeedBurst");
        Dragon.transform.position = target.transform.position;
        // Two frames let the overlap register before the dragon is moved away.
        host.Do("frames 2");
        // Putting the dragon back at the origin and stopping it keeps it from touching the target
        // again during the waits that follow.
        Dragon.transform.position = Vector3.zero;
        Dragon.isMoving = false;
    }

    [Fact]
    public void ReachingTheStageScoreFadesIntoTheNextArea()
    {
        var host = PlayTests.Play();
        // One second lets the stage start up before the score is forced.
        host.Do("seconds 1");
        FinishStage(host);
        // The transition is expected to begin within the same command that sets the score: the log
        // line and the white fade appear at once.
        Assert.True(Run.Logged("Transitioning."));
        Assert.True(EngineHost.Find("Fade To White").activeSelf);
        // Just over a second is when the test expects the area to have switched behind the fade.
        host.Do("seconds 1.05");
        Assert.Equal(Area.Vista, Stages.currentArea);
        Assert.True(Stages.vista.stageContainer.activeSelf && !Stages.forest.stageContainer.activeSelf);
        // The timer restarts from the new stage's level time; the 0.1 margin covers time that ran
        // after the switch.
        Assert.InRange(TimerBehavior.timerBehavior.timeLeft, Stages.vista.levelTime - 0.1f, Stages.vista.levelTime);
        // The new target is the score at the switch plus the stage's extra amount, e.g. a score of
        // 1000 with an extra 1500 gives 2500.
        Assert.Equal(ScoreManager.scoreManager.currentScore + Stages.vista.additionalScoreNeededToCompleteLevel, Stages.scoreNeededToCompleteLevel);
        Assert.Equal("fadeOut", Run.Get<Animator>("fade").currentState);
        host.Do("seconds 4");
        Assert.False(EngineHost.Find("Fade To White").activeSelf);
        Assert.Equal("sceneTitle", Run.Get<Animator>("vista tip").currentState);
        // Showing the vista tip saves this prefs key; the end of the test relies on it to check
        // that the tip is not shown a second time.
        Assert.True(PlayerPrefs.HasKey("vistaTutorial"));
        FinishStage(host);
        host.Do("seconds 3.6");
        Assert.Equal(Area.Chase, Stages.currentArea);
        Assert.True(Camera.main.GetComponent<Follow>().isChaseScene);
        FinishStage(host);
        host.Do("seconds 1.05");
        Assert.Equal(Area.Forest, Stages.currentArea);
        // Finishing Chase leads back to Forest and turns on new game plus, as the GetNextArea
        // rules below also require.
        Assert.True(NewGamePlusManager.instance.isNewGamePlus);
        // Vista is entered again after the key was saved, so the tip animator is expected to stay
        // idle.
        host.Do("call StageManager SetStage Vista");
        host.Do("seconds 4.5");
        Assert.Null(Run.Get<Animator>("vista tip").currentState);
    }

    [Fact]
    public void TheLevelCoinLeadsThroughTheResultsToTheNextStage()
    {
        var host = PlayTests.Play();
        host.Do("seconds 1");
        // Index 1 of the forest enemy list is taken as a follower. One frame lets it start before
        // the exit is spawned.
        var enemy = Object.Instantiate(Stages.forest.enemies.enemies[1].enemyPrefab); // a follower
        host.Do("frames 1");
        host.Do("call ScoreManager SpawnExit");
        var coin = Stages.forest.levelCompletionCoin;
        // Spawning the exit shows the coin, the ready banner and the exit pointer together.
        Assert.True(coin.activeSelf && EngineHost.Find("Ready For Next Stage").activeSelf && EngineHost.Find("Exit Pointer").activeSelf);
        Assert.Equal(130f, enemy.GetComponentInChildren<Renderer>().material.GetFloat("_HueShift"));
        BoostInto(host, enemy.transform);
        Assert.Equal(1, DragonHit.instance.enemiesKilled);
        host.Do("seconds 0.2");
        // Touching the coin needs no burst; only its position matters.
        Dragon.transform.position = coin.transform.position;
        host.Do("frames 2");
        Assert.True(Run.Logged("Got level coin!"));
        // Taking the coin removes control and plays the exit animation until the results screen
        // opens.
        Assert.False(Dragon.hasControl);
        Assert.Equal("exitStage", Dragon.GetComponent<Animator>().currentState);
        host.Do("seconds 3.3");
        var results = EngineHost.Find("ResultsScreen");
        Assert.True(results.activeSelf && Run.Logged("Level complete!"));
        host.Do("seconds 2.5");
        // The stats fill in after a delay. Top speed is truncated to whole mph, e.g. 23.8 shows
        // "23 mph". The "1" is the single follower killed above.
        Assert.Equal(Run.Get<PickUpCollectables>("Head").dragnorbsCollected.ToString(), Run.Text("Stat 1 Number"));
        Assert.Equal((int)Dragon.topSpeed + " mph", Run.Text("Stat 2 Number"));
        Assert.Equal("1", Run.Text("Stat 3 Number"));
        host.Do("seconds 3");
        // The area switches while the results are still up. Control and the camera follow come
        // back later, and the screen closes last with the timer shown again.
        Assert.Equal(Area.Vista, Stages.currentArea);
        host.Do("seconds 2");
        Assert.True(Dragon.hasControl && Camera.main.GetComponent<Follow>().enabled);
        host.Do("seconds 1.5");
        Assert.False(results.activeSelf);
        Assert.True(Run.Get<Text>("Timer").enabled);
    }

    [Fact]
    public void InDangerModeTheCoinDoesNothing()
    {
        var host = PlayTests.Play();
        host.Do("seconds 1");
        host.Do("call ScoreManager SpawnExit");
        // The child falling from the dragon puts the game in danger mode, where touching the coin
        // must neither log nor start the exit animation.
        Run.Get<ChildBehavior>("Child").FallFromDragon();
        Dragon.transform.position = Stages.forest.levelCompletionCoin.transform.position;
        host.Do("frames 2");
        Assert.False(Run.Logged("Got level coin!"));
        Assert.True(Dragon.hasControl && !Dragon.GetComponent<DragonExitAnimation>().enabled);
    }

    [Fact]
    public void TheChaseTheElderDragonAndTheGalaxyBoss()
    {
        var host = PlayTests.Play();
        host.Do("call StageManager SetStage Chase");
        // By 6.1 seconds into Chase, the eyes have opened and the field of view has moved off 60.
        host.Do("seconds 6.1");
        Assert.True(Run.Logged("Eyes opening."));
        Assert.NotEqual(60f, Camera.main.fieldOfView);
        host.Do("seconds 3");
        var boss = GameObject.FindWithTag("ChaseBoss").GetComponent<ChaseBossBehavior>();
        Assert.True(boss.isFollowing);
        float timeLeft = TimerBehavior.timerBehavior.timeLeft;
        // A touch without a burst counts as a hit and takes five seconds off the timer. Precision
        // 0 compares at whole-number rounding, which absorbs frame time.
        Dragon.transform.position = boss.transform.position;
        host.Do("frames 2");
        Assert.Equal(1, DragonHit.instance.timesHitByEnemies);
        Assert.Equal(timeLeft - 5, TimerBehavior.timerBehavior.timeLeft, 0);
        Dragon.transform.position = new Vector3(70, 6, 0);
        host.Do("seconds 0.7");
        Run.Get<ChildBehavior>("Child").ReturnToDragon();
        float top = Run.Get<ChaseSceneManager>("ChaseSceneManager").percentageToSpawnMountainTop;
        // Sets the score exactly to the mountain-top threshold: start score plus the truncated
        // share of Chase's extra score, e.g. 1000 + (int)(2000 * 0.75) = 2500.
        ScoreManager.scoreManager.SetScore(Stages.scoreAtLevelStart + (int)(Stages.chase.additionalScoreNeededToCompleteLevel * top));
        host.Do("call ChaseSceneManager SpawnNewMountainSegment");
        var follow = Camera.main.GetComponent<Follow>();
        // Steps one frame at a time until the chase camera ends. The 1800-frame cap makes the test
        // fail instead of hanging if it never does.
        for (int frame = 0; frame < 1800 && follow.isChaseScene; frame++) EngineHost.Run(1);
        Assert.False(follow.isChaseScene);
        Assert.True(Dragon.GetComponent<DragonOutOfBounds>().enabled);
        BoostInto(host, boss);
        // Unity's overloaded == makes a destroyed component compare equal to null, so this checks
        // that the boss was destroyed.
        Assert.True(Run.Logged("Mountain boss destroyed!") && boss == null);

        Dragon.transform.position = Vector3.zero;
        host.Do("call StageManager SetStage TheAfter");
        host.Do("seconds 1");
        var elder = GameObject.FindWithTag("ElderDragon").GetComponent<ElderDragonBehavior>();
        Assert.True(follow.isElderDragonBoss && follow.moveToLocation.z <= -20);
        // Five boosted hits take health from 5 down to 0. After each hit, a fresh burst and a 3.05
        // s wait are expected to outlast the invincibility period before the next hit.
        for (int health = 4; health >= 0; health--)
        {
            BoostInto(host, elder);
            Assert.Equal(health, elder.health);
            host.Do("call Head StartSpeedBurst");
            host.Do("seconds 3.05");
        }
        Assert.True(Run.Logged("Elder Dragon hit!") && Run.Logged("Elder Dragon dead.") && elder == null);
        Assert.True(Stages.theAfter.levelCompletionCoin.activeSelf);

        host.Do("call StageManager SetStage Space");
        var galaxy = GameObject.FindWithTag("GalaxyBoss").GetComponent<GalaxyBoss>();
        var attacks = galaxy.GetComponent<Animator>();
        host.Do("seconds 5.1");
        Assert.Equal("meander", attacks.currentState);
        // Half of Space's extra score puts the Galaxy animator at time 0.5, so that animator
        // tracks progress through the stage.
        ScoreManager.scoreManager.SetScore(Stages.scoreAtLevelStart + Stages.space.additionalScoreNeededToCompleteLevel / 2);
        host.Do("frames 1");
        Assert.Equal(0.5f, Run.Get<Animator>("Galaxy").currentTime, 1);
        host.Do("seconds 15.5");
        // Later the boss enters the xAttack state with a spawn warning, and half a second after
        // that three follower clones exist to be boosted away.
        Assert.Equal("xAttack", attacks.currentState);
        Assert.NotNull(GameObject.Find("spawnWarning(Clone)"));
        host.Do("seconds 0.5");
        var followers = GameObject.FindGameObjectsWithTag("EnemyDragon").Where(e => e.name == "followerDragon(Clone)").ToArray();
        Assert.Equal(3, followers.Length);
        foreach (var follower in followers) BoostInto(host, follower.transform);
        host.Do("seconds 0.2");
        // The galaxy boss takes three boosted hits, 2 then 1 then 0, with 2.1 s between them.
        for (int health = 2; health >= 0; health--)
        {
            BoostInto(host, galaxy);
            Assert.Equal(health, galaxy.health);
            host.Do("seconds 2.1");
        }
        Assert.True(galaxy == null && Stages.space.levelCompletionCoin.activeSelf && Stages.space.isReadyForStageTransition);
    }

    [Fact]
    public void GetNextAreaStepsBothRoutesAndTheChaseTurnsOnNewGamePlus()
    {
        Run.Scene();
        // The table is indexed by each Area's integer value, so it needs one entry per enum value
        // in enum order; an entry is what GetNextArea returns from that area.
        var next = new[] { Area.Vista, Area.Chase, Area.Forest, Area.Space, Area.SolarSystem, Area.Forest, Area.Forest, Area.Forest };
        foreach (Area area in System.Enum.GetValues(typeof(Area)))
        {
            Stages.currentArea = area;
            Assert.Equal(next[(int)area], Stages.GetNextArea());
            // The flag must equal area >= Chase for every area. Since the loop runs in enum order,
            // it stays off before Chase and on from Chase onwards.
            Assert.Equal(area >= Area.Chase, NewGamePlusManager.instance.isNewGamePlus);
        }
    }

    [Fact]
    public void ASecondTransitionWhileOneRunsDoesNothing()
    {
        var host = PlayTests.Play();
        TransitionManager.instance.TransitionLevelWrapper();
        host.Do("seconds 0.5");
        // A second call half a second into the first switch must not move the area again: after
        // 3.5 s only Vista is reached, although the log holds two "Transitioning." lines.
        TransitionManager.instance.TransitionLevelWrapper();
        host.Do("seconds 3");
        Assert.Equal(Area.Vista, Stages.currentArea);
        Assert.Equal(2, EngineHost.Log.Count(l => l == "Transitioning."));
        host.Do("seconds 0.6");
        // Once the first switch has finished, a new call goes through and takes Vista on to Chase.
        TransitionManager.instance.TransitionLevelWrapper();
        host.Do("seconds 1.05");
        Assert.Equal(Area.Chase, Stages.currentArea);
    }

    [Fact]
    public void TheResultsPhraseGoesByAreaThenKillsThenSpeed()
    {
        Run.Scene();
        var results = EngineHost.Find("ResultsScreen").GetComponent<ResultsScreen>();
        // Sets the three inputs GetPhrase reads, then returns its answer.
        string Phrase(Area area, int kills, float topSpeed)
        {
            Stages.currentArea = area;
            DragonHit.instance.enemiesKilled = kills;
            Dragon.topSpeed = topSpeed;
            return results.GetPhrase();
        }
        // Area decides first: TheAfter, SolarSystem and Space give fixed lines even with 51 kills.
        // In East, 51 kills picks one of two lines at random, which is why Contains is used. At 50
        // kills, a top speed above 20 gives the quick-one line, and 20 gives the flying-well line.
        // Forest at 50 kills and speed 30 still gets the plain line.
        Assert.Equal("Your journey has been long and hard fought. Thank you.", Phrase(Area.TheAfter, 51, 30));
        Assert.Equal("I can sense your presence.\nIt won't be long now.", Phrase(Area.SolarSystem, 51, 30));
        Assert.Equal("You've come so far.\nDon't give up now.", Phrase(Area.Space, 51, 30));
        Assert.Contains(Phrase(Area.East, 51, 30), new[] { "It is not an easy task, but one\nyou are destined to fulfill.", "There are great and many obstacles.\nI'm sure you'll find a way" });
        Assert.Equal("Ah, but you have always been a quick one.", Phrase(Area.East, 50, 21));
        Assert.Equal("You flew well, little one.", Phrase(Area.East, 50, 20));
        Assert.Equal("Well done.", Phrase(Area.Forest, 50, 30));
    }

    [Fact]
    public void TheElderDragonIgnoresHitsWhileItIsInvincible()
    {
        var host = PlayTests.Play();
        host.Do("call StageManager SetStage TheAfter");
        host.Do("frames 1");
        var elder = GameObject.FindWithTag("ElderDragon").GetComponent<ElderDragonBehavior>();
        var sprite = elder.GetComponentInChildren<SpriteRenderer>();
        // The second call comes during invincibility and is ignored, so health drops only once, to
        // 4, and the sprite is red.
        elder.TakeDamage();
        elder.TakeDamage();
        Assert.Equal(4, elder.health);
        Assert.Equal(Color.red, sprite.color);
        // Waiting just past invincibilityTime turns the sprite white again and lets the next hit
        // count.
        host.Do("seconds " + (elder.invincibilityTime + 0.1f));
        Assert.Equal(Color.white, sprite.color);
        elder.TakeDamage();
        Assert.Equal(3, elder.health);
    }

    [Fact]
    public void TheChaseSpawnsTheMountainTopOnceItsPercentageIsReached()
    {
        var host = PlayTests.Play();
        host.Do("call StageManager SetStage Chase");
        host.Do("frames 1");
        var chase = Run.Get<ChaseSceneManager>("ChaseSceneManager");
        // The threshold is start score plus Chase's extra score times the percentage, truncated to
        // int.
        int top = Stages.scoreAtLevelStart + (int)(Stages.chase.additionalScoreNeededToCompleteLevel * chase.percentageToSpawnMountainTop);
        // One point below the threshold, asking for a side spawns only the side.
        ScoreManager.scoreManager.SetScore(top - 1);
        chase.SpawnNewMountainSegment(chase.mountainSidePrefab);
        Assert.NotNull(GameObject.Find("mountainSide(Clone)"));
        Assert.Null(GameObject.Find("mountainTop(Clone)"));
        // At the threshold, the same side request also brings the mountain top.
        ScoreManager.scoreManager.SetScore(top);
        chase.SpawnNewMountainSegment(chase.mountainSidePrefab);
        Assert.NotNull(GameObject.Find("mountainTop(Clone)"));
        // Spawning the top is expected to set the x component of Chase's x limits to 40 left of
        // the camera bounds start point, to 2 decimal places.
        Assert.Equal(-40 + GameObject.Find("cameraBoundsStartPoint").transform.position.x, Stages.chase.followSettings.limits.xLimits.x, 2);
    }
}
