// Services (sign-in and boards, purchases, interstitials, returning players) through the
// scene, then the rules under them.
using System;
using System.Linq;
using System.Reflection;
using Example;
using SpiritRush;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Xunit;

public class ServiceTests
{
    /// <summary>A new launch of the app on the given prefs file. Sign-in and the store's set-up run
    /// once per process (static state); tests share one process, so that state starts as fresh.</summary>
    static Host Launch(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefs = null)
    {
        // The field names must match Purchaser's private statics. GetField returns null for a
        // wrong name, and SetValue would then throw.
        Achievements.openingApp = true;
        foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(Purchaser).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Without a path, a fresh temp prefs file is used; with one, the same file is reopened so
        // saved keys carry across launches.
        if (prefs == null) return Run.Scene(platform);
        EngineHost.Output = null;
        return new Host(platform, prefs);
    }

    static string[] Reported()
    {
        IAchievement[] got = null;
        // got is read straight after the call, so this relies on the platform answering
        // synchronously.
        Social.LoadAchievements(a => got = a);
        return got.Select(a => a.id).ToArray();
    }
    static long[] Board(string id) => ((Local)Social.Active).Scores(id);
    /// <summary>
    /// Returns -1 when no line matches, which makes the order check below fail if either line is
    /// missing.
    /// </summary>
    static int Line(string text) => EngineHost.Log.FindIndex(l => l.Contains(text));
    static string[] Returns() => EngineHost.Log.Where(l => l.Contains("Returned After")).ToArray();
    /// <summary>
    /// Stores the date in the string format TrackLogins reads back.
    /// </summary>
    static void InstalledDaysAgo(int days) => PlayerPrefs.SetString("installDate", TrackLogins.DateTimeToString(DateTime.Now.AddDays(-days)));

    [Fact]
    public void SignInAtStartThenAGameOverPostsTheScoreAndItsMilestones()
    {
        var host = Launch(RuntimePlatform.Android);
        host.Do("seconds 2");
        Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
        Assert.InRange(Line("[play games] activated"), 0, Line("Authenticated, checking achievements"));
        Assert.True(Run.Logged("Successfully reported achievement progress"));
        host.Do("click Play");
        // Almost zero time ends the run on the next frame. That posts 2600 and reports every
        // milestone up to it: 500, 1000 and 2500.
        ScoreManager.scoreManager.currentScore = 2600;
        host.Do("call Timer SetTimeTo 0.01");
        host.Do("frames 1");
        Assert.Equal(new long[] { 2600 }, Board("GPGS_LEADERBOARD_ID"));
        Assert.Equal(new[] { "Achievement01", "GPGS_ACHIEVEMENT_GOT_SPIRIT_ID", "GPGS_ACHIEVEMENT_QUICK_ONE_ID", "GPGS_ACHIEVEMENT_WHAT_RUSH_ID" }, Reported());
        host.Do("seconds 3");
        host.Do("click No Thanks");
        host.Do("click Leaderboard Button");
        host.Do("click Achievements Button");
        Assert.True(Run.Logged("[social] leaderboards: GPGS_LEADERBOARD_ID 2600"));
        Assert.True(Run.Logged("[social] achievements: Achievement01 100%, GPGS_ACHIEVEMENT_GOT_SPIRIT_ID 100%"));
        // The boards are opened through the social layer, not by a direct Play Games call.
        Assert.False(Run.Logged("[play games] leaderboard"));
    }

