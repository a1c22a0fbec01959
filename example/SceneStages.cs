// The scene's seven stage containers with their Stage settings, the enemy waves, the scenery and
// the intro. Stage numbers are small, so each job can be run in a few minutes of game time.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    static partial class Scene
    {
        /// <summary>
        /// The order here is the chapter order: MakeStage looks a stage's name up in this array and
        /// adds 1, so "forest" becomes "Chapter 1" and "theAfter" becomes "Chapter 7". A name
        /// missing from the array gives IndexOf -1 and so "Chapter 0".
        /// </summary>
        static readonly string[] areaNames = { "forest", "vista", "chase", "city", "space", "solarSystem", "theAfter" };

        /// <summary>
        /// The arguments map in order to tickets, the most on the field, and the smallest and
        /// largest cluster. For example, Kind(forwardDragon, 2, 3, 1, 3) gives 2 tickets, at most 3
        /// on the field and clusters of 1 to 3. The type's name is copied from the prefab.
        /// </summary>
        static EnemyType Kind(GameObject prefab, int tickets, int max, int min, int most) =>
            new EnemyType { name = prefab.name, enemyPrefab = prefab, probabilityTickets = tickets, maxNumOnField = max, minClusterNum = min, maxClusterNum = most };

        /// <summary>
        /// The wait curve runs from firstWait at 0 to lastWait at 1, so Spawn(tracker, 25, 12, 1)
        /// starts at 25, ends at 12 and allows one on the field. Cluster size runs from 1 to 2.5
        /// for every caller, and max defaults to 2.
        /// </summary>
        static EnemySpawnPoint.Enemy Spawn(GameObject prefab, float firstWait, float lastWait, int max = 2) => new EnemySpawnPoint.Enemy
        {
            enemy = prefab, maxNumberOnField = max, waitTime = Lin(0, firstWait, 1, lastWait), clusterSize = Lin(0, 1, 1, 2.5f),
            spawnIfWithinRadius = true
        };

        /// <summary>
        /// Builds one stage container and returns its Stage settings. name is the key for the sky
        /// and hills sprites, the theme clip and the chapter lookup. halfWidth and halfHeight set
        /// the camera limits, with the top lowered by 2: forest's (14, 10) gives x from -14 to 14
        /// and y from -10 to 8.
        /// </summary>
        static Stage MakeStage(string name, string title, float halfWidth, float halfHeight, int levelTime, int toComplete, bool active = false)
        {
            // Every object built below is parented to c. Only a stage created with active true
            // starts visible.
            var c = Go(name, active: active);
            Go("spawn_player", c);
            var sky = Go("sky", c, 0, 0);
            Sprite(sky, name + "Sky");
            Add<BGPaletteChange>(sky, p =>
            {
                // The day gradient begins and ends on the same dark blue, so the colour at 1
                // matches the colour at 0. Alpha stays 1 throughout.
                p.colorPalette.SetKeys(new[] { new GradientColorKey(new Color(0.1f, 0.1f, 0.3f), 0), new GradientColorKey(new Color(1, 0.6f, 0.3f), 0.25f),
                    new GradientColorKey(new Color(0.5f, 0.8f, 1), 0.5f), new GradientColorKey(new Color(0.6f, 0.3f, 0.6f), 0.75f),
                    new GradientColorKey(new Color(0.1f, 0.1f, 0.3f), 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
                p.dangerColorPalette.SetKeys(new[] { new GradientColorKey(new Color(0.8f, 0.1f, 0.1f), 0), new GradientColorKey(new Color(0.4f, 0, 0), 1) },
                    new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            });
            // The sun and moon each hang 8 units above their own pivot at the container's origin.
            // The CelestialBody on each body is given the shared timeOfDayManager.
            foreach (var (body, orbit) in new[] { ("sun", OrbitType.IsSetting), ("moon", OrbitType.IsRising) })
            {
                var b = Go(body, Go(body + " pivot", c), 0, 8);
                Sprite(b, body);
                // Only the rising body, the moon, gets an xOffset of 180; the sun keeps 0.
                Add<CelestialBody>(b, x => { x.orbitType = orbit; x.timeOfDayManager = timeOfDayManager; x.xOffset = orbit == OrbitType.IsRising ? 180 : 0; });
            }
            var hills = Go("silhouette", c, 0, -6);
            Sprite(hills, name + "Hills");
            // There is a single black colour key. Alpha is 1 at both ends and 0 at 0.5, so the
            // silhouette is opaque at the ends of the range and clear in the middle.
            Add<HSVPaletteShift>(hills, h => h.silhouette.SetKeys(new[] { new GradientColorKey(Color.black, 0) },
                new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 0.5f), new GradientAlphaKey(1, 1) }));
            // The Select index numbers the names, giving ringSpawn0 to ringSpawn3 at (±6, 4) and
            // (±6, -6). Their transforms become the stage's boostRingSpawnPoints.
            var rings = new[] { (6f, 4f), (-6f, 4f), (6f, -6f), (-6f, -6f) }.Select((p, i) => Go("ringSpawn" + i, c, p.Item1, p.Item2).transform).ToArray();
            // Two spawn points at opposite corners, (9, 5) and (-9, -5), feed
            // LevelEnemies.enemySpawnPoints. The solar system later replaces them with an empty
            // array.
            var enemyPoints = new[] { (9f, 5f), (-9f, -5f) }.Select((p, i) => Go("enemySpawn" + i, c, p.Item1, p.Item2).transform).ToArray();
            // Each stage gets one EnemySpawnPoint with radius 20. Among the stages, only forest
            // fills its enemiesToSpawn below.
            var esp = Add<EnemySpawnPoint>(Go("EnemySpawnPoint", c, -8, 5), e => e.spawningRadius = 20);
            var coin = Go("levelCoin", c, 0, 4, "Transition", false);
            // One sprite is made per Area name in enum order, eight in all including East, named
            // like "ForestCoin". The order must stay in step with Area, because the sprites are
            // looked up by area index.
            Add<EndLevelCoin>(coin, e => e.levelSprites = Enum.GetNames(typeof(Area)).Select(a => new Sprite(a + "Coin")).ToArray());
            Circle(coin, 1f);
            var coinSprite = Go("coinSprite", coin);
            Sprite(coinSprite, "coin");
            Anim(coinSprite, null, ("levelTransAnim", 1f));
            var titleText = Go("titleText", Go("title", c));
            Add<Text>(titleText);
            Anim(titleText, null, ("sceneTitle", 2f));
            // The StageTitleText sits on the title object, which is the parent of the animated
            // text.
            Add<StageTitleText>(titleText.transform.parent.gameObject, s => { s.stageTitle = title; s.stageSubtext = "Chapter " + (Array.IndexOf(areaNames, name) + 1); });
            // additionalScoreNeededToMaxSize is 3000 for every stage. speedCurve holds 6 until 0.2
            // and then rises to 12 at 1. The enemies list starts empty; Stages fills it per stage,
            // except for chase, space and the after.
            return new Stage
            {
                stageContainer = c, levelCompletionCoin = coin, boostRingPrefab = boostRingPrefab, boostRingSpawnPoints = rings,
                enemySpawns = new[] { esp }, levelTime = levelTime, additionalScoreNeededToCompleteLevel = toComplete,
                additionalScoreNeededToMaxSize = 3000, dragonGrowth = Lin(0, 1, 1, 2), speedCurve = Lin(0, 6, 0.2f, 6, 1, 12),
                timeForDragonToMoveIn = 2f, minimumSpawnDistanceFromDragon = 12, numOfStartingRings = 1, maxRingsToSpawn = 3,
                boostRingLifetime = 30, boostRingRespawnTime = 10, spawnMarginFromScreenEdge = 2, stopRingSpawnsOnLevelComplete = true,
                timedRings = true, preplacedDragnorbsWillRespawn = true, stageMusic = Clip(name + "Theme"),
                followSettings = new FollowSettings
                {
                    limits = new ZoneLimits { xLimits = new Vector2(-halfWidth, halfWidth), yLimits = new Vector2(-halfHeight, halfHeight - 2) },
                    cameraZCurve = Lin(0, -10, 1, -14), speedBurstZoomOut = 3
                },
                enemies = new LevelEnemies { enemySpawnPoints = enemyPoints, enemies = new EnemyType[0], delayBeforeEnemiesAppear = 20, enemySpawnFrequency = 8 },
            };
        }

        /// <summary>
        /// All seven stages are built first, then StageManager and AreaManager are wired, then each
        /// container gets its own extras. The extras need the containers and settings that
        /// MakeStage returns, so this order matters.
        /// </summary>
        static void Stages()
        {
            var forest = MakeStage("forest", "The Forest", 14, 10, 120, 2000, true);
            var vista = MakeStage("vista", "The Vista", 16, 10, 120, 2000);
            // Chase has the widest camera limits, x ±40 and y from -30 to 28.
            var chase = MakeStage("chase", "The Chase", 40, 30, 120, 3000);
            var city = MakeStage("city", "The City", 16, 10, 120, 2500);
            var space = MakeStage("space", "Space", 18, 12, 120, 3000);
            var solar = MakeStage("solarSystem", "The Solar System", 18, 12, 120, 3000);
            // The after alone gets 180 seconds and needs 5000 extra score.
            var after = MakeStage("theAfter", "The After", 30, 20, 180, 5000);
            stageManager.forest = forest; stageManager.vista = vista; stageManager.chase = chase; stageManager.city = city;
            stageManager.space = space; stageManager.solarSystem = solar; stageManager.theAfter = after;
            stageManager.currentStage = forest;
            stageManager.timerBehavior = timerBehavior;
            stageManager.levelResultsScreen = resultsGo;
            stageManager.fadeToBlack = fadeToBlack;
            stageManager.mainDragon = dragon;
            // The inactive New Game Plus object is shared: StageManager gets it here and
            // AreaManager gets it at the end.
            newGamePlusGo = Go("New Game Plus", active: false);
            stageManager.newGamePlus = newGamePlusGo;
            stageManager.transitionUI = Ui("Transition UI", canvas, false);

            // Forest: the first circle the dragon flies after Play (clockwise, radius 6/pi around (0, -1.91)).
            var f = forest.stageContainer;
            Anim(f, "forestIntro", ("forestIntro", 3f));
            // Forward dragons have twice the tickets of followers.
            forest.enemies.enemies = new[] { Kind(forwardDragon, 2, 3, 1, 3), Kind(followerDragon, 1, 2, 1, 2) };
            forest.enemySpawns[0].enemiesToSpawn = new[] { Spawn(tracker, 25, 12, 1) };
            // With radius 1.91, the 45° point is 1.91 × sin 45° ≈ 1.35 right of the centre and
            // 1.35 up from -1.91, which gives (1.35, -0.56). Angles count clockwise from the top,
            // so 90° is due right and the 270° ring is due left.
            var first = Go("First Cluster", f);
            Add<DragnorbClusterFiller>(first);
            Go("dragnorb 45", first, 1.35f, -0.56f, "DragnorbSpawn");
            Go("dragnorb 90", first, 1.91f, -1.91f, "DragnorbSpawn");
            Go("dragnorb 135", first, 1.35f, -3.26f, "DragnorbSpawn");
            Go("ring 270", first, -1.91f, -1.91f, "HoopSpawn");
            // (0, -3.82) is the centre minus one radius, the 180° point at the bottom of the
            // circle.
            Place(addTimePrefab, f, "Add Time", 0, -3.82f).GetComponent<AddTimeBehavior>().spawnTimerOnCollect = true;
            Place(clusterA, f, "Far Cluster", 10, 4);
            Place(boostRingPrefab, f, "Respawning Ring", -6, 1).GetComponent<BoostRingBehavior>().respawnsAfterDestroy = true;
            var wall = Go("Wall", f, -11, -2, "Collision", layer: 8);
            Box(wall, 0.5f, 5f);
            Sprite(wall, "wall");
            // This makes a 3 × 2 grid of 15-unit tiles, offset by (40, -40), drawn from the two
            // cluster patterns.
            Add<LevelManager>(Go("LevelManager", f), l =>
            {
                l.patternPrefabs = new[] { clusterA, clusterB };
                l.tilePrefab = tilePrefab; l.tileOffset = new Vector3(40, -40, 0); l.levelWidth = 3; l.levelHeight = 2; l.tileSize = 15;
            });
            Go("Level Container", f);
            // All three tutorial objects start inactive. The warning shares the training enemy's
            // position at (10, 6).
            tutorial.trainingHoop = Place(boostRingPrefab, f, "Training Hoop", 4, 3, false);
            tutorial.trainingEnemy = Place(followerDragon, f, "Training Enemy", 10, 6, false);
            tutorial.enemySpawnWarning = Go("Training Warning", f, 10, 6, active: false);

            // Vista: its one-time tip.
            var tip = Go("vista tip", vista.stageContainer);
            // VistaTutorial receives the animation built on the tip object itself.
            Add<VistaTutorial>(tip, v => v.vistaTutorial = Anim(tip, null, ("sceneTitle", 2f)));
            vista.enemies.enemies = new[] { Kind(bombos, 1, 2, 1, 2), Kind(dragonfly, 1, 3, 1, 2) };
            // Transform.Find returns null when there is no child of that name, so the dragon must
            // have a "Vista Glow" child or this line throws.
            vista.trailGainedUponLevelStart = dragon.transform.Find("Vista Glow").gameObject;

            // Chase: mountain segments follow the dragon, the boss wakes after its slumber.
            var ch = chase.stageContainer;
            // The chase spawns no enemies, and its enemy list stays empty.
            chase.isSpawningEnemies = false;
            // Mountains must run before ChaseSceneManager is set up, because it assigns the
            // mountainSide, mountainSideBoss and mountainTop read just below.
            Mountains();
            var moveTo = Go("moveToPoint", ch, 0, 0);
            Add<ChaseSceneManager>(Go("ChaseSceneManager", ch), m =>
            {
                m.mountainSidePrefab = mountainSide; m.mountainSideBossPrefab = mountainSideBoss; m.mountainTopPrefab = mountainTop;
                m.mountainMoveToPoint = moveTo.transform; m.lightning = Go("lightning", ch, active: false); m.rain = Go("rain", ch, active: false);
                // The segment step equals 40 × followPointMovement: 40 × 0.267 ≈ 10.7, so segments
                // line up along the path the follow point takes. The 40 matches each trigger's
                // segmentLength.
                m.followPointMovement = new Vector3(1, 0.267f, 0); m.distanceBetweenSegments = new Vector3(40, 10.7f, 0); m.followSpeedFactor = 0.5f;
            });
            Add<MountainBossBattleManager>(Go("MountainBossBattleManager", ch), b => { b.timeUntilBattle = 15f; b.hasStarted = true; });
            // The camera must already carry MountainChokePointCamFollow, since GetComponent
            // returns null otherwise.
            var choke = camera.GetComponent<MountainChokePointCamFollow>();
            choke.startPoint = Go("chokeStart", ch, 0, 0).transform;
            // The start point is pushed back to z -10 after Go has placed it at the origin. The
            // end at (60, 16) is the point the mountain top's offsets lead to.
            choke.startPoint.localPosition = new Vector3(0, 0, -10);
            choke.endPoint = Go("chokeEnd", ch, 60, 16).transform;

            // City: the walls that end the game for a falling child.
            var cityWall = Go("CityWall", city.stageContainer, 0, -9, "CityWall");
            Box(cityWall, 16, 0.5f);
            city.enemies.enemies = new[] { Kind(tracker, 1, 2, 1, 1), Kind(flower, 1, 2, 1, 1) };
            // The chain hangs off the dragon's parent and starts inactive. It becomes the city's
            // trailGainedUponLevelStart.
            var afterburn = Go("Afterburn Chain", dragon.transform.parent.gameObject, active: false);
            GameObject previous = null;
            // Each link follows the one built before it, and the first link follows the dragon.
            // Only the first link turns to face its target and is destroyed after 8 seconds.
            for (int i = 0; i < 3; i++)
            {
                var link = Go("afterburn " + i, afterburn);
                Sprite(link, "afterburn");
                var a = Add<Afterburn>(link, x => { x.isFirstAfterburn = i == 0; x.followTarget = previous?.transform ?? dragon.transform; x.menuManager = menuManager; });
                if (i == 0) { Add<LookAt2D>(link, l => l.searchForDragon = false); Add<TimedDestroy>(link, t => t.destroyTime = 8f); }
                previous = link;
            }
            // After the loop, previous is the last link, so the burst sits at the tail of the
            // chain.
            Place(burstPrefab, previous, "afterburn burst", 0, 0);
            city.trailGainedUponLevelStart = afterburn;

            // Space: the galaxy boss and the galaxy that follows the stage's progress.
            space.isSpawningEnemies = false;
            var boss = Go("GalaxyBoss", space.stageContainer, 0, 6, "GalaxyBoss");
            Circle(boss, 2f);
            Sprite(boss, "galaxyBoss");
            // xAttack is added on its own so it can carry an event at 0.5 that calls
            // SpawnFollowerCluster.
            Anim(boss, null, ("meander", 3f), ("leftAttack", 3f), ("rightAttack", 3f))
                .AddState("xAttack", 3f, false, (0.5f, "SpawnFollowerCluster"));
            Add<GalaxyBoss>(boss, g =>
            {
                // The boss's spawn point sits 3 units below it and moves with it.
                g.enemySpawnPoint = Go("bossSpawnPoint", boss, 0, -3).transform;
                g.follower = followerDragon; g.enemySpawnWarningPrefab = spawnWarningPrefab;
            });
            var galaxy = Go("Galaxy", space.stageContainer, 0, 0);
            Anim(galaxy, null, ("galaxyAnimation", 1f));
            Add<GalaxyBehavior>(galaxy);

            // No enemy spawn points: its clusters appear at the origin, where the bosses pace the dragon.
            solar.enemies.enemies = new[] { Kind(bossDragon, 1, 1, 1, 1), Kind(forwardDragon, 2, 3, 1, 2) };
            // The empty array replaces the two points MakeStage made for this stage.
            solar.enemies.enemySpawnPoints = new Transform[0];

            // The After: the elder dragon circles the dragon; its death opens the exit.
            after.isSpawningEnemies = false;
            var elder = Go("Elder Dragon", after.stageContainer, 20, 10, "ElderDragon");
            Circle(elder, 2f);
            Sprite(Go("body", elder), "elderDragon");
            // The elder gets the stage's completion coin, which MakeStage created inactive.
            Add<ElderDragonBehavior>(elder, e => { e.levelCompletionCoin = after.levelCompletionCoin; e.rotateSpeed = 2f; e.defeatElderDragonSfx = Clip("elderDefeat"); e.hurtSfx = Clip("elderHurt"); });

            // The inactive zone markers are shared by the collectable manager's zone transition
            // and by AreaManager.
            zoneMarkers = Go("Zone Markers", active: false);
            collectableManager.zoneTransition.zoneTransition = zoneMarkers;
            transitionBlock = Go("Area Transition Block", canvas, 0, 10);
            Add<AreaTransitionBlockBehavior>(transitionBlock);
            // AreaManager gets each stage's container. Chase is passed through its ch alias.
            areaManager.forestArea = forest.stageContainer; areaManager.vista = vista.stageContainer; areaManager.chase = ch;
            areaManager.city = city.stageContainer; areaManager.space = space.stageContainer; areaManager.solarSystem = solar.stageContainer;
            areaManager.theAfter = after.stageContainer; areaManager.newGamePlus = newGamePlusGo; areaManager.zoneTransition = zoneMarkers;
            areaManager.areaTransitionBlock = transitionBlock; areaManager.dragonSetup = menuGo.GetComponent<DragonSetup>(); areaManager.mainDragon = dragon;
        }

        /// <summary>An instance of a prefab placed in the scene (as a scene object, as Unity keeps one).</summary>
        static GameObject Place(GameObject prefab, GameObject parent, string name, float x, float y, bool active = true)
        {
            // SetParent with false keeps local values, so the local position set next is measured
            // from the parent. Activation comes last.
            var go = UnityEngine.Object.Instantiate(prefab);
            go.name = name;
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Three segment objects are built and each is passed to Prefab. The fields set here are
        /// read by the chase setup in Stages.
        /// </summary>
        static void Mountains()
        {
            mountainSide = Go("mountainSide");
            Sprite(mountainSide, "mountainSide");
            // Each segment's trigger is a 1 × 20 box at (30, 8), with a segment length of 40 to
            // match the chase's segment step.
            var trigger = Go("segmentTrigger", mountainSide, 30, 8);
            Box(trigger, 1, 20);
            Add<MountainSegmentTrigger>(trigger, t => t.segmentLength = 40);
            Prefab(mountainSide);
            // The reference is set after Prefab and points the trigger at its own segment.
            trigger.GetComponent<MountainSegmentTrigger>().mountainSegment = mountainSide;

            mountainSideBoss = Go("mountainSideBoss");
            Sprite(mountainSideBoss, "mountainSide");
            var bossTrigger = Go("segmentTrigger", mountainSideBoss, 30, 8);
            Box(bossTrigger, 1, 20);
            // The boss segment's trigger names the plain mountainSide, not itself.
            Add<MountainSegmentTrigger>(bossTrigger, t => { t.segmentLength = 40; t.mountainSegment = mountainSide; });
            var boss = Go("Mountain Boss", mountainSideBoss, -16, 0, "ChaseBoss");
            Circle(boss, 3f);
            Sprite(boss, "mountainBoss");
            Add<LookAt2D>(boss, l => l.isLookingAtTarget = false);
            Add<ChaseBossBehavior>(boss, b =>
            {
                b.eyeAnim = Anim(Go("eye", boss), null, ("eyeLid", 1f));
                b.jawAnim = Anim(Go("jaw", boss), null, ("jawOpen", 1f));
                // The boss slumbers for 6 seconds and waits 3 more before following.
                b.slumberTime = 6f; b.waitUntilFollowTime = 3f; b.chaseBossXPos = 0.15f; b.chaseBossYPos = 0.5f; b.chaseBossZPos = 10f;
            });
            Prefab(mountainSideBoss);

            mountainTop = Go("mountainTop");
            Sprite(mountainTop, "mountainTop");
            // ChaseSceneManager puts the top (224, 167) past its segment grid; after the boss segment
            // these offsets bring its all-range point and bounds centre to the choke point's end (60, 16).
            Go("changeToAllRangeMode", mountainTop, -204, -161.7f);
            // Both offsets are equal, so the all-range point and the bounds start coincide. 224 -
            // 204 = 20 and 167 - 161.7 = 5.3, and one more segment step of (40, 10.7) gives (60,
            // 16).
            Go("cameraBoundsStartPoint", mountainTop, -204, -161.7f);
            Prefab(mountainTop);
        }

        /// <summary>
        /// Each wave's spawn points are inactive children of "Waves" at (8, 4) with radius 25.
        /// Their wait runs from wait down to half of it, so Rush goes from 6 to 3. The waves last
        /// 30, 40 and 60.
        /// </summary>
        static void Waves()
        {
            var root = Go("Waves");
            GameObject Wave(string name, GameObject kind, float wait) =>
                Add<EnemySpawnPoint>(Go(name, root, 8, 4, active: false), e => { e.enemiesToSpawn = new[] { Spawn(kind, wait, wait / 2) }; e.spawningRadius = 25; }).gameObject;
            // Swarm needs a "Wave Glow" child on the dragon, because Find returns null otherwise.
            waveManager.waves = new[]
            {
                new Wave { name = "Warm-up", waves = new[] { Wave("Wave 0", followerDragon, 10) }, waveLength = 30 },
                new Wave { name = "Swarm", waves = new[] { Wave("Wave 1A", bombos, 8), Wave("Wave 1B", dragonfly, 8) }, waveLength = 40,
                    trailToAddAtWaveStart = dragon.transform.Find("Wave Glow").gameObject },
                new Wave { name = "Rush", waves = new[] { Wave("Wave 2", forwardDragon, 6) }, waveLength = 60 },
            };
        }

        /// <summary>
        /// Builds one object per scenery behaviour under "Scenery". It also adds two objects to the
        /// main menu and two at the scene root.
        /// </summary>
        static void Scenery()
        {
            var s = Go("Scenery");
            // This spins 45 about z only.
            Add<Spin>(Go("spinner", s, 3, 6), x => x.rotationSpeed = new Vector3(0, 0, 45));
            Add<ScalingPingPong>(Go("pulser", s, -3, 6));
            var clouds = Go("clouds", s, 0, 7);
            Add<MeshRenderer>(clouds, r => r.sharedMaterial = new Material("clouds"));
            Add<MaterialScroller>(clouds, m => m.materialScrollSpeed = new Vector2(0.1f, 0));
            var blinker = Go("blinker", s, 5, 6);
            Sprite(blinker, "star");
            Add<SpriteRendererBlink>(blinker);
            var flowers = Go("flower bed", s, -5, -8);
            Sprite(flowers, "flowers");
            Add<RandomHueSet>(flowers, h => h.hues = new[] { 0f, 90f, 180f });
            Add<RandomScaler>(Go("bush", s, 5, -8), r => r.scaleRange = 0.3f);
            var falls = Go("waterfall", s, -7, 0);
            Anim(falls, null, ("flow", 2f));
            // The flow animation starts halfway through its 2-second clip.
            Add<StartAnimationAtPoint>(falls, a => { a.animToPlay = "flow"; a.startAtPoint = 0.5f; });
            Add<TimedDestroy>(Go("firefly", s), t => t.destroyTime = 5f);
            Add<TimedDeactivate>(Go("hint", s), t => t.timeUntilDeactivation = 4f);
            var lanterns = Go("lanterns", s);
            // The lanterns sit at x 0, 1 and 2 under one parent, and DeactivateAllChildren is
            // given that parent.
            for (int i = 0; i < 3; i++) Go("lantern " + i, lanterns, i, 0);
            Add<DeactivateAllChildren>(lanterns);
            var birds = Go("birds", s, 0, 5);
            // The birds are nested three deep, so EmancipateChildren gets a chain and not just
            // siblings.
            Go("bird 2", Go("bird 1", Go("bird 0", birds)));
            Add<EmancipateChildren>(birds);
            var pod = Go("seed pod", s, -4, 3);
            var outer = Go("outer", pod);
            // Each seed's collider is disabled as soon as it is made. The seeds are 0.5 apart
            // under "outer".
            for (int i = 0; i < 3; i++) Circle(Go("seed " + i, outer, i * 0.5f, 0), 0.2f).enabled = false;
            Add<DestroySelf>(pod);
            Add<DirectFollow>(Go("dragon glow", s), d => { d.objectToFind = "Player"; d.offset = new Vector3(0, 0, 1); });
            Add<LookAt2D>(Go("watcher", s, 6, 0));
            Add<ArcTowards>(Go("comet", s, -8, 8), a => a.targetTransform = dragon.transform);
            Add<ArcTowards2D>(Go("spirit", s, 8, -8), a => a.targetTransform = dragon.transform);
            Add<DragnorbBob>(Go("bobbing dragnorb", s, -2, 3));
            var rocks = Go("rocks", s, 0, -9);
            for (int i = 0; i < 3; i++)
            {
                var rock = Go("rock " + i, rocks, i * 2, 0);
                // Every rock gets its own single-triangle mesh, and CombineChildren sits on their
                // shared parent.
                Add<MeshFilter>(rock, m => m.sharedMesh = new Mesh { name = "rock", vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } });
                Add<MeshRenderer>(rock, r => r.sharedMaterial = new Material("rock"));
            }
            Add<CombineChildren>(rocks);
            Add<SpawnPrefabs>(Go("spawner", s, -2, 6), p => p.prefabs = new[] { dragnorbPrefab });
            Add<DragnorbBehavior>(Go("dragnorb spot", s, 2, 6), d => d.dragnorbs = new[] { dragnorbPrefab });
            var banner = Go("banner", s);
            Add<Animation>(banner).AddClip("wave");
            Add<AnimationTriggers>(banner, a => a.objectToActivate = Go("banner flag", banner, active: false));
            Add<AnimatorEventTriggers>(Go("curtain", s), a => a.elh = elhGo);
            Add<AlwaysFaceCamera>(Go("title dragon", mainMenu));
            Add<ScaleToAspectRatio>(Go("backdrop", mainMenu));
            // The optimizer and the dragnorb parent are built at the scene root, not under
            // Scenery.
            var optimizer = Go("DragnorbOptimizer");
            Add<DragnorbOptimizer>(optimizer, o => o.cullDistance = 12f);
            Go("Dragnorbs Parent");
        }

        static void Intro()
        {
            var introGo = Go("IntroBehavior");
            // The intro state lasts 1.5 seconds, and its event at 1.5 calls TurnOffIntro at the
            // clip's end.
            Add<Animator>(introGo, a => a.defaultState = "intro").AddState("intro", 1.5f, false, (1.5f, "TurnOffIntro"));
            // The main menu is the object the intro is given to turn on, and the "intro" child is
            // its intro object.
            Add<IntroBehavior>(introGo, i => { i.objectsToTurnOn = new[] { mainMenu }; i.intro = Go("intro", introGo); });
        }
    }
}
