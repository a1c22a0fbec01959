// Menus and look through the scene, then the rules they rest on.
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// This is the scene host for the current test. It is set by Title, so Do and Menu need Title
    /// or OpenMenu to run first.
    /// </summary>
    Host host;
    void Do(params string[] lines) { foreach (var line in lines) host.Do(line); }
    /// <summary>
    /// Two seconds after the scene loads, the title screen is up and its buttons respond.
    /// </summary>
    void Title(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) { host = Run.Scene(platform); Do("seconds 2"); }
    /// <summary>
    /// The extra frame lets the customize menu finish opening before any of its methods are called.
    /// </summary>
    void OpenMenu() { Title(); Do("click Customize", "frames 1"); }
    /// <summary>
    /// Each entry names a MenuManager method, with an optional argument after a space.
    /// </summary>
    void Menu(params string[] calls) { foreach (var call in calls) Do("call MenuManager " + call); }
    static GameObject Go(string name) => EngineHost.Find(name);
    /// <summary>
    /// This checks activeSelf, so an object under a hidden parent still counts as on.
    /// </summary>
    static bool On(params string[] names) => names.All(n => Go(n).activeSelf);
    static void Near(Vector3 a, Vector3 b) => Assert.True(Vector3.Distance(a, b) < 0.01f);
    /// <summary>
    /// Writes T or F for each object in order, so "TFFT" means only the first and fourth are
    /// active.
    /// </summary>
    static string Active(GameObject[] all) => string.Concat(all.Select(g => g.activeSelf ? 'T' : 'F'));
    /// <summary>
    /// The hue is read from the shared material, so renderers that share a material report the same
    /// value.
    /// </summary>
    static float Hue(string name) => Run.Get<Renderer>(name).sharedMaterial.GetFloat("_HueShift");

    [Fact]
    public void TheCustomizeMenuOpensGridsAndPicksHeadsTrailsAndColours()
    {
        OpenMenu();
        var pop = Run.Get<CharacterSelectPopUp>("MenuManager");
        Menu("OpenRidersMenu");
        // Opening riders shows its grid alone, enables the riders selection mark, sets the header
        // and points the scroll rect at that grid.
        Assert.True(pop.isShowing && On("Riders Grid") && !On("Dragon Grid") && pop.ridersSelected.enabled && Run.Text("Menu Header") == "RIDERS");
        Assert.Equal("Riders Grid", pop.gridScrollRect.content.name);
        Assert.Equal("titleSlideIn", Run.Get<Animator>("MenuManager").currentState);
        // The camera moves to x 3 while a grid is open.
        Near(new Vector3(3, 0, -10), Camera.main.transform.position);
        // Calling the same open again closes it, so each open method acts as a toggle.
        Menu("OpenRidersMenu");
        Assert.False(pop.isShowing || On("Riders Grid"));
        Menu("OpenTrailsMenu", "TapAnywhere");
        // TapAnywhere closes whichever grid is open and also disables the tap-anywhere image.
        Assert.False(pop.isShowing || On("Trails Grid") || pop.tapAnywhere.enabled);

        Menu("ActivateNightsHead");
        // The nights head swaps the head object and also changes the dragon body's texture.
        Assert.True(On("dragon head nights") && !On("dragon head default"));
        Assert.Equal("dragonNights", Run.Get<Renderer>("Dragon").material.mainTexture.name);
        // Head 1 is locked, so choosing it brings up the purchase prompt and logs why.
        Menu("ActivateDefaultHead", "ChooseHead 1");
        Assert.True(On("Confirm Purchase") && Run.Logged("Dragon head has not been unlocked."));
        // Trail 2 is refused, so after trail 0 is chosen only trail 0 stays on. Colour 0.3 ends up
        // as the eyelid's hue shift.
        Menu("ChooseHead 0", "ChooseTrail 2", "ChooseTrail 0", "ToggleColorPanel", "SelectColor 0.3");
        Assert.Equal("Head Default", Run.Get<SpriteRenderer>("dragon head default").sprite.name);
        Assert.True(Run.Logged("Trail 2 is not available.") && On("Trail 0", "Colour Panel") && !On("Trail 1") && !On("Trail 2"));
        Assert.Equal(0.3f, Hue("eyelid"));

        // Scrolling to page 1 turns the trails title white, leaves the dragons title another
        // colour, and slides the top bar to x -950.
        Do("scroll Menu Pages 1", "frames 1");
        Assert.Equal(Color.white, Run.Get<Text>("TRAILS Title").color);
        Assert.NotEqual(Color.white, Run.Get<Text>("DRAGONS Title").color);
        Assert.Equal(-950f, Go("Top Bar").transform.position.x, 1);

        // A menu whose tap-anywhere image is left unassigned opens and closes the same way.
        var camera = Camera.main.transform.position;
        // With no tap-anywhere image, the dragon grid still opens and closes, and the camera
        // returns to where it was.
        pop.tapAnywhere = null;
        Menu("OpenDragonMenu");
        Assert.True(pop.isShowing && On("Dragon Grid") && Run.Text("Menu Header") == "DRAGONS");
        Menu("TapAnywhere");
        Assert.False(pop.isShowing || On("Dragon Grid"));
        Near(camera, Camera.main.transform.position);
    }

    [Fact]
    public void TheDayRunsFromTheClockAndColoursTheBackground()
    {
        Title();
        var sky = Run.Get<SpriteRenderer>("sky");
        var palette = Run.Get<BGPaletteChange>("sky");
        float t = TimeOfDayManager.timeOfDay;
        // The day starts at the clock hour over 24, plus 2/120, which is the two title seconds
        // over the 120 s cycle. At 18:00 this gives 0.75 + 0.0167 = 0.7667.
        Assert.Equal(DateTime.Now.Hour / 24f + 2f / 120, t, 0.001);
        // The sun pivot turns 360 degrees about x per day, so at t 0.25 it is turned 90 degrees.
        Near(Quaternion.Euler(360 * t, 0, 0) * Vector3.up, Go("sun pivot").transform.up);
        // The silhouette's _Val is one minus the alpha of its gradient at the same time of day.
        Assert.Equal(1 - Run.Get<HSVPaletteShift>("silhouette").silhouette.Evaluate(t).a, Run.Get<Renderer>("silhouette").sharedMaterial.GetFloat("_Val"), 3);
        var day = Run.Get<TimeOfDayManager>("TimeOfDayManager");
        // Keypad plus sets the cycle to 60 s and keypad minus sets it back to 120 s.
        Do("key KeypadPlus", "frames 1");
        Assert.Equal(60f, day.fullDayCycleTime);
        Do("key KeypadMinus", "frames 1");
        Assert.Equal(120f, day.fullDayCycleTime);

        // From the title, Day Cycle goes to Dusk, shows only the dusk objects, and colours the sky
        // from the palette at 0.75.
        Do("click Day Cycle");
        Assert.True(Run.Text("Day Cycle Label") == "Dusk" && On("Dusk Objects") && !On("Day Objects"));
        Assert.Equal(palette.colorPalette.Evaluate(0.75f), sky.color);
        // While the child is in danger the sky uses the danger palette, read here at 0, the Night
        // position.
        Do("call Child ChangePaletteToDanger", "click Day Cycle");
        Assert.Equal(palette.dangerColorPalette.Evaluate(0), sky.color);
        // Back on the safe palette, once the default day-cycle keys are set, the next step leaves
        // the sky pure red.
        Do("call Child ChangePaletteToSafe", "call sky SetDefaultDayCycleKeys", "click Day Cycle");
        Assert.Equal(Color.red, sky.color);

        // A palette sprite destroyed in play: the next update searches the scene again, the one after colours the rest.
        var renderers = day.spriteRenderers;
        int count = renderers.Count;
        // Destroy takes effect at the end of the frame, so the list still holds the renderer until
        // the manager searches the scene again.
        UnityEngine.Object.Destroy(renderers[count - 1].gameObject);
        Do("seconds 1.1");
        Assert.False(Run.Logged("Exception"));
        // After 1.1 s the list is one entry shorter and no exception has been logged.
        Assert.Equal(count - 1, day.spriteRenderers.Count);
    }

    [Fact]
    public void TheIntroAndTheFirstPlayTutorial()
    {
        IntroBehavior.skipIntro = false;
        host = Run.Scene();
        // Without the canSkipIntro key, SkipIntro does nothing and both the camera and the menu
        // stay off.
        Do("frames 1", "call IntroBehavior SkipIntro");
        Assert.False(On("Main Camera") || On("Main Menu"));
        PlayerPrefs.SetInt("canSkipIntro", 1);
        Do("call IntroBehavior SkipIntro");
        // With the key set, skipping turns them on and leaves the forest animator with no current
        // state.
        Assert.True(On("Main Menu", "Main Camera") && Run.Get<Animator>("forest").currentState == null);

        Do("click Play", "seconds 5.1");
        // On a first playthrough, the steering tip is playing 5.1 s after Play.
        Assert.Equal("sceneTitle", Run.Get<Animator>("steering").currentState);
        var (dragon, hoop) = (DragonMovement.instance.transform, Go("Training Hoop"));
        // Placing the dragon on the training hoop clears it. 9.5 s later the warning and the
        // training enemy are up, and the looping tip is playing.
        dragon.position = hoop.transform.position;
        Do("seconds 9.5");
        Assert.True(hoop == null && On("Training Warning", "Training Enemy"));
        Assert.Equal("sceneTitle", Run.Get<Animator>("looping").currentState);
        var enemy = Go("Training Enemy");
        // Flying into the enemy during a speed burst destroys it. firstPlaythrough is saved only 4
        // s later, together with the start of warm-up wave 0.
        Run.Get<DragonSpeedBurst>("Head").StartSpeedBurst();
        dragon.position = enemy.transform.position;
        Do("seconds 2");
        Assert.True(enemy == null && !PlayerPrefs.HasKey("firstPlaythrough"));
        Do("seconds 4");
        Assert.True(PlayerPrefs.HasKey("firstPlaythrough") && Run.Logged("Starting wave 0, Warm-up"));

        // The vista tip plays on the first visit to Vista and not on the second.
        foreach (var shown in new[] { "sceneTitle", null })
        {
            Do("call StageManager SetStage Vista", "seconds 4.1");
            Assert.Equal(shown, Run.Get<Animator>("vista tip").currentState);
            Do("call StageManager SetStage Forest");
        }
    }

    [Fact]
    public void AreasSwitchTheChaseCameraRunsAndTheDragonIsMovedOn()
    {
        Title();
        var cam = Camera.main.transform;
        var choke = Run.Get<MountainChokePointCamFollow>("Main Camera");
        // The Chase area enables the choke-point camera, which reaches (9, 2.4, -10) within 2 s.
        // 13.1 s later the boss battle switches to free flight and the choke-point camera is off.
        Do("call manager_area_enemy SetArea Chase");
        Assert.True(On("chase") && !On("forest") && choke.enabled);
        Do("seconds 2");
        Near(new Vector3(9, 2.4f, -10), cam.position);
        Do("seconds 13.1");
        Assert.True(Run.Get<MountainBossBattleManager>("MountainBossBattleManager").isFreeFlyMode && !choke.enabled);

        // With the head scaled to 1.6, the zone check shows the zone markers.
        Go("Head").transform.localScale = Vector3.one * 1.6f;
        Do("call Main Camera CheckForZoneTransition");
        Assert.True(On("Zone Markers"));
        var dragon = DragonMovement.instance;
        dragon.transform.position = new Vector3(5, 5, 0);
        // TransitionDragon lowers the transition block and hides the markers. A second later it
        // switches to the city with the dragon at the origin and not turning, and a second after
        // that the dragon turns again.
        Do("call manager_area_enemy TransitionDragon", "seconds 1");
        Assert.True(Go("Area Transition Block").transform.position.y < 9 && !On("Zone Markers"));
        Do("seconds 1");
        Assert.True(On("city") && !On("chase") && !dragon.isTurning);
        Near(Vector3.zero, dragon.transform.position);
        Do("seconds 1");
        Assert.True(dragon.isTurning);
    }

    [Fact]
    public void VersionFpsWebsiteStageTitleCoinAndStageTrail()
    {
        // The website button logs a different address for each platform, ending in android or ios.
        foreach (var (platform, url) in new[] { (RuntimePlatform.Android, "android"), (RuntimePlatform.IPhonePlayer, "ios") })
        {
            Title(platform);
            Do("call GoToWebsite OpenURL");
            Assert.True(Run.Logged("Opening URL: https://example.com/" + url));
        }
        Assert.Equal("version " + Application.version, Run.Text("DisplayVersion"));
        // The frame rate is capped at 60.
        Assert.Equal(60, Application.targetFrameRate);
        Do("call StageManager SetStage City");
        var title = Run.Get<Text>("titleText");
        // City is chapter 4, and the title uses rich-text size tags for the chapter line and the
        // name line.
        Assert.Equal("<size=140>Chapter 4</size>\n<size=240>The City</size>", title.text);
        Do("seconds 2.1");
        Assert.Equal("sceneTitle", title.GetComponent<Animator>().currentState);
        Assert.True(On("Afterburn Chain"));
        Do("call ScoreManager SpawnExit");
        // The exit coin takes its sprite from the current stage, City.
        Assert.Equal("CityCoin", Run.Get<SpriteRenderer>("coinSprite").sprite.name);
    }

    [Fact]
    public void TheLevelGridThePoolTheAfterburnAndTheScenery()
    {
        Title();
        var tiles = Go("Level Container").transform.Cast<Transform>().ToList();
        // The grid is three tiles wide and two rows deep, each tile labelled (x,y). The last tile
        // of each row has Row End on a second line of its label.
        Assert.Equal("(0,0) (1,0) (2,0)\nRow End (0,1) (1,1) (2,1)\nRow End", string.Join(" ", tiles.Select(t => t.GetComponentInChildren<TextMesh>().text)));
        Assert.All(tiles, t => Assert.NotNull(t.GetComponentInChildren<DragnorbClusterFiller>()));
        float time = Time.time;
        // The spinner turns 45 degrees per second, the pulser ping-pongs between 0 and 2 at three
        // times the speed, and the clouds scroll at -0.1 per second. At time 10 the spinner's z
        // angle is 450 % 360 = 90.
        Assert.Equal(45 * time % 360, Go("spinner").transform.eulerAngles.z, 1);
        Assert.Equal(Mathf.PingPong(time * 3, 2), Go("pulser").transform.localScale.x, 3);
        Assert.Equal(-0.1f * time, Run.Get<Renderer>("clouds").sharedMaterial.mainTextureOffset.x, 3);
        // The flower bed hue is one of three steps, 90 degrees apart.
        Assert.Contains(Hue("flower bed"), new[] { 0f, 90f, 180f });
        Assert.True(Go("bird 2").transform.parent.name == "Scenery" && !On("lantern 0"));
        Assert.Equal(-2 + Mathf.PingPong(time, 3), Go("bobbing dragnorb").transform.position.x, 3);
        Assert.Equal(9, Run.Get<MeshFilter>("Combined mesh").mesh.vertexCount);
        Do("call seed pod SelfDestruct", "frames 1");
        // Self-destructing the pod frees its seeds: they are unparented and their colliders are
        // enabled.
        Assert.True(Go("seed pod") == null && Go("seed 0").transform.parent == null && Run.Get<Collider2D>("seed 0").enabled);

        var pool = DragnorbPooler.current.dragnorbList;
        Do("call StageManager SetStage City");
        // Four afterburn explosions in the city leave at least 24 dragnorbs in the pool.
        for (int i = 0; i < 4; i++) Do("call afterburn burst ExplodeInDragnorbs");
        Assert.True(pool.Count >= 24);
        Do("seconds 8.1");
        Assert.True(Go("afterburn 2") == null && Go("firefly") == null && !On("hint"));
        // After 8.1 s the afterburn, firefly and hint are gone, and six pool dragnorbs are still
        // exploding.
        Assert.Equal(6, pool.Count(d => d.activeSelf && d.GetComponent<CollectableBehavior>().isExploding));
        Assert.False(Run.Logged("Gone!"));
        // Moving the dragon 100 units away makes Gone! appear in the log within one frame.
        DragonMovement.instance.transform.position = new Vector3(100, 0, 0);
        Do("frames 1");
        Assert.True(Run.Logged("Gone!"));
    }

    [Fact]
    public void TheDayCycleAndTheAreasFollowTheirOrders()
    {
        Title();
        // Day Cycle steps through Dusk, Night, Dawn and Day, setting the clock to 0.75, 0, 0.25
        // and 0.5. Each step shows only that time's objects.
        foreach (var (time, clock) in new[] { ("Dusk", 0.75f), ("Night", 0f), ("Dawn", 0.25f), ("Day", 0.5f) })
        {
            Do("click Day Cycle");
            Assert.True(Run.Text("Day Cycle Label") == time && TimeOfDayManager.timeOfDay == clock);
            Assert.Equal(new[] { time }, Enum.GetNames(typeof(TimeOfDay)).Where(n => On(n + " Objects")));
        }
        var areas = Run.Get<AreaManager>("manager_area_enemy");
        var roots = new[] { "forest", "vista", "chase", "city", "space", "solarSystem", "theAfter" };
        // Vista skips Chase and goes to City, Chase goes to City, the rest go one step on, and
        // theAfter stays where it is.
        foreach (var (from, to) in new[] { (0, 1), (1, 3), (2, 3), (3, 4), (4, 5), (5, 6), (6, 6) })
        {
            areas.SetArea((Area)from);
            areas.ShiftToNextArea();
            Assert.Equal((Area)to, areas.currentArea);
            // Only the new area's root is active.
            Assert.Equal(new[] { roots[to] }, roots.Where(r => On(r)));
        }
    }

    [Fact]
    public void TrailsAndHeadsAreUnlockedByTheirSavedKeysTheFirstOnesFree()
    {
        OpenMenu();
        // Head 0 and trail 0 are free from the start, while trail 1 stays locked until its key is
        // saved.
        Assert.True(PlayerPrefs.HasKey("dragonHead0") && MenuManager.IsTrailAvailable(0) && !MenuManager.IsTrailAvailable(1));
        // Saving trail1 and dragonHead2 unlocks both. They are then chosen with no purchase
        // prompt, and the head sprite becomes Golden.
        PlayerPrefs.SetInt("trail1", 1);
        PlayerPrefs.SetInt("dragonHead2", 1);
        Assert.True(MenuManager.IsTrailAvailable(1));
        Menu("ChooseTrail 1", "ChooseHead 2");
        Assert.True(On("Trail 1") && !On("Trail 0") && !On("Confirm Purchase"));
        Assert.Equal("Head Golden", Run.Get<SpriteRenderer>("dragon head default").sprite.name);
    }

    [Fact]
    public void TheColourGoesToTheDragonOrTheChildByModeAndDragonSetupReappliesIt()
    {
        OpenMenu();
        var parts = new[] { "Dragon", "dragon head default", "eyelid", "Child" };
        float child = Hue("Child");
        Menu("SelectColor 0.25");
        // Mode 0 colours the dragon, head and eyelid together and leaves the child's hue
        // unchanged.
        Assert.Equal(new[] { 0.25f, 0.25f, 0.25f, child }, parts.Select(Hue));
        Menu("SetColorPickerMode 1", "SelectColor 0.5");
        // Mode 1 colours only the child.
        Assert.Equal(new[] { 0.25f, 0.25f, 0.25f, 0.5f }, parts.Select(Hue));
        // All hues are wiped, then switching MenuManager off and on reapplies both saved colours.
        foreach (var part in parts) Run.Get<Renderer>(part).sharedMaterial.SetFloat("_HueShift", 0);
        Menu("SetColorPickerMode 0");
        Go("MenuManager").SetActive(false);
        Go("MenuManager").SetActive(true);
        Assert.Equal(new[] { 0.25f, 0.25f, 0.25f, 0.5f }, parts.Select(Hue));
    }

    [Fact]
    public void LevelManagerNeverPlacesAClusterBesideItsTwin()
    {
        Run.Objects(() =>
        {
            new GameObject("Level Container");
            var tile = new GameObject("tile");
            new GameObject("label").AddComponent<TextMesh>().transform.SetParent(tile.transform, false);
            var level = new GameObject("level").AddComponent<LevelManager>();
            level.tilePrefab = EngineHost.MakePrefab(tile);
            level.patternPrefabs = new[] { "a", "b", "c" }.Select(n => EngineHost.MakePrefab(new GameObject(n))).ToArray();
            // With a width of 8 the container ends up with 5 rows. Child 1 of each tile, after the
            // label, is its placed pattern.
            level.levelWidth = 8;
        });
        EngineHost.Run(1);
        var rows = Go("Level Container").transform.Cast<Transform>().Select(t => t.GetChild(1).name).Chunk(8).ToList();
        Assert.Equal(5, rows.Count);
        // Within each row, no two neighbouring tiles share a pattern.
        Assert.All(rows, row => Assert.All(row.Zip(row.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second)));
    }

    [Fact]
    public void TheOptimizerKeepsDragnorbsWithinItsDistanceOnEachAxis()
    {
        GameObject cam = null;
        GameObject[] orbs = null;
        Run.Objects(() =>
        {
            cam = new GameObject("cam") { tag = "MainCamera" };
            // With cullDistance 12 on each axis: 11.9 on x is kept, 12.1 on x and -12.1 on y are
            // culled, and (11,11) is kept even though it lies 15.56 away in a straight line.
            orbs = new[] { new Vector3(11.9f, 0), new Vector3(12.1f, 0), new Vector3(0, -12.1f), new Vector3(11, 11) }
                .Select(p => { var orb = new GameObject("orb") { tag = "Collectable" }; orb.transform.position = p; return orb; }).ToArray();
            new GameObject("optimizer").AddComponent<DragnorbOptimizer>().cullDistance = 12;
        });
        // The camera is handed to StageManager before the first step runs.
        StageManager.mainCamera = cam.AddComponent<Camera>();
        EngineHost.Run(1);
        Assert.Equal("TFFT", Active(orbs));
        // With the camera at x 1, the orb at 12.1 is 11.1 away on x and becomes active again after
        // seven more steps.
        cam.transform.position = new Vector3(1, 0, -10);
        EngineHost.Run(7);
        Assert.Equal("TTFT", Active(orbs));
    }
}