    [Fact]
    public void EveryBuyButtonIsAnsweredUnpaidAndRestoreDependsOnThePlatform()
    {
        var host = Launch();
        host.Do("seconds 2");
        Assert.True(Run.Logged("OnInitialized: PASS"));
        host.Do("click Customize");
        foreach (var button in new[] { "Remove Ads", "Buy 100k Dragnorbs", "Buy 300k Dragnorbs", "Buy 1 Million Dragnorbs" })
            host.Do("click " + button);
        foreach (var id in new[] { "removeads", "100k", "300k", "1mill" })
            Assert.True(Run.Logged("OnPurchaseFailed: FAIL. Product: 'com.telronia.spiritrush." + id + "', PurchaseFailureReason: PaymentDeclined"));
        // Declined purchases must leave no reward key saved.
        Assert.False(PlayerPrefs.HasKey("currentDragnorbs") || PlayerPrefs.HasKey("willShowInterstitialAds") || PlayerPrefs.HasKey("dragonHead1"));
        host.Do("click Restore Purchases");
        // Restoring is refused on Linux and allowed to continue on iPhone.
        Assert.True(Run.Logged("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer"));

        host = Launch(RuntimePlatform.IPhonePlayer);
        host.Do("seconds 2");
        host.Do("click Customize");
        host.Do("click Restore Purchases");
        Assert.True(Run.Logged("RestorePurchases continuing: False. If no further messages, no purchases available to restore."));
    }

    [Fact]
    public void AnInterstitialIsCachedAtStartAndShownOnCall()
    {
        var host = Launch();
        host.Do("frames 1");
        Assert.True(Run.Logged("[chartboost] interstitial cached at Default"));
        Assert.False(Run.Logged("interstitial shown"));
        host.Do("call ChartboostInit ShowChartboostInterstitial");
        Assert.True(Run.Logged("[chartboost] interstitial shown at Default"));
    }

    [Fact]
    public void TheInstallDateIsSavedAndADayLaterTheReturnIsLoggedWithTheSavedTotals()
    {
        var prefs = Run.Prefs();
        Launch(prefs: prefs).Do("frames 1");
        Assert.True(Run.Logged("First time playing."));
        Assert.InRange((DateTime.Now - TrackLogins.StringToDateTime(PlayerPrefs.GetString("installDate"))).TotalMinutes, 0, 1);
        Assert.Empty(Returns());
        InstalledDaysAgo(1);
        PlayerPrefs.SetInt("totalDragnorbsCollected", 40);
        PlayerPrefs.SetInt("totalEnemiesDestroyed", 3);
        PlayerPrefs.SetFloat("totalTimePlayed", 95.5f);
        PlayerPrefs.SetInt("fastestSpeedEver", 14);
        Launch(prefs: prefs).Do("frames 1");
        Assert.False(Run.Logged("First time playing."));
        Assert.Equal(new[] { "[analytics] Returned After 1 Day" }, Returns());
        // On a return, the saved lifetime totals are loaded into GameStats.
        Assert.Equal((40, 3, 95.5f, 14), (GameStats.dragnorbsCollected, GameStats.enemiesDestroyed, GameStats.GetTotalTimePlayed(), GameStats.fastestSpeedEver));
    }

    /// <summary>
    /// Paired by index with Milestones: each milestone is due once the score reaches its threshold.
    /// </summary>
    static readonly int[] Thresholds = { 500, 1000, 2500, 5000, 10000, 25000, 35000, 55000, 75000, 100000 };
    static readonly string[] Milestones = { "GOT_SPIRIT", "QUICK_ONE", "WHAT_RUSH", "DRAGNORBIN", "TEEN_SPIRIT", "GOT_THIS", "HEATING_UP", "TOM_SAWYER", "YEAH_YEAH", "ASCENSION" };

    [Theory]
    [InlineData(RuntimePlatform.Android, "GPGS_LEADERBOARD_ID")]
    [InlineData(RuntimePlatform.IPhonePlayer, "com.telronia.spiritrush.leaderboard")]
    public void EachMilestoneIsReportedFromItsThresholdUpWithThePlatformsIds(RuntimePlatform platform, string board)
    {
        EngineHost.Output = null;
        // A bare scene with no prefs file, on the given platform, so the ids follow that platform.
        EngineHost.Start(() => { }, "Test", platform, null);
        Social.localUser.Authenticate(ok => { });
        // On Android, e.g. GPGS_ACHIEVEMENT_GOT_SPIRIT_ID. Otherwise the product prefix plus the
        // name with underscores dropped and lowercased, e.g. gotspirit.
        Func<string, string> id = m => platform == RuntimePlatform.Android ? "GPGS_ACHIEVEMENT_" + m + "_ID" : "com.telronia.spiritrush." + m.Replace("_", "").ToLowerInvariant();
        for (int i = 0; i < Thresholds.Length; i++)
        {
            // One point short adds nothing; reaching the threshold adds exactly that milestone, so
            // the list grows in threshold order.
            Achievements.CheckForAchievement(Thresholds[i] - 1);
            Assert.Equal(i, Reported().Length);
            Achievements.CheckForAchievement(Thresholds[i]);
            Assert.Equal(Milestones.Take(i + 1).Select(id), Reported());
        }
        Achievements.PostScoreToLeaderboard(100000);
        Assert.Equal(new long[] { 100000 }, Board(board));
    }

