/*
 * Connects the game to the phone platform's social services and reports leaderboard scores and
 * score-based achievements. The first Start of any instance runs a one-time setup, gated by the
 * static openingApp flag. On Android it first activates Play Games as the Social.Active backend,
 * then it starts sign-in, whose callback loads achievements and reports one.
 * PostScoreToLeaderboard and CheckForAchievement are static, so they need no instance, and they
 * pick Android or Game Center identifiers on each call through IsAndroid. ShowLeaderboard and
 * ShowAchievements are instance methods for UI buttons that open the platform overlays.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance and survives scene loads; once Start clears it,
    /// later Achievements components skip setup, so setup runs once per app process.
    /// </summary>
    public static bool openingApp = true;

    // Use this for initialization
    void Start()
    {
        if (openingApp)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Play Games must be initialized and activated before Social.Active is used,
                // because activation makes it the active social platform; on other platforms
                // Social.Active stays Unity's default.
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
                // recommended for debugging:
                PlayGamesPlatform.DebugLogEnabled = true;
                PlayGamesPlatform.InitializeInstance(config);
                // Activate the Google Play Games platform
                PlayGamesPlatform.Activate();
            }

            // authenticate user
            Social.Active.Authenticate(Social.localUser, ProcessAuthentication);
            // Always show the achievement banner, not just with local multiplayer.
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            
            // Cleared as soon as sign-in is requested, not when it succeeds, so a failed sign-in
            // is not tried again from here.
            openingApp = false;
        }
    }

    /// <summary>
    /// Callback from Authenticate; only success goes on to load achievements, so the report in
    /// ProcessLoadedAchievements never runs for a user who is not signed in.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }
    /// <summary>
    /// Runs once LoadAchievements returns; the count is only logged, and the report below is sent
    /// whether the array is empty or not.
    /// </summary>
    private void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");

        // Progress is given in percent, so 100.0 marks the achievement fully complete.
        Social.ReportProgress("Achievement01", 100.0, result =>
        {
            if (result)
                Debug.Log("Successfully reported achievement progress");
            else
                Debug.Log("Failed to report achievement");
        });
    }

    public void ShowLeaderboard()
    {
        // If the user is not signed in, this starts an asynchronous sign-in whose callback opens
        // the Play Games board on success; the call below does not wait for it.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Debug.Log("Authenticated user!");
                    PlayGamesPlatform.Instance.ShowLeaderboardUI("GPGS_LEADERBOARD_ID");

                }
                else
                {
                    Debug.Log("Authentication failed.");
                }
            });
        }
        // Runs on every call, signed in or not.
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Picks the leaderboard ID from the platform at call time; ScoreCheck only logs the result, so
    /// a failed submission is not sent again.
    /// </summary>
    public static void PostScoreToLeaderboard(int score)
    {

        Social.ReportScore(score, Application.platform == RuntimePlatform.Android
            ? "GPGS_LEADERBOARD_ID"
            : "com.telronia.spiritrush.leaderboard", ScoreCheck);

    }
    private static void ScoreCheck(bool result)
    {
        if (result)
            Debug.Log("Score submission successful.");
        else
            Debug.Log("Score submission failed.");
    }

    /// <summary>
    /// Each threshold is checked on its own with no else, so one call unlocks every milestone at or
    /// below the score; for example, 2600 reports the 500, 1000 and 2500 achievements together.
    /// Each report sends 100 percent, so calling again with a high score re-reports achievements
    /// that are already unlocked.
    /// </summary>
    public static void CheckForAchievement(int score)
    {
        if (score >= 500)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_GOT_SPIRIT_ID" : "com.telronia.spiritrush.gotspirit",
                100.0, success =>
                {
                    // The banner setting follows the report's result, and the log line runs
                    // whether or not the report succeeded; the same holds for every milestone
                    // below.
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("You've Got Spirit unlocked.");
                });
        }

        if (score >= 1000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_QUICK_ONE_ID" : "com.telronia.spiritrush.quickone",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("You're a Quick One! unlocked.");
                });
        }
        if (score >= 2500)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_WHAT_RUSH_ID" : "com.telronia.spiritrush.whatrush",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("What a Rush! unlocked.");
                });
        }
        if (score >= 5000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_DRAGNORBIN_ID" : "com.telronia.spiritrush.dragnorbin",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("DragNorbin' unlocked.");
                });
        }
        if (score >= 10000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_TEEN_SPIRIT_ID" : "com.telronia.spiritrush.teenspirit",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("Teen Spirit unlocked.");
                });
        }
        if (score >= 25000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_GOT_THIS_ID" : "com.telronia.spiritrush.gotthis",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("You've Got This! unlocked.");
                });
        }
        if (score >= 35000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_HEATING_UP_ID" : "com.telronia.spiritrush.heatingup",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("You're Heating Up! unlocked.");
                });
        }
        if (score >= 55000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_TOM_SAWYER_ID" : "com.telronia.spiritrush.tomsawyer",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("Tom Sawyer unlocked.");
                });
        }
        if (score >= 75000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_YEAH_YEAH_ID" : "com.telronia.spiritrush.yeahyeah",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("Yeah Yeah You've Got Spirit unlocked.");
                });
        }
        if (score >= 100000)
        {
            Social.ReportProgress(
                IsAndroid() ? "GPGS_ACHIEVEMENT_ASCENSION_ID" : "com.telronia.spiritrush.ascension",
                100.0, success =>
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(success);
                    Debug.Log("Ascension unlocked.");
                });
        }
    }

    /// <summary>
    /// Decided from the running platform, so the editor and all other builds take the non-Android
    /// identifiers.
    /// </summary>
    private static bool IsAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }
}
