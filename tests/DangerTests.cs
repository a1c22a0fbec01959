// Enemies, hits and the child through the scene, then the rules they rest on. Enemies are the
// stages' own prefabs (their enemy lists), placed where a test needs them.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class DangerTests
{
    /// <summary>
    /// Each property looks its singleton up again on every read, so after a second Play in one test
    /// the properties point at the new scene's objects.
    /// </summary>
    static StageManager Stages => StageManager.stageManager;
    static DragonMovement Dragon => DragonMovement.instance;
    static DragonHit Hit => DragonHit.instance;
    static DragonSpeedBurst Burst => Hit.GetComponent<DragonSpeedBurst>();
    static TimerBehavior Timer => TimerBehavior.timerBehavior;
    static GameObject Child => EngineHost.Find("Child");
    static Vector3 Head => Hit.transform.position;

    /// <summary>Enemy kind i of a stage's list, placed at p.</summary>
    static GameObject Spawn(Stage stage, int i, Vector3 p)
    {
        // Index i picks an entry by its place in the stage's enemy list, so these tests depend on
        // that order. Only the position is set; rotation and scale stay as the prefab has them.
        var e = Object.Instantiate(stage.enemies.enemies[i].enemyPrefab);
        e.transform.position = p;
        return e;
    }
    /// <summary>
    /// Matches whole names among objects tagged EnemyDragon, so callers pass the clone name with
    /// its "(Clone)" suffix.
    /// </summary>
    static int Count(string name) => GameObject.FindGameObjectsWithTag("EnemyDragon").Count(g => g.name == name);
    /// <summary>
    /// Measured to the dragon's root transform, not to the head used as a spawn point elsewhere.
    /// </summary>
    static float Gap(GameObject e) => Vector3.Distance(e.transform.position, Dragon.transform.position);

    /// <summary>After Play, the dragon held still.</summary>
    static Host Still()
    {
        var host = PlayTests.Play();
        // Clearing both flags keeps the dragon where it is, so the gaps measured in the tests
        // change only through the enemies' motion or the hits.
        Dragon.isMoving = false;
        Dragon.hasControl = false;
        return host;
    }

    [Fact]
    public void EnemiesAppearByTheStageListItsSpawnPointsAndTheWaves()
    {
        var host = Run.Scene();
        // The flag is set before Play. Invincibility is toggled so that enemy contact cannot end
        // the run during the long waits below.
        PlayerPrefs.SetInt("firstPlaythrough", 1);
        host.Do("seconds 2");
        host.Do("click Play");
        host.Do("call Head ToggleInvincible");
        host.Do("frames 20");
        Assert.True(Run.Logged("Starting wave 0, Warm-up"));
        Assert.NotNull(GameObject.Find("spawnWarning(Clone)"));
        host.Do("frames 20");
        Assert.Equal(1, Count("followerDragon(Clone)"));
        host.Do("seconds 12");
        Assert.Equal(1, Count("tracker(Clone)"));
        // Switching to SolarSystem and waiting 14 s should log the missing-spawn-point message and
        // put a boss or enemy dragon on the field. Four more seconds should start wave 1.
        host.Do("call StageManager SetStage SolarSystem");
        host.Do("seconds 14");
        Assert.True(Run.Logged("No spawn point found. Placing at origin."));
        Assert.Contains(GameObject.FindGameObjectsWithTag("EnemyDragon"), e => e.name == "bossDragon(Clone)" || e.name == "enemyDragon(Clone)");
        host.Do("seconds 4");
        Assert.True(Run.Logged("Starting wave 1, Swarm"));
    }

    [Fact]
    public void EachKindMovesItsWay()
    {
        var host = Still();
        host.Do("call Head ToggleInvincible");
        var d = Dragon.transform.position;
        // Each kind is placed at a fixed offset from the dragon so that its gap can be checked.
        // The fly alone is given an absolute x of -7.5.
        var forward = Spawn(Stages.forest, 0, d + new Vector3(9, 9));
        var follower = Spawn(Stages.forest, 1, d + new Vector3(-9, 0));
        var bombos = Spawn(Stages.vista, 0, d + new Vector3(5, 0));
        var fly = Spawn(Stages.vista, 1, new Vector3(-7.5f, d.y + 6));
        var tracker = Spawn(Stages.city, 0, d + new Vector3(0, -9));
        var flower = Spawn(Stages.city, 1, d + new Vector3(0, 9));
        var boss = Spawn(Stages.solarSystem, 0, d + new Vector3(9, -9));
        host.Do("seconds 0.5");
        Assert.True(bombos.GetComponent<BombosBehavior>().isAngry);
        Assert.Equal(Color.red, bombos.GetComponentInChildren<SpriteRenderer>().color);
        // Precision 0 means the gap only has to round to 3: bombos starts 5 away and should close
        // 2 units in 0.5 s.
        Assert.Equal(3f, Gap(bombos), 0);
        Assert.True(fly.GetComponentInChildren<SpriteRenderer>().flipY);
        Assert.Equal(-1f, fly.transform.Find("body").localScale.y);
        host.Do("seconds 0.5");
        Assert.Equal(180f, forward.transform.eulerAngles.z, 1);
        // The forward dragon started at d.x + 9 and should be near d.x + 6 and facing 180° after 1
        // s in all.
        Assert.Equal(d.x + 6, forward.transform.position.x, 1);
        Assert.Equal(6.5f, Gap(follower), 1);
        Assert.Equal(8f, Gap(flower), 1);
        Assert.True(Gap(tracker) < 3);
        Assert.Equal(Dragon.moveSpeed * 0.85f, boss.GetComponent<EnemyDragonBehavior>().moveSpeed, 2);
        host.Do("seconds 1.1");
        Assert.Equal(60f, forward.GetComponent<EnemyDragonBehavior>().turnSpeed);
        Assert.InRange(forward.transform.eulerAngles.z, 80f, 89.9f);
        // With new game plus turned on, the flower should close 1.5 units in 1 s, checked to one
        // decimal.
        host.Do("call StageManager ToggleNewGamePlus");
        float gap = Gap(flower);
        host.Do("seconds 1");
        Assert.Equal(gap - 1.5f, Gap(flower), 1);
        gap = Gap(flower);
        // Destroying the flower should leave its petal unparented, within half a unit of the
        // flower's last gap, and closing in once rage mode is on.
        Object.Destroy(flower);
        host.Do("frames 1");
        var petal = EngineHost.Find("flowerPetal");
        Assert.Null(petal.transform.parent);
        Assert.InRange(Gap(petal), gap - 0.5f, gap);
        gap = Gap(petal);
        host.Do("call manager_area_enemy AllDragonsRageMode");
        host.Do("seconds 0.2");
        Assert.True(Gap(petal) < gap);
        Assert.Equal(130f, follower.GetComponentInChildren<Renderer>().material.GetFloat("_HueShift"));
        host.Do("call flowerPetal EnableCollidersWrapper");
        host.Do("seconds 1.2");
        Assert.False(petal.GetComponent<Animator>().enabled);
        Assert.False(Run.Logged("Exception"));
    }

    [Fact]
    public void AHitKnocksBackCostsTimeEndsTheComboAndThrowsTheChild()
    {
        var host = Still();
        // The combo is raised once first so that the hit's reset to 1 can be seen.
        var combo = Run.Get<MultiplierBehavior>("MultiplierBehavior");
        combo.AddMultiplier();
        float time = Timer.timeLeft;
        var before = Dragon.transform.position;
        // The enemy is placed on the head, so the two overlap on the very next frame.
        Spawn(Stages.forest, 1, Head);
        host.Do("frames 1");
        Assert.Equal(1, Hit.timesHitByEnemies);
        // A hit costs 5 seconds, and the knockback distance is moveSpeed × bounceDampen, checked
        // to one decimal.
        Assert.Equal(time - 5, Timer.timeLeft, 0);
        Assert.Equal(1, combo.multiplier);
        Assert.Equal(Dragon.moveSpeed * Hit.bounceDampen, Vector3.Distance(before, Dragon.transform.position), 1);
        Assert.False(Dragon.hasControl);
        Assert.True(Hit.isInvincible);
        Assert.False(EngineHost.Find("dragon head default").activeSelf);
        // By 0.5 s the child has been thrown loose, danger mode and the pointer are on, and
        // control has returned.
        host.Do("seconds 0.5");
        Assert.Null(Child.transform.parent);
        Assert.True(EngineHost.Find("Danger Glow").activeSelf);
        Assert.True(TimeOfDayManager.timeOfDayManager.isDangerMode);
        Assert.True(Hit.pointer.activeSelf);
        Assert.Same(EngineHost.Find("TargetPointer"), Hit.pointer);
        Assert.True(Run.Get<ChildTimer>("Child Timer").timeLeft < 10f);
        Assert.True(Burst.isBerserk);
        Assert.True(Dragon.hasControl);
    }

    [Fact]
    public void TheChildIsSavedByATouchOrLostToItsTimerOrTheGround()
    {
        var host = Still();
        host.Do("key Space");
        host.Do("seconds 0.5");
        Assert.Null(Child.transform.parent);
        // Moving the child onto the head for one frame is enough for the dragon to catch it and
        // for every danger indicator to switch off.
        Child.transform.position = Head;
        host.Do("frames 1");
        Assert.Same(Dragon.transform, Child.transform.parent);
        Assert.False(EngineHost.Find("Danger Glow").activeSelf);
        Assert.False(EngineHost.Find("Child Timer").activeSelf);
        Assert.False(Hit.pointer.activeSelf);
        Assert.False(TimeOfDayManager.timeOfDayManager.isDangerMode);
        host.Do("key Space");
        host.Do("frames 2");
        // Setting the timer to 0.01 ends the game within two frames.
        Run.Get<ChildTimer>("Child Timer").timeLeft = 0.01f;
        host.Do("frames 2");
        Assert.True(GameManager.gameManager.isGameOver);

        // In a fresh Play the child is left to fall. The game is over after 6 s while its timer
        // still holds more than 3, so the timer did not end it.
        host = Still();
        host.Do("key Space");
        host.Do("seconds 6");
        Assert.True(GameManager.gameManager.isGameOver);
        Assert.True(Run.Get<ChildTimer>("Child Timer").timeLeft > 3f);
    }

    [Fact]
    public void BoostingIntoAnEnemyBurstsItIntoDragnorbsButBombosBounces()
    {
        var host = Still();
        host.Do("call Head StartSpeedBurst");
        var enemy = Spawn(Stages.forest, 0, Head);
        host.Do("frames 1");
        // The comparison uses == null rather than Assert.Null because the test relies on a
        // destroyed object comparing equal to null.
        Assert.True(enemy == null);
        Assert.Equal(1, Hit.enemiesKilled);
        Assert.Equal(0, Hit.timesHitByEnemies);
        Assert.True(Burst.isSpeedBurst);
        Assert.Equal(2, Run.Get<MultiplierBehavior>("MultiplierBehavior").multiplier);
        var orbs = DragnorbPooler.current.dragnorbList.Where(o => o.activeSelf && o.GetComponent<CollectableBehavior>().isExploding).ToList();
        // The kill should release three exploding orbs. They stay Untagged at first, become
        // Collectable after 0.5 s and are all inactive after 3.1 s.
        Assert.Equal(3, orbs.Count);
        Assert.All(orbs, o => Assert.Equal("Untagged", o.tag));
        host.Do("seconds 0.5");
        Assert.All(orbs, o => Assert.Equal("Collectable", o.tag));
        host.Do("seconds 2.6");
        Assert.All(orbs, o => Assert.False(o.activeSelf));

        host.Do("call Head StartSpeedBurst");
        // Bombos is also hit while boosting, but it counts as a hit on the dragon and survives.
        var bombos = Spawn(Stages.vista, 0, Head);
        host.Do("frames 1");
        Assert.Equal(1, Hit.timesHitByEnemies);
        Assert.True(bombos != null);
    }

    [Fact]
    public void ClosingALoopExplodesAndItsAreaDestroysEnemiesAndTakesDragnorbs()
    {
        // Play is used here instead of Still because the dragon has to move to close a loop. The
        // loop waits up to 600 frames for the attack area to appear.
        var host = PlayTests.Play();
        var trail = Run.Get<DragonAttackTrail>("Head");
        GameObject area = null;
        for (int i = 0; i < 600 && area == null; i++)
        {
            host.Do("frames 1");
            area = GameObject.Find("attackCollider(Clone)");
        }
        Assert.True(Run.Logged("[sound] attack"));
        Assert.NotNull(GameObject.Find("attackExplosion(Clone)"));
        Assert.Empty(trail.attackNodes);
        Assert.False(trail.isPlacingNodes);
        var points = area.GetComponent<PolygonCollider2D>().points;
        Assert.True(points.Length >= 3);
        // The enemy is placed on the first polygon point and the orb on the second, so that one
        // frame of the area can destroy the enemy and collect the orb.
        var enemy = Spawn(Stages.forest, 1, points[0]);
        var orb = Object.Instantiate(DragnorbPooler.current.dragnorbPrefab);
        orb.transform.position = points[1];
        int score = ScoreManager.scoreManager.currentScore;
        host.Do("frames 1");
        Assert.True(enemy == null);
        Assert.Equal(1, Hit.enemiesKilled);
        Assert.True(orb.GetComponent<CollectableBehavior>().hasBeenCollected);
        Assert.True(ScoreManager.scoreManager.currentScore > score);
        Assert.Empty(GameObject.FindGameObjectsWithTag("AttackNode"));
    }

    [Fact]
    public void TheSpawnerDrawsOnlyTicketedKindsAndCapsEachKindByItsCloneName()
    {
        var host = Still();
        host.Do("call Head ToggleInvincible");
        var kinds = Stages.forest.enemies.enemies;
        // Kind 0 gets no tickets, so it is never drawn. Kind 1 is capped at 2 even though its
        // clusters are 3 to 4, and the enemy placed at (30, 30) counts toward that cap.
        kinds[0].probabilityTickets = 0;
        kinds[1].maxNumOnField = 2;
        kinds[1].minClusterNum = 3;
        kinds[1].maxClusterNum = 4;
        Spawn(Stages.forest, 1, new Vector3(30, 30));
        host.Do("seconds 35");
        Assert.Equal(0, Count("enemyDragon(Clone)"));
        Assert.Equal(2, Count("followerDragon(Clone)"));
        Assert.Equal(1, Count("tracker(Clone)"));
    }

    [Fact]
    public void TheDropTablePicksTheLastRowReachedByTimePlayed()
    {
        Still();
        // The rows run 59 s → 3 orbs, 60 s → 5 and 600 s → 5, so the row reached at 60 still holds
        // at 600.
        foreach (var (time, orbs) in new[] { (59f, 3), (60f, 5), (600f, 5) })
        {
            // The pool is cleared before each case so that the count covers only this explosion.
            foreach (var o in DragnorbPooler.current.dragnorbList) o.SetActive(false);
            WaveManager.currentTimePlayed = time;
            Spawn(Stages.forest, 0, Vector3.zero).GetComponent<DragnorbsUponDestruction>().ExplodeInDragnorbs();
            Assert.Equal(orbs, DragnorbPooler.current.dragnorbList.Count(o => o.activeSelf));
        }
    }

    [Fact]
    public void TheChildCanBeCaughtOnlyAfterTimeCannotBeCaught()
    {
        var host = Still();
        var child = Child.GetComponent<ChildBehavior>();
        host.Do("key Space");
        host.Do("seconds 0.1");
        // A catch 0.1 s after the throw is refused and one at 0.25 s is accepted, so the no-catch
        // window ends between those two times.
        child.ReturnToDragon();
        Assert.Null(Child.transform.parent);
        host.Do("seconds 0.15");
        child.ReturnToDragon();
        Assert.NotNull(Child.transform.parent);
    }

    [Fact]
    public void AnEnemyDragonCostsNoTimeWhileBoostingBerserkOrInvincible()
    {
        var host = Still();
        // Three guards are checked in turn: boosting, berserk and invincible. The timer must not
        // drop in any of them, and timesHitByEnemies stays at 0 throughout.
        host.Do("call Head StartSpeedBurst");
        float time = Timer.timeLeft;
        Spawn(Stages.forest, 1, Head);
        host.Do("frames 1");
        Assert.Equal(time, Timer.timeLeft, 0);
        Burst.GoBerserk();
        time = Timer.timeLeft;
        Spawn(Stages.forest, 0, Head);
        host.Do("frames 1");
        Assert.Equal(time, Timer.timeLeft, 0);
        Burst.StopBerserk();
        Hit.isInvincible = true;
        // The third enemy goes one unit above the head, away from the spot where the earlier two
        // spawned.
        Spawn(Stages.forest, 1, Head + Vector3.up);
        host.Do("frames 1");
        Assert.Equal(time, Timer.timeLeft, 0);
        Assert.Equal(0, Hit.timesHitByEnemies);
    }
}
