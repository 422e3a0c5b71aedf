/*
 * Checks level unlock rules, star totals, level indexing across campaigns, best-score bookkeeping
 * and the time windows of timed offers, all against static state that SceneTest clears before each
 * test. Complete writes a LevelProgress straight into ProgressLogic.levels, dated some hours in
 * the past. Fits asks a configured level's own requirements whether they are met. Each test first
 * sets balances and progress, then reads the unlock answer.
 */
using System;
using Xunit;

public class ProgressTests : SceneTest
{
    static void Complete(Campaign campaign, int index, int score = 0, double hoursAgo = 10)
    {
        // completionTime is the Unix time of now minus hoursAgo; the default of 10 hours puts the
        // completion well in the past unless a test passes a smaller value.
        ProgressLogic.levels[(campaign, index)] = new LevelProgress { score = score, completionTime = Utils.GetUnixTime(DateTime.UtcNow.AddHours(-hoursAgo)) };
    }

    static bool Fits(Campaign campaign, int index)
    {
        return The.campaigns.GetLevelByIndex(campaign, index).requirements.Fits(campaign, index);
    }

    [Fact]
    public void UnlockRules()
    {
        Assert.True(Fits(Campaign.Meadow, 1));
        // Fits reads the global Wealth balance, so the same requirement flips from false to true
        // once 50 rubies are set.
        Assert.False(new LevelRequirements { ruby = 50, stars = 100 }.Fits(Campaign.Meadow, 2));
        Wealth.balance[WealthType.RUBIES] = 50;
        Assert.True(new LevelRequirements { ruby = 50, stars = 100 }.Fits(Campaign.Meadow, 2));
        Assert.True(Fits(Campaign.Desert, 2));
        LevelConfigAbstract desert2 = The.campaigns.GetLevelByIndex(Campaign.Desert, 2);
        // The overload taking the level object must agree with the one taking a campaign and
        // index.
        Assert.True(desert2.requirements.Fits(desert2));
    }

    [Fact]
    public void WaitCountsFromThePreviousLevel()
    {
        // Meadow 3 stays locked one hour after Meadow 2 was completed and unlocks at three hours,
        // so its wait is counted from the previous level's completion time.
        Assert.False(Fits(Campaign.Meadow, 3));
        Complete(Campaign.Meadow, 2, hoursAgo: 1);
        Assert.False(Fits(Campaign.Meadow, 3));
        Complete(Campaign.Meadow, 2, hoursAgo: 3);
        Assert.True(Fits(Campaign.Meadow, 3));
    }

    [Fact]
    public void RubiesKeysAndStarsEachUnlockAlone()
    {
        // 49 rubies fall one short of the ruby requirement that unlocks Desert 2.
        Wealth.balance[WealthType.RUBIES] = 49;
        Assert.False(Fits(Campaign.Desert, 2));

        Assert.False(Fits(Campaign.Desert, 3));
        // Keys stored in Desert 3's own progress unlock it with no rubies or stars.
        ProgressLogic.levels[(Campaign.Desert, 3)] = new LevelProgress { keys = 3 };
        Assert.True(Fits(Campaign.Desert, 3));

        // Scores of 2000 and 2999 give three stars in total; raising the second score to 3000 adds
        // a star, which is enough for a four-star requirement.
        Complete(Campaign.Meadow, 1, 2000);
        Complete(Campaign.Meadow, 2, 2999);
        Assert.Equal(3, ProgressLogic.GetTotalStars());
        Assert.False(Fits(Campaign.Desert, 1));
        Assert.False(new LevelRequirements { stars = 4 }.Fits(Campaign.Desert));
        Complete(Campaign.Meadow, 2, 3000);
        Assert.True(Fits(Campaign.Desert, 1));
        Assert.True(new LevelRequirements { stars = 4 }.Fits(Campaign.Desert));
    }

    [Fact]
    public void CampaignLevelIndexCrossesCampaigns()
    {
        // Desert 1's previous level is Meadow 3, Desert 2 has total index 5 by both routes, and
        // Meadow 4 does not exist, so its index is null.
        CampaignLevelIndex prev = CampaignLevelIndex.GetPrevLevelIndex(Campaign.Desert, 1);
        Assert.Equal((Campaign.Meadow, 3), (prev.campaign, prev.levelIndex));
        Assert.Equal(5, CampaignLevelIndex.ConstructCorrectLevelIndex(Campaign.Desert, 2).GetTotalIndex());
        Assert.Equal(5, The.campaigns.GetLevelByIndex(Campaign.Desert, 2).IndexTotal);
        Assert.Null(CampaignLevelIndex.ConstructCorrectLevelIndex(Campaign.Meadow, 4));
    }

    [Fact]
    public void CampaignScoresOnlyRise()
    {
        // AddScore keeps the best score per level: 80 after 100 leaves 100. A zero score records
        // no entry. lastLevel ends at 7, the highest and latest index added.
        var status = new LevelsStatus();
        status.AddScore(Campaign.Desert, 5, 100);
        status.AddScore(Campaign.Desert, 3, 50);
        status.AddScore(Campaign.Desert, 5, 80);
        status.AddScore(Campaign.Desert, 7, 0);
        CampaignInfo info = status.levels[Campaign.Desert];
        Assert.Equal(7, info.lastLevel);
        Assert.Equal(100, info.levelScores[5]);
        Assert.Equal(50, info.levelScores[3]);
        Assert.False(info.levelScores.ContainsKey(7));
    }

    [Fact]
    public void TimedOffers()
    {
        // The offer and event types share startFrom and startTo in milliseconds, and each instance
        // here is in exactly one of the states active, expired or not started.
        long now = Utils.UnixTimeMillis();
        var active = new CustomPrice { startFrom = now - 1000, startTo = now + 60000 };
        var expired = new SaleEvent { startFrom = now - 2000, startTo = now - 1000 };
        var notStarted = new ChallengeEvent { startFrom = now + 60000, startTo = now + 120000 };
        Assert.Equal((true, false, false), (active.Active(), active.Expired(), active.NotStarted()));
        Assert.Equal((false, true, false), (expired.Active(), expired.Expired(), expired.NotStarted()));
        Assert.Equal((false, false, true), (notStarted.Active(), notStarted.Expired(), notStarted.NotStarted()));
        Assert.True(new SpecialEvent { startFrom = now - 1, startTo = now + 60000 }.Active());
    }
}
