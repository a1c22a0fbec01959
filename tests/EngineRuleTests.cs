// Game code on small objects made in the test, each resting on an engine rule the jobs need.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class EngineRuleTests
{
    [Fact]
    public void TimedDeactivateHidesItsObjectAfterItsTime()
    {
        GameObject go = null;
        // The object is built inside Run.Objects with a one-second timeUntilDeactivation, which
        // the two checks below fall on either side of.
        Run.Objects(() => { go = new GameObject("hint"); go.AddComponent<TimedDeactivate>().timeUntilDeactivation = 1f; });
        // After 59 steps the object is still shown and the 60th step hides it, so the test depends
        // on one second spanning exactly 60 steps.
        EngineHost.Run(59);
        Assert.True(go.activeSelf);
        EngineHost.Run(1);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void HighScoreIsKeptOnlyWhenHigher()
    {
        Run.Objects(() => { });
        ScoreManager.SetHighScore(500);
        // A lower score passed alone leaves 500 in place, while passing false as the second
        // argument writes 300 to the highscore key anyway.
        ScoreManager.SetHighScore(300);
        Assert.Equal(500, ScoreManager.GetHighScore());
        ScoreManager.SetHighScore(300, false);
        Assert.Equal(300, PlayerPrefs.GetInt("highscore"));
    }

    [Fact]
    public void FloatToTimeWritesMinutesAndSeconds()
    {
        // 65 seconds is 1 minute and 5 seconds, each written as two digits and followed by ' and
        // '' marks.
        Assert.Equal("01' 05''", EndLevelHUD.FloatToTime(65));
    }

    [Fact]
    public void AScoreReportsEveryMilestoneAtOrBelowItOnceSignedIn()
    {
        Run.Objects(() => { });
        // The user signs in before the check, and a score of 2600 then reports all three listed
        // achievement ids in order.
        Social.localUser.Authenticate(ok => { });
        Achievements.CheckForAchievement(2600);
        IAchievement[] got = null;
        Social.LoadAchievements(a => got = a);
        Assert.Equal(new[] { "com.telronia.spiritrush.gotspirit", "com.telronia.spiritrush.quickone", "com.telronia.spiritrush.whatrush" },
            System.Linq.Enumerable.Select(got, a => a.id));
    }
}
