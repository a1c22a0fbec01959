// The game's one scene, built in code as Unity would load it (scene.md): names, tags and links the
// scripts look up. Scene order matters as in Unity: the camera and the managers come first,
// IntroBehavior last. Values not set here are the scripts' own defaults.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// GameObjects kept in static fields so that later build steps can reach objects made by
        /// earlier ones; each is set during Build.
        /// </summary>
        static GameObject camera, dragon, head, child, seat, canvas, mainMenu, hud, pauseButton, pauseScreen, elhGo, continueScreen,
            resultsGo, fadeToBlack, gameOverFade, menuGo, zoneMarkers, transitionBlock, newGamePlusGo, timerGo;
        /// <summary>
        /// Components kept for wiring across steps: the step that creates one stores it here, and
        /// later steps assign it into other scripts' fields, which is why Build's order matters.
        /// </summary>
        static StageManager stageManager;
        static GameManager gameManager;
        static CollectableManager collectableManager;
        static WaveManager waveManager;
        static Tutorial tutorial;
        static TimeOfDayManager timeOfDayManager;
        static ScoreManager scoreManager;
        static ZoneTransition zoneTransition;
        static AreaManager areaManager;
        static EnemySpawner enemySpawner;
        static TimerBehavior timerBehavior;
        static DragonMovement dragonMovement;
        static DragonHit dragonHit;
        static PickUpCollectables pickUp;
        static ChildTimer childTimer;
        static EndLevelHUD elh;
        static PauseScreenBehavior pauseScreenBehavior;
        static MenuManager menuManager;
        static MultiplierBehavior multiplier;
        static SpiritRush.Purchaser purchaser;
        static Achievements achievements;
        static SpriteRenderer headSprite, eyelid, childSprite;
        static TrailRenderer dragonTrail;
        static Text timerText, timeLabel;

        /// <summary>
        /// The steps run in a fixed order because each reads fields the earlier ones set. Prefabs
        /// fills the prefab fields that Managers assigns. Managers creates the camera, the
        /// multiplier and the "music" object that Dragon uses. Dragon makes the Exit Pointer, head
        /// collider and trails that Interface and Menu look up.
        /// </summary>
        public static void Build()
        {
            // Layer names are registered before any prefab is built; the attack collider prefab is
            // put on layer 16, the number given to "Attack" here.
            EngineHost.Layers["Collision"] = 8;
            EngineHost.Layers["Attack"] = 16;
            Prefabs();
            Managers();
            Dragon();
            Interface();
            Stages();
            Waves();
            Scenery();
            Intro();
        }

        static void Managers()
        {
            // The camera comes first in scene order and carries the MainCamera tag; Dragon() later
            // fetches its Follow and MotionBlur components.
            camera = Go("Main Camera", tag: "MainCamera");
            camera.transform.position = new Vector3(0, 0, -10);
            Add<Camera>(camera);
            // Follow starts disabled, as do the chokepoint follower and motion blur below, until a
            // script enables them.
            Add<Follow>(camera, f => f.enabled = false);
            Add<CameraShake>(camera);
            Add<MountainChokePointCamFollow>(camera, m => m.enabled = false);
            Add<DrawCameraBounds>(camera);
            // The size thresholds rise by 0.5 per zone, from 1.5 up to 4; the dragon's head and
            // the score manager are linked to this component in Dragon().
            zoneTransition = Add<ZoneTransition>(camera, z =>
            {
                z.sizeNeededForVista = 1.5f; z.sizeNeededForChase = 2f; z.sizeNeededForCity = 2.5f;
                z.sizeNeededForSpace = 3f; z.sizeNeededForSolarSystem = 3.5f; z.sizeNeededForTheAfter = 4f;
            });
            Add<MotionBlur>(camera, m => m.enabled = false);
            // A second camera, tagged KidCam, disabled from the start.
            Add<Camera>(Go("KidCam", tag: "KidCam"), c => c.enabled = false);

            stageManager = Add<StageManager>(Go("StageManager"), s => s.getCoinSfx = Clip("getCoin"));
            timeOfDayManager = Add<TimeOfDayManager>(Go("TimeOfDayManager"), t => t.fullDayCycleTime = 120f);

            var gm = Go("Game Manager", tag: "GameManager");
            gameManager = Add<GameManager>(gm, g => g.startGameSfxButtonPress = Clip("startGame"));
            // Shares the GameManager's object. Collectables spawn with x in -10..10 and y in
            // -7..5, and z stays 0 because both ends of its range are 0.
            collectableManager = Add<CollectableManager>(gm, c =>
            {
                c.collectablePrefab = dragnorbPrefab;
                c.addTimePrefab = addTimePrefab;
                c.timerPointer = timePointerPrefab;
                c.xSpawnRange = new Vector2(-10, 10);
                c.ySpawnRange = new Vector2(-7, 5);
                c.zSpawnRange = new Vector2(0, 0);
                c.zoneTransition = zoneTransition;
            });

            // EnemySpawner and AreaManager share one object; the area manager starts disabled,
            // with a 2 second area transition.
            var enemies = Go("manager_area_enemy");
            enemySpawner = Add<EnemySpawner>(enemies, e => { e.spawnWarning = spawnWarningPrefab; e.hoopSpawnWarning = hoopWarningPrefab; });
            areaManager = Add<AreaManager>(enemies, a => { a.enabled = false; a.areaTransitionTime = 2f; a.timeOfDayManager = timeOfDayManager; });

            timerGo = Go("Timer");
            timerText = Add<Text>(timerGo);
            // The timer starts paused; the same Text is later handed to GameManager and
            // ResultsScreen as their timer text.
            timerBehavior = Add<TimerBehavior>(timerGo, t => { t.isPaused = true; t.gameManager = gameManager; t.finalCountdown = Clip("countdown"); });

            scoreManager = Add<ScoreManager>(Go("ScoreManager"), s => { s.bonusTimeStart = Clip("bonusTime"); s.spawnEndLevelBoostRing = true; });
            waveManager = Add<WaveManager>(Go("WaveManager"));
            // The fade-to-white parent starts inactive, so its child's animator does not run until
            // something activates it; TransitionManager is given the parent.
            var fadeToWhite = Go("Fade To White", active: false);
            Anim(Go("fade", fadeToWhite), "fadeIn", ("fadeIn", 1f), ("fadeOut", 1f));
            Add<TransitionManager>(Go("TransitionManager"), t => t.fadeToWhite = fadeToWhite);
            multiplier = Add<MultiplierBehavior>(Go("MultiplierBehavior"));
            Add<NewGamePlusManager>(Go("NewGamePlusManager"));
            Add<DragnorbPooler>(Go("DragnorbPooler"), p => p.dragnorbPrefab = dragnorbPrefab);
            Add<RandomHoopSpawns>(Go("RandomHoopSpawns"));
            // The AudioSource is added after the SFX component has been added and set up on the
            // same object; the pitch shifter below gets the same order.
            Add<SFX>(Go("SFX")).gameObject.AddComponent<AudioSource>();
            Add<SFXPitchShift>(Go("SFXPitchShift")).gameObject.AddComponent<AudioSource>();
            // This object must exist and be active before Dragon() runs, because DragonSpeedBurst
            // finds it by the name "music".
            Add<AudioSource>(Go("music"), a => { a.clip = Clip("forestTheme"); a.isPlaying = true; });
            Add<AudioManager>(Go("AudioManager"), a =>
            {
                a.forest = Clip("forestTheme"); a.vista = Clip("vistaTheme"); a.chase = Clip("chaseTheme"); a.city = Clip("cityTheme");
                a.space = Clip("spaceTheme"); a.solarSystem = Clip("solarTheme"); a.theAfter = Clip("afterTheme");
            });
            Add<GameStats>(Go("GameStats"));
            Add<TrackLogins>(Go("TrackLogins"));
            Add<TargetFPS>(Go("TargetFPS"));
            purchaser = Add<SpiritRush.Purchaser>(Go("Purchaser"));
            achievements = Add<Achievements>(Go("Achievements"));
            Add<ChartboostInit>(Go("ChartboostInit"));
            Add<GoToWebsite>(Go("GoToWebsite"), g => { g.AppleURL = "https://example.com/ios"; g.AndroidURL = "https://example.com/android"; });

            tutorial = Add<Tutorial>(Go("Tutorial"));
            // Each tutorial step gets a child with a 2 second "sceneTitle" state and no default
            // state; the three children are then read back by name into the Tutorial's fields.
            foreach (var step in new[] { "steering", "looping", "growing" })
                Anim(Go(step, tutorial.gameObject), null, ("sceneTitle", 2f));
            tutorial.steering = tutorial.transform.Find("steering").gameObject;
            tutorial.looping = tutorial.transform.Find("looping").gameObject;
            tutorial.growing = tutorial.transform.Find("growing").gameObject;
        }

        static void Dragon()
        {
            var anchor = Go("Title Anchor");
            // The dragon sits under the title anchor, tagged Player, with no control and not
            // moving or turning until a script changes those flags.
            dragon = Go("Dragon", anchor, tag: "Player");
            dragonMovement = Add<DragonMovement>(dragon, m => { m.isMoving = false; m.isTurning = false; m.hasControl = false; m.acceleration = 2f; });
            var grow = Add<DragonGrow>(dragon);
            // Reads the camera's Follow component, so Managers() must have run first.
            Add<DragonOutOfBounds>(dragon, o => o.cameraFollow = camera.GetComponent<Follow>());
            Add<DragonExitAnimation>(dragon);
            Anim(dragon, null, ("exitStage", 2f));
            dragonTrail = Add<TrailRenderer>(dragon, t => t.sharedMaterial = new Material("dragonTrail"));
            var hue = Add<SpeedBurstHueShift>(dragon);

            // The head carries the hit, speed-burst, attack and pick-up scripts along with its
            // collider and rigidbody, while movement and growth sit on the dragon itself.
            head = Go("Head", dragon, tag: "DragonHead");
            headSprite = Sprite(Go("dragon head default", head, tag: "DragonHeadSprite"), "dragonHead");
            // The alternate head starts inactive beside the default one; Menu() hands both to the
            // character select pop-up, found by these names.
            Sprite(Go("dragon head nights", head, active: false), "nightsHead");
            eyelid = Sprite(Go("eyelid", head), "eyelid");
            var whiteTrail = Add<TrailRenderer>(Go("White Trail", head));
            // The hue shifter added to the dragon above is pointed at the head and eyelid
            // renderers just made.
            hue.headRenderer = headSprite;
            hue.eyelidRenderer = eyelid;
            // Both start inactive and are referenced only by DragonSpeedBurst below.
            var zoomLines = Go("Zoom Lines", dragon, active: false);
            var ghostTrails = Go("Ghost Trails", dragon, active: false);
            var afterTrail = Go("After Trail", dragon);
            var after = Add<TrailRenderer>(afterTrail);
            // The after trail is drawn on the "Trails" sorting layer at order 2.
            Add<TrailRendererSorter>(afterTrail, s => { s.sortingLayer = "Trails"; s.sortOrder = 2; });

            dragonHit = Add<DragonHit>(head, h =>
            {
                h.dragonMovement = dragonMovement; h.main = dragonTrail; h.after = after;
                h.dragonTransform = dragon.transform; h.multiplierBehavior = multiplier;
            });
            Add<DragonSpeedBurst>(head, s =>
            {
                // Looks the music object up by name instead of through a field, which is why
                // Managers() must make it first.
                s.musicAudioSource = GameObject.Find("music").GetComponent<AudioSource>();
                s.boostHoopBoostSfx = Clip("boostHoop");
                s.motionBlur = camera.GetComponent<MotionBlur>();
                s.zoomLines = zoomLines;
                s.ghostTrails = ghostTrails;
            });
            Add<DragonAttackTrail>(head, a =>
            {
                a.attackNodePrefab = attackNodePrefab; a.attackExplosionPrefab = attackExplosionPrefab;
                a.attackColliderPrefab = attackColliderPrefab; a.attackSfx = Clip("attack");
                a.whiteTrail = whiteTrail; a.multiplierBehavior = multiplier;
            });
            pickUp = Add<PickUpCollectables>(head, p => p.pickupSfx = Clip("dragnorbGet"));
            // Half extents of 0.8 give a 1.6 by 1.6 trigger square; Interface hands this
            // PolygonCollider2D to GameManager as the head collider.
            Box(head, 0.8f, 0.8f);
            Body(head);
            // The seat sits at local (-0.6, 0.5) on the dragon, the same spot where the child is
            // placed below.
            seat = Go("Seat", dragon, -0.6f, 0.5f);
            // The exit pointer shares the child pointer's tag and comes first: DragonHit takes the child's
            // (the one active at its Start) and hides the exit pointer when the coin is taken.
            Sprite(Go("Exit Pointer", dragon, tag: "TargetPointer", active: false), "exitArrow");
            // Created after the exit pointer and left active, while the exit pointer starts
            // inactive.
            Add<TargetPointer>(Go("TargetPointer", dragon, tag: "TargetPointer"));
            // Three trails named "Trail 0" to "Trail 2", with only the first active; Menu() finds
            // them by these names for the trail picker.
            for (int i = 0; i < 3; i++) Add<TrailRenderer>(Go("Trail " + i, dragon, active: i == 0));
            Go("Vista Glow", dragon, active: false);
            Go("Wave Glow", dragon, active: false);

            // The arguments are name, parent, x, y and tag: the child starts at the seat's
            // position and carries the "Child" tag.
            child = Go("Child", dragon, -0.6f, 0.5f, "Child");
            var childBehavior = Add<ChildBehavior>(child, c => c.childSeating = seat.transform);
            dragonHit.childBehavior = childBehavior;
            // childIdle is both the default state and the state RepeatAnimationAtRandomInterval
            // replays.
            Anim(child, "childIdle", ("childIdle", 1f), ("childFallAnimation2", 1f), ("childCaught", 1f));
            Add<RepeatAnimationAtRandomInterval>(child, r => r.animToPlay = "childIdle");
            // A kinematic body without gravity plus a trigger circle of radius 0.5.
            Body(child);
            Circle(child, 0.5f);
            childSprite = Sprite(child, "child");
            Add<ChildVisibility>(child);
            childBehavior.dangerGlow = Go("Danger Glow", child);
            // The timer object sits one unit above the child; its TextMesh is added before
            // ChildTimer.
            var childTimerGo = Go("Child Timer", child, 0, 1);
            Add<TextMesh>(childTimerGo);
            childTimer = Add<ChildTimer>(childTimerGo);
            childBehavior.childTimer = childTimerGo;
            // These links go back into components made in Managers(), now that the child, dragon
            // and head exist.
            timerBehavior.child = child;
            collectableManager.dragon = dragon;
            zoneTransition.dragonHead = head.transform;
            zoneTransition.scoreManager = scoreManager;
        }

        static void Interface()
        {
            // Everything made with Ui carries a RectTransform, which the casts in Menu() rely on.
            canvas = Ui("Canvas");
            hud = Ui("HUD", canvas);
            timeLabel = Label("Time Label", hud, "Time");
            var scoreLabel = Label("Score Label", hud, "Score");
            var scoreText = Label("Score Text", hud, "0");
            var dragnorbsText = Label("Dragnorbs Text", hud, "0");
            var dragnorbsIcon = Img("Dragnorbs Icon", hud).gameObject;
            var best = Label("Best Score Text", hud, "").gameObject;
            // The ready prompt starts hidden, with its text already set, and is handed to
            // ScoreManager.
            var ready = Label("Ready For Next Stage", hud, "Find the coin!", false).gameObject;
            scoreManager.readyForNextStageUI = ready;
            // Found by name under the dragon, so the object made in Dragon() must keep the name
            // "Exit Pointer".
            scoreManager.pointer = dragon.transform.Find("Exit Pointer").gameObject;
            scoreManager.scoreText = scoreText;
            scoreManager.dragnorbsCollectedText = dragnorbsText;
            var bgText = Ui("BG Text", hud);
            var debugButtons = Ui("Debug Buttons", canvas);

            // The pause screen is inactive at start, and PauseGame is pointed at its own object.
            pauseScreen = Ui("Pause Screen", canvas, false);
            var pauseGame = Add<PauseGame>(pauseScreen, p => p.pauseScreen = pauseScreen);
            pauseScreenBehavior = Add<PauseScreenBehavior>(pauseScreen, p =>
            {
                // The labels are created inside the setter, so they become children of the pause
                // screen while the component is being configured.
                p.scoreText = Label("Pause Score", pauseScreen);
                p.childTimeText = Label("Pause Child Time", pauseScreen);
                p.childTimer = childTimer;
            });
            pauseGame.pauseScreenBehavior = pauseScreenBehavior;
            Add<AnimatorEvents>(pauseScreen, a => a.pauseGame = pauseGame);
            // Unscaled time lets this animation run while Time.timeScale is zero. The 0.5 second
            // state fires SetIsAnimatingTrue at 0 and SetIsAnimatingFalse at 0.3.
            var pauseAnim = Add<Animator>(pauseScreen, a => { a.defaultState = "pauseIn"; a.updateMode = AnimatorUpdateMode.UnscaledTime; });
            pauseAnim.AddState("pauseIn", 0.5f, false, (0f, "SetIsAnimatingTrue"), (0.3f, "SetIsAnimatingFalse"));
            // Btn always makes an active object, so the pause button is turned off right after;
            // the Play button's listeners turn it back on.
            pauseButton = Btn("Pause", canvas, pauseGame.TogglePause);
            pauseButton.SetActive(false);
            Btn("Resume", pauseScreen, pauseGame.TogglePause);

            gameOverFade = Ui("Game Over Fade", canvas, false);
            fadeToBlack = Ui("Fade To Black", canvas, false);
            Anim(fadeToBlack, "fadeToBlack", ("fadeToBlack", 1f), ("fadeFromBlack", 1f));
            // The black fade turns itself off 1.5 seconds after being shown, longer than either of
            // its 1 second clips.
            Add<TimedDeactivate>(fadeToBlack, t => t.timeUntilDeactivation = 1.5f);

            elhGo = Ui("EndLevelHUD", canvas, false);
            continueScreen = Ui("Continue Screen", canvas, false);
            var redirect = Ui("Dragnorb Redirect", canvas, false);
            Add<CanvasGroup>(elhGo);
            Anim(elhGo, "show", ("show", 1f));
            Add<Animation>(elhGo).AddClip("endText");
            elh = Add<EndLevelHUD>(elhGo, e =>
            {
                e.gameOverPhrases = new[] { "So close!", "The child believes in you.", "Fly again, little one." };
                e.gameOverPhraseText = Label("Phrase", elhGo);
                // The five result labels are made and stored in this order.
                e.results = new[] { "Result Dragnorbs", "Result Score", "Result Kills", "Result Hits", "Result Time" }.Select(n => Label(n, elhGo)).ToArray();
                e.newHighScoreText = Label("New High Score", elhGo, "New high score!");
                e.highScoreText = Label("High Score", elhGo);
                e.currentDragnorbs = Label("Current Dragnorbs", elhGo);
                e.continueScreen = continueScreen;
                e.dragnorbRedirectScreen = redirect;
                e.childTimer = childTimer;
                e.pauseScreenBehavior = pauseScreenBehavior;
            });
            // Wrapped in a lambda so that the true argument can be passed.
            Btn("Restart", elhGo, () => gameManager.RestartGame(true));
            Btn("Restart With Menu", elhGo, gameManager.RestartGameWithMenuOpen);
            Btn("Leaderboard Button", elhGo, achievements.ShowLeaderboard);
            Btn("Achievements Button", elhGo, achievements.ShowAchievements);
            Add<ContinueHUD>(continueScreen, c => { c.scoreText = Label("Continue Score", continueScreen); c.highScoreText = Label("Continue High Score", continueScreen); });
            Btn("Watch Ad", continueScreen, () => elh.ShowUnityVideoAd(0));
            // Listeners run in the order added: the continue is marked as used first, then the
            // end-level HUD is shown.
            Btn("No Thanks", continueScreen, () => elh.SetHasUsedContinue(true), () => elhGo.SetActive(true));
            // The same call as Watch Ad, with 1 instead of 0.
            var adOffer = Btn("watchAdToRestoreChildTimer", pauseScreen, () => elh.ShowUnityVideoAd(1));
            Ui("Block", pauseScreen);
            Ui("plus", pauseScreen);

            resultsGo = Ui("ResultsScreen", canvas, false);
            // The 4.5 second results state fires PauseAnimation at 0.5 and DeactivateThisObject at
            // 4.
            Add<Animator>(resultsGo, a => a.defaultState = "results")
                .AddState("results", 4.5f, false, (0.5f, "PauseAnimation"), (4f, "DeactivateThisObject"));
            Add<ResultsScreen>(resultsGo, r =>
            {
                r.phraseText = Label("Results Phrase", resultsGo);
                r.timerText = timerText;
                r.timerText2 = timeLabel;
                r.stat1 = Label("Stat 1", resultsGo); r.stat1Num = Label("Stat 1 Number", resultsGo);
                r.stat2 = Label("Stat 2", resultsGo); r.stat2Num = Label("Stat 2 Number", resultsGo);
                r.stat3 = Label("Stat 3", resultsGo); r.stat3Num = Label("Stat 3 Number", resultsGo);
                r.stat1Name = "Dragnorbs"; r.stat2Name = "Top Speed"; r.stat3Name = "Enemies";
                r.pickUpCollectables = pickUp; r.dragonMovement = dragonMovement; r.dragonHit = dragonHit;
            });

            mainMenu = Ui("Main Menu", canvas, false);
            var title = Ui("Title", mainMenu);
            var copyright = Ui("Copyright", mainMenu);
            // Five listeners run in order on each press: start the game, start the waves, check
            // the tutorial, show the pause button, hide the debug buttons.
            Btn("Play", mainMenu, gameManager.StartGame, waveManager.ActivateWaveWrapper, tutorial.CheckForTutorial,
                () => pauseButton.SetActive(true), () => debugButtons.SetActive(false));
            // A lambda is needed because menuGo stays null until Menu() runs below. The lambda
            // reads the field at click time, whereas a method group would evaluate menuGo now and
            // fail.
            var customize = Btn("Customize", mainMenu, () => menuGo.SetActive(true));
            Add<PulseColor>(Img("Play Glow", mainMenu).gameObject);

            // Menu() must run before the wiring below, since it sets menuManager, which
            // GameManager and EndLevelHUD both receive.
            Menu();
            gameManager.mainMenuUI = mainMenu;
            gameManager.waveManager = waveManager;
            gameManager.menuManager = menuManager;
            gameManager.whiteFade = gameOverFade;
            gameManager.fadeToBlack = fadeToBlack;
            gameManager.elh = elhGo;
            gameManager.pauseButton = pauseButton;
            gameManager.debugButtons = debugButtons;
            gameManager.BGText = bgText;
            gameManager.dragnorbsCollectedText = dragnorbsText;
            gameManager.dragnorbsCollected = dragnorbsIcon;
            gameManager.highscoreText = best;
            gameManager.copyright = copyright;
            gameManager.title = title;
            gameManager.customizeMenuButton = customize;
            gameManager.timer = timerText;
            gameManager.timerText = timeLabel;
            gameManager.score = scoreLabel;
            gameManager.scoreText = scoreText;
            gameManager.headCollider = head.GetComponent<PolygonCollider2D>();
            elh.menuManager = menuManager;

            var bgp = Go("BGPaletteManager");
            // The five groups are indexed dawn, day, dusk, night, general in the assignment below.
            var groups = new[] { "Dawn Objects", "Day Objects", "Dusk Objects", "Night Objects", "General Objects" }.Select(n => Go(n, bgp)).ToArray();
            // Made with no listener; its click handler is added inside the palette manager's
            // setter, once that component exists.
            var dayCycle = Btn("Day Cycle", canvas);
            Add<BGPaletteManager>(bgp, b =>
            {
                b.dawnObjects = groups[0]; b.dayObjects = groups[1]; b.duskObjects = groups[2]; b.nightObjects = groups[3]; b.generalObjects = groups[4];
                b.buttonText = Label("Day Cycle Label", dayCycle);
                dayCycle.GetComponent<Button>().onClick.AddListener(b.ToggleThroughDayCycles);
            });
            Add<DisplayVersion>(Ui("DisplayVersion", canvas)).gameObject.AddComponent<Text>();
        }

        static void Menu()
        {
            // The customize menu starts inactive; the Customize button activates it.
            menuGo = Ui("MenuManager", canvas, false);
            var pop = Add<CharacterSelectPopUp>(menuGo);
            Anim(menuGo, null, ("titleSlideIn", 0.5f), ("titleSlideOut", 0.5f));
            pop.dragonSelected = Img("Dragon Tab", menuGo);
            pop.ridersSelected = Img("Riders Tab", menuGo);
            pop.trailsSelected = Img("Trails Tab", menuGo);
            pop.tapAnywhere = Img("Tap Anywhere", menuGo);
            var grid = Ui("Grid", menuGo);
            pop.gridScrollRect = Add<ScrollRect>(grid);
            pop.dragonGrid = Ui("Dragon Grid", grid);
            pop.ridersGrid = Ui("Riders Grid", grid);
            pop.trailsGrid = Ui("Trails Grid", grid);
            // These casts hold because Ui creates each grid with a RectTransform.
            pop.dragonGridRectTransform = (RectTransform)pop.dragonGrid.transform;
            pop.ridersGridRectTransform = (RectTransform)pop.ridersGrid.transform;
            pop.trailsGridRectTransform = (RectTransform)pop.trailsGrid.transform;
            pop.menuHeaderText = Label("Menu Header", menuGo);
            pop.dragon = dragon;
            // Both heads are found by the names given in Dragon().
            pop.defaultHead = head.transform.Find("dragon head default").gameObject;
            pop.nightsHead = head.transform.Find("dragon head nights").gameObject;
            pop.defaultTexture = new Texture("dragonDefault");
            pop.nightsTexture = new Texture("dragonNights");

            var confirm = Ui("Confirm Purchase", menuGo, false);
            var colourPanel = Ui("Colour Panel", menuGo, false);
            // The three trail objects from Dragon(), found by name in index order.
            var trails = Enumerable.Range(0, 3).Select(i => dragon.transform.Find("Trail " + i).gameObject).ToArray();
            var trailPicker = Add<TrailPicker>(menuGo, t => { t.trails = trails; t.confirmPurchaseScreen = confirm; });
            var colorPicker = Add<ColorPicker>(menuGo, c =>
            {
                c.colorPickerPanel = colourPanel;
                c.dragonTrailRenderer = dragonTrail; c.dragonHeadRenderer = headSprite; c.eyeLidRenderer = eyelid;
                c.childRenderers = new Renderer[] { childSprite };
            });
            Add<HeadPicker>(menuGo, h => h.confirmPurchaseScreen = confirm);
            menuManager = Add<MenuManager>(menuGo, m =>
            {
                // Three head images are created under the dragon grid; the loop below gives each
                // one a sprite named after its object.
                m.dragonSprites = new[] { "Head Default", "Head Nights", "Head Golden" }.Select(n => Img(n, pop.dragonGrid)).ToArray();
                m.trailPicker = trailPicker;
            });
            for (int i = 0; i < 3; i++) menuManager.dragonSprites[i].sprite = new Sprite(menuManager.dragonSprites[i].name);
            Add<DragonSetup>(menuGo, d => { d.colorPicker = colorPicker; d.trailPicker = trailPicker; });

            var pages = Ui("Menu Pages", menuGo);
            var content = Ui("Pages", pages);
            for (int i = 0; i < 3; i++) Ui("Page " + i, content);
            // The three pages lie under a content of scroll width 2000, and the top bar below
            // follows that same content transform.
            Add<ScrollRect>(pages, s => { s.content = (RectTransform)content.transform; s.scrollWidth = 2000; });
            Add<ScrollSnapRect>(pages);
            var topBar = Ui("Top Bar", menuGo);
            // Three title labels whose text is the tab name.
            foreach (var n in new[] { "DRAGONS", "RIDERS", "TRAILS" }) Label(n + " Title", topBar, n);
            Add<TopUIBarFollow>(topBar, t =>
            {
                t.targetRectTransform = (RectTransform)content.transform;
                t.selectedColor = Color.white;
                t.UnselectedColor = new Color(0.5f, 0.5f, 0.5f);
            });
            gameManager.customizeMenuPlayButtonIcon = Ui("Play Icon", menuGo, false);

            // The store's buttons: each asks the billing service (which answers unpaid).
            var store = Ui("Store", menuGo);
            Btn("Remove Ads", store, purchaser.BuyTurnOffAds);
            Btn("Buy 100k Dragnorbs", store, purchaser.Buy100kDragnorbs);
            Btn("Buy 300k Dragnorbs", store, purchaser.Buy300kDragnorbs);
            Btn("Buy 1 Million Dragnorbs", store, purchaser.Buy1MillionDragnorbs);
            Btn("Restore Purchases", store, purchaser.RestorePurchases);
        }
    }
}