    [Fact]
    public void ReportsBeforeSignInAreAnsweredFalseAndNotKept()
    {
        Run.Objects(() => { });
        // Before Authenticate, the post fails and nothing is kept: signing in afterwards finds no
        // achievements and an empty board.
        Achievements.PostScoreToLeaderboard(2600);
        Achievements.CheckForAchievement(500);
        Assert.True(Run.Logged("Score submission failed."));
        Assert.False(GameCenterPlatform.showsBanner);
        Social.localUser.Authenticate(ok => { });
        Assert.Empty(Reported());
        Assert.Empty(Board("com.telronia.spiritrush.leaderboard"));
    }

    [Fact]
    public void ProcessPurchaseGrantsEachProductAndNothingForAnUnknownOne()
    {
        var host = Launch();
        host.Do("seconds 2");
        host.Do("click Customize");
        var purchaser = Run.Get<Purchaser>("Purchaser");
        // Builds a consumable whose id and store id are both the given string and passes it
        // straight to ProcessPurchase.
        Func<string, PurchaseProcessingResult> pay = id => purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(id, id, ProductType.Consumable))));
        // An unknown id still answers Complete but grants nothing.
        Assert.Equal(PurchaseProcessingResult.Complete, pay("Buy 5 Dragnorbs"));
        Assert.True(Run.Logged("ProcessPurchase: FAIL. Unrecognized product: 'Buy 5 Dragnorbs'"));
        Assert.False(PlayerPrefs.HasKey("currentDragnorbs") || EndLevelHUD.WillShowInterstitialAds() || PlayerPrefs.HasKey("trail1"));
        pay("Remove Ads");
        Assert.True(EndLevelHUD.WillShowInterstitialAds()); // the saved flag that skips interstitials
        // Remove Ads unlocks two heads and two trails and gives no dragnorbs.
        Assert.All(new[] { "dragonHead1", "dragonHead2", "trail1", "trail2" }, k => Assert.Equal(1, PlayerPrefs.GetInt(k)));
        Assert.False(PlayerPrefs.HasKey("currentDragnorbs"));
        // Packs add to the saved balance: 100000, plus 300000 gives 400000, plus 1000000 gives
        // 1400000.
        foreach (var (pack, total) in new[] { ("Buy 100k Dragnorbs", 100000), ("Buy 300k Dragnorbs", 400000), ("Buy 1 Million Dragnorbs", 1400000) })
        {
            Assert.Equal(PurchaseProcessingResult.Complete, pay(pack));
            Assert.Equal(total, PlayerPrefs.GetInt("currentDragnorbs"));
        }
    }

    [Fact]
    public void EachReturningPlayerEventIsLoggedOnceEvenAcrossLaunches()
    {
        var prefs = Run.Prefs();
        Launch(prefs: prefs).Do("frames 1");
        InstalledDaysAgo(30);
        Launch(prefs: prefs).Do("frames 1");
        // A 30-day backdate logs every return event up to 30 days in one launch, in order. The
        // next launch logs none, so which events were logged is saved with the prefs.
        Assert.Equal(new[] { "1 Day", "3 Days", "7 Days", "30 Days" }.Select(d => "[analytics] Returned After " + d), Returns());
        Launch(prefs: prefs).Do("frames 1");
        Assert.Empty(Returns());
    }
}
