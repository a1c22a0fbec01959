// Game over, restart and pause through the scene, then the rules they rest on.
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : IDisposable
{
    // Statics the game keeps across scene loads, as Unity does; each test starts the app anew.
    public GameOverTests() => Fresh();
    /// <summary>
    /// Resetting on both construction and disposal stops one test's statics from leaking into the
    /// next, whatever order the tests run in.
    /// </summary>
    public void Dispose() => Fresh();
    static void Fresh()
    {
        // Each of these statics survives a scene reload. Without the reset, a restart left over
        // from one test would start the next test already in play or in the menu.
        GameManager.startGameplayFromRestart = GameManager.startGameWithMenuOpen = false;
        EndLevelHUD.numberOfGameOvers = 0;
        IntroBehavior.skipIntro = false;
        Achievements.openingApp = true;
    }

    /// <summary>
    /// This uses activeInHierarchy, so an object counts as hidden whenever a parent is inactive.
    /// The MenuTests helpers use activeSelf instead.
    /// </summary>
    static bool Shown(string name) => EngineHost.Find(name).activeInHierarchy;
    /// <summary>
    /// Counts the log lines that contain the text, so repeated events such as score submissions can
    /// be checked for an exact count and not just for presence.
    /// </summary>
    static int Count(string line) => EngineHost.Log.Count(l => l.Contains(line));

    /// <summary>Three dragnorbs, then the level timer runs out; 3 s on, the continue screen is up.</summary>
    static Host TimerRunsOut(Host host)
    {
        host.Do("seconds 3");
        // The timer is set to 0.5 s, so the 3.2 s wait covers the rest of the level time and the 3
        // s until the continue screen comes up.
        host.Do("call Timer SetTimeTo 0.5");
        host.Do("seconds 3.2");
        return host;
    }

    /// <summary>After the results: Restart (or Restart With Menu), its delays, the scene loaded again.</summary>
    static void Restart(Host host, string button = "Restart")
    {
        host.Do("click " + button);
        // The 9.1 s covers the restart delays and the reload. In the restart test the old
        // GameManager is still in place at 8 s and a new one appears 1.1 s later.
        host.Do("seconds 9.1");
    }

    [Fact]
    public void GameOverShowsTheContinueScreenThenTheResults()
    {
        var host = TimerRunsOut(PlayTests.Play());
        Assert.True(GameManager.gameManager.isGameOver);
        // The three collected dragnorbs are saved as the current total as soon as the game ends,
        // before any reward is added.
        Assert.Equal(3, PlayerPrefs.GetInt("currentDragnorbs"));
        Assert.True(Run.Logged("Score submission successful."));
        Assert.True(Shown("Game Over Fade"));
        Assert.False(Shown("Dragon"));
        Assert.False(Shown("EndLevelHUD"));
        // 300 is three dragnorbs at 100 each, with no combo.
        Assert.Equal("Score: 300", Run.Text("Continue Score"));
        Assert.Equal("High Score: 300", Run.Text("Continue High Score"));
        Assert.Equal(300, ScoreManager.GetHighScore());

        // On the default Linux platform the video fails, so Watch Ad only logs the failure and the
        // continue screen stays up. The Android tests are where the ad goes through.
        host.Do("click Watch Ad");
        Assert.True(Run.Logged("Video failed to show."));
        Assert.True(Shown("Continue Screen"));

        host.Do("click No Thanks");
        Assert.False(Shown("Continue Screen"));
        // The results read 3 dragnorbs, 300 points, two zero entries, and the 3 s run written as
        // 00' 03''.
        Assert.Equal(new[] { "3", "300", "0", "0", "00' 03''" }, EndLevelHUD.elh.results.Select(t => t.text));
        Assert.Equal("Best Score\t300", Run.Text("High Score"));
        Assert.Contains(Run.Text("Phrase"), EndLevelHUD.elh.gameOverPhrases);
        Assert.Equal(3, PlayerPrefs.GetInt("totalDragnorbsCollected"));
        Assert.Equal(3.48f, PlayerPrefs.GetFloat("totalTimePlayed"), 2);
        Assert.Equal((int)DragonMovement.instance.topSpeed, PlayerPrefs.GetInt("fastestSpeedEver"));
        // A new high score rewards 10 dragnorbs, taking the current count from 3 to 13. The
        // below-record test shows no reward and the count staying at 3.
        Assert.True(Run.Logged("Rewarded 10 dragnorbs."));
        Assert.Equal("13", Run.Text("Current Dragnorbs"));
        Assert.True(Shown("Dragnorb Redirect"));
        Assert.True(Run.Logged("[analytics] Game Session {Session Time=3.48"));
        // This is the first game over, so no interstitial is shown. The interstitial test shows
        // one only at the third.
        Assert.True(Run.Logged("Not showing interstitial."));
    }

    [Fact]
    public void RestartReloadsTheSceneIntoPlayOrIntoTheMenu()
    {
        var host = Run.Scene();
        // Saving firstPlaythrough marks the tutorial as done, so Play goes straight into the
        // waves.
        PlayerPrefs.SetInt("firstPlaythrough", 1);
        host.Do("seconds 2");
        host.Do("click Play");
        TimerRunsOut(host);
        host.Do("click No Thanks");
        // The old GameManager is kept so the test can tell when the scene has really reloaded.
        var before = GameManager.gameManager;
        host.Do("click Restart");
        host.Do("seconds 8");
        Assert.True(Shown("Fade To Black"));
        Assert.Same(before, GameManager.gameManager);
        // The wave check below looks only at log lines after this mark, so lines from the first
        // run cannot satisfy it.
        int mark = EngineHost.Log.Count;
        host.Do("seconds 1.1");
        Assert.NotSame(before, GameManager.gameManager);
        Assert.True(GameManager.gameManager.gameHasStarted);
        Assert.Null(DragonMovement.instance.transform.parent);
        Assert.True(Shown("Pause"));
        Assert.False(Shown("Main Menu"));
        Assert.False(TimerBehavior.timerBehavior.isPaused);
        Assert.Contains(EngineHost.Log.Skip(mark), l => l.StartsWith("Starting wave 1"));
        // The 13 carried over is the 3 collected plus the 10-dragnorb reward, saved across the
        // reload.
        Assert.Equal(13, PlayerPrefs.GetInt("currentDragnorbs"));
        // numberOfGameOvers is static, so it counts game overs across reloads.
        Assert.Equal(1, EndLevelHUD.numberOfGameOvers);

        TimerRunsOut(host);
        Assert.True(Shown("Continue Screen"));
        host.Do("click No Thanks");
        // Restart With Menu reloads into the menu instead: the game has not started, the play icon
        // is up, and neither the title nor the pause button is shown.
        Restart(host, "Restart With Menu");
        Assert.False(GameManager.gameManager.gameHasStarted);
        Assert.True(Shown("MenuManager"));
        Assert.True(Shown("Play Icon"));
        Assert.False(Shown("Title"));
        Assert.False(Shown("Pause"));
        Assert.Equal(2, EndLevelHUD.numberOfGameOvers);
    }

    [Fact]
    public void PauseStopsTimeShowsThePauseScreenAndItsAdRestoresTheChildTimer()
    {
        // On Android the ad buttons succeed in these tests.
        var host = PlayTests.Play(RuntimePlatform.Android);
        var childTimer = Run.Get<ChildTimer>("Child Timer");
        host.Do("seconds 1");
        // Space is pressed after one second of play. Two seconds later the child timer is below 9,
        // as the checks below show.
        host.Do("key Space");
        host.Do("seconds 2");
        host.Do("click Pause");
        // Pausing sets timeScale to 0, so the level timer read here must not move over the next
        // second.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("Pause Screen"));
        Assert.Equal("300", Run.Text("Pause Score"));
        Assert.Equal(Mathf.Ceil(childTimer.timeLeft).ToString(), Run.Text("Pause Child Time"));
        Assert.True(childTimer.timeLeft < 9);
        float timeLeft = TimerBehavior.timerBehavior.timeLeft;
        host.Do("frames 1");
        // A second click one frame later leaves the pause screen up, and a whole second then
        // passes with the level timer unchanged.
        host.Do("click Pause");
        Assert.True(Shown("Pause Screen"));
        host.Do("seconds 1");
        Assert.Equal(timeLeft, TimerBehavior.timerBehavior.timeLeft);

        // The ad refills the child timer to its starting value of 10 and hides the button along
        // with its block and plus images.
        host.Do("click watchAdToRestoreChildTimer");
        Assert.Equal(childTimer.startingTime, childTimer.timeLeft);
        Assert.Equal("10", Run.Text("Pause Child Time"));
        Assert.False(Shown("watchAdToRestoreChildTimer") || Shown("Block") || Shown("plus"));

        host.Do("click Pause");
        // Unpausing puts timeScale back to 1. Half a second later the level timer has dropped by
        // more than 1 s, so it is running over twice as fast as real time.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Pause Screen"));
        host.Do("seconds 0.5");
        Assert.True(TimerBehavior.timerBehavior.timeLeft < timeLeft - 1);
    }

    [Fact]
    public void GameOverCountsOncePerRunAndAWatchedAdContinuesItOnce()
    {
        var host = PlayTests.Play(RuntimePlatform.Android);
        // Space at 3 s followed by 7 more seconds brings up the continue screen while the level
        // timer still has time left.
        host.Do("seconds 3");
        host.Do("key Space");
        host.Do("seconds 7");
        Assert.True(Shown("Continue Screen"));
        // A second GameOver call on a game that has already ended changes nothing. The saved count
        // stays 3 and only one score submission is logged.
        host.Do("call Game Manager GameOver");
        Assert.Equal(3, PlayerPrefs.GetInt("currentDragnorbs"));
        Assert.Equal(1, Count("Score submission"));

        // The watched ad undoes the game over: the dragon is back at spawn_player, the child is
        // parented to it again and the child timer is full at 10 s.
        host.Do("click Watch Ad");
        Assert.True(Run.Logged("Resetting player settings after watching a video ad."));
        Assert.False(GameManager.gameManager.isGameOver);
        Assert.False(Shown("Continue Screen") || Shown("Game Over Fade"));
        Assert.True(Shown("Dragon"));
        Assert.Equal(GameObject.Find("spawn_player").transform.position, DragonMovement.instance.transform.position);
        Assert.Same(DragonMovement.instance.transform, Run.Get<Transform>("Child").parent);
        Assert.Equal(10f, Run.Get<ChildTimer>("Child Timer").timeLeft);

        // The second end of the same run submits again and saves the run's count plus the 10
        // reward. It then goes straight to the results with no second continue screen.
        TimerRunsOut(host);
        Assert.Equal(2, Count("Score submission"));
        Assert.Equal(ScoreManager.dragnorbsCollected + 10, PlayerPrefs.GetInt("currentDragnorbs"));
        Assert.True(Shown("EndLevelHUD"));
        Assert.False(Shown("Continue Screen"));
    }

    [Fact]
    public void AWatchedAdAfterTheLevelTimerRanOutContinuesThenEndsInTheResults()
    {
        // Continuing after the level timer ran out still ends within 4 s, with no exception, a
        // second submission, and results showing the same 300.
        var host = TimerRunsOut(PlayTests.Play(RuntimePlatform.Android));
        host.Do("click Watch Ad");
        Assert.True(Run.Logged("Resetting player settings after watching a video ad."));
        host.Do("seconds 4");
        Assert.False(Run.Logged("Exception"));
        Assert.Equal(2, Count("Score submission"));
        Assert.True(Shown("EndLevelHUD"));
        Assert.False(Shown("Continue Screen"));
        Assert.Equal("300", Run.Text("Result Score"));
    }

    [Fact]
    public void ARunBelowTheSavedRecordsKeepsThemAndTheExplainerShowsOnlyOnce()
    {
        var host = Run.Scene();
        // The saved records are above anything this run reaches. firstGameOver is set so the
        // dragnorb explainer counts as already seen.
        PlayerPrefs.SetInt("highscore", 5000);
        PlayerPrefs.SetInt("fastestSpeedEver", 50);
        PlayerPrefs.SetInt("firstGameOver", 1);
        host.Do("seconds 2");
        host.Do("click Play");
        TimerRunsOut(host);
        // The saved high score is shown with a thousands separator.
        Assert.Equal("High Score: 5,000", Run.Text("Continue High Score"));
        host.Do("click No Thanks");
        Assert.Equal(5000, ScoreManager.GetHighScore());
        Assert.Equal(50, PlayerPrefs.GetInt("fastestSpeedEver"));
        // No record is beaten, so there is no reward and the current count stays at the 3
        // collected.
        Assert.False(Run.Logged("Rewarded"));
        Assert.Equal(3, PlayerPrefs.GetInt("currentDragnorbs"));
        Assert.False(Shown("Dragnorb Redirect"));
    }

    [Fact]
    public void AnInterstitialShowsEveryThirdGameOverUnlessAdsWereRemoved()
    {
        // Starting the count at 1 makes this game over the second and the next one the third,
        // which is the only one to show an interstitial.
        EndLevelHUD.numberOfGameOvers = 1;
        var host = TimerRunsOut(PlayTests.Play());
        host.Do("click No Thanks");
        Assert.True(Run.Logged("Not showing interstitial."));
        Restart(host);
        TimerRunsOut(host);
        host.Do("click No Thanks");
        Assert.Equal(3, EndLevelHUD.numberOfGameOvers);
        Assert.Equal(1, Count("[chartboost] interstitial shown"));

        // Starting at 5, the next game over would be the sixth. With interstitials turned off it
        // shows none and leaves the count at 5.
        EndLevelHUD.numberOfGameOvers = 5;
        EndLevelHUD.TurnOffInterstitialAds();
        Restart(host);
        TimerRunsOut(host);
        host.Do("click No Thanks");
        Assert.True(Shown("EndLevelHUD"));
        Assert.Equal(5, EndLevelHUD.numberOfGameOvers);
        Assert.Equal(1, Count("[chartboost] interstitial shown"));
    }
}
