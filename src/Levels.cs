/*
 * Reads the level data of every campaign from a JSON resource and gives each level an index within
 * its campaign and a running index over all campaigns. CampaignLevelIndex uses the campaign order
 * from the file to step back across campaign borders and to turn a position into a running total.
 * ProgressLogic keeps the player's results in a static dictionary keyed by campaign and index.
 * From these results it counts stars and decides unlock state. A level stays locked until the
 * level before it, as CampaignLevelIndex finds it, is completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The level data of every campaign, read from Resources/Levels.json; level indices start at 1.
/// </summary>
public class Campaigns
{
    /// <summary>
    /// Campaigns are listed in the order the file gives them, and GetPrevLevelIndex and
    /// GetTotalIndex walk this order. If a campaign appears twice in the file, it is listed twice,
    /// but the levels dictionary keeps only the later list.
    /// </summary>
    public readonly List<Campaign> order = new List<Campaign>();
    readonly Dictionary<Campaign, List<LevelConfigAbstract>> levels = new Dictionary<Campaign, List<LevelConfigAbstract>>();

    public static Campaigns Load()
    {
        var result = new Campaigns();
        int total = 0;
        // Load runs from the static initializer of The.campaigns, so the file is parsed the first
        // time The is touched. An unknown campaign or item name makes Enum.Parse throw there.
        foreach (JSONValue campaignJson in JsonObject.Parse(Resources.Load<TextAsset>("Levels").text).GetArray("campaigns"))
        {
            var campaign = (Campaign) Enum.Parse(typeof (Campaign), campaignJson.Obj.GetString("campaign"));
            var list = new List<LevelConfigAbstract>();
            foreach (JSONValue levelJson in campaignJson.Obj.GetArray("levels"))
            {
                LevelConfig level = LevelConfig.DeserializeJson(levelJson.Obj);
                level.Campaign = campaign;
                // Index is the list count before the add, so levels start at 1. IndexTotal keeps
                // counting across campaigns: with three Meadow levels first, the first Desert
                // level gets IndexTotal 4.
                level.Index = list.Count + 1;
                level.IndexTotal = ++total;
                list.Add(level);
            }
            result.order.Add(campaign);
            result.levels[campaign] = list;
        }
        return result;
    }

    public int GetLevelCount(Campaign campaign)
    {
        List<LevelConfigAbstract> list;
        // A campaign with no entry counts as zero levels, so GetLevelByIndex returns null for
        // every index in it.
        return levels.TryGetValue(campaign, out list) ? list.Count : 0;
    }

    /// <summary>
    /// Null past a campaign's end.
    /// </summary>
    public LevelConfigAbstract GetLevelByIndex(Campaign campaign, int index, bool logErrors = true)
    {
        // Indices are 1-based. With three Meadow levels, index 3 reads list slot 2, and index 0 or
        // 4 returns null.
        if (index < 1 || index > GetLevelCount(campaign))
        {
            // Callers that only probe whether a level exists pass false here, so no error is
            // logged.
            if (logErrors)
            {
                Debug.LogError("No level " + index + " in " + campaign);
            }
            return null;
        }
        return levels[campaign][index - 1];
    }
}

public abstract class LevelConfigAbstract
{
    public Campaign Campaign;
    public int Index;
    public int IndexTotal;
    public string name;
    public LevelRequirements requirements = new LevelRequirements();
    /// <summary>
    /// The scores for one, two and three stars.
    /// </summary>
    public int[] starScores = new int[3];

    public abstract int GetTotalNoOfCreme();
    public abstract int GetTotalNoOfCakes();
    public abstract int GetTotalNoOfChangelings();
    public abstract int GetTotalNoOfMovingJellies();
}

public class Row
{
    public List<ItemKind> items = new List<ItemKind>();
}

/// <summary>
/// A level with its grid; the goal totals count the matching items over the rows.
/// </summary>
public class LevelConfig : LevelConfigAbstract
{
    public int offsetX;
    public int offsetY;
    public int numberOfColumns;
    public int numberOfRows;
    public List<Row> rows = new List<Row>();

    public static LevelConfig DeserializeJson(JsonObject source)
    {
        var result = new LevelConfig();
        result.name = source.GetString("name");
        // If no requirements object comes back, an empty one is used instead, so later calls to
        // IsEmpty and Fits always have an object.
        result.requirements = LevelRequirements.DeserializeJson(source.GetObject("requirements")) ?? new LevelRequirements();
        // The stars array keeps the length the file gives it, not a fixed three. GetStars counts
        // every entry.
        result.starScores = source.GetArray("stars").Select(v => (int) v.Long).ToArray();
        result.offsetX = (int) source.GetLong("offsetX");
        result.offsetY = (int) source.GetLong("offsetY");
        foreach (JSONValue rowJson in source.GetArray("rows"))
        {
            var row = new Row();
            foreach (JSONValue item in rowJson.Array)
            {
                row.items.Add((ItemKind) Enum.Parse(typeof (ItemKind), item.Str));
            }
            result.rows.Add(row);
            // The column count is the widest row, and shorter rows are not padded. Rows of 4, 6
            // and 5 items give 6 columns and 3 rows.
            result.numberOfColumns = Math.Max(result.numberOfColumns, row.items.Count);
        }
        result.numberOfRows = result.rows.Count;
        return result;
    }

    int Count(ItemKind kind)
    {
        // Counts matching items over all rows. Two rows holding one Cake each give 2.
        return rows.Sum(row => row.items.Count(item => item == kind));
    }

    public override int GetTotalNoOfCreme() { return Count(ItemKind.Creme1); }
    public override int GetTotalNoOfCakes() { return Count(ItemKind.Cake); }
    public override int GetTotalNoOfChangelings() { return Count(ItemKind.AnyChangeling); }
    public override int GetTotalNoOfMovingJellies() { return Count(ItemKind.MovingJelly); }
}

public class CampaignLevelIndex
{
    public Campaign campaign;
    public int levelIndex;

    public CampaignLevelIndex(Campaign campaign, int levelIndex)
    {
        this.campaign = campaign;
        this.levelIndex = levelIndex;
    }

    /// <summary>
    /// Null when there is no such level.
    /// </summary>
    public static CampaignLevelIndex ConstructCorrectLevelIndex(Campaign campaign, int levelIndex)
    {
        // The lookup runs with logging off, so asking about a missing level only returns null.
        if (The.campaigns.GetLevelByIndex(campaign, levelIndex, false) == null)
        {
            return null;
        }
        return new CampaignLevelIndex(campaign, levelIndex);
    }

    /// <summary>
    /// The level before; before a campaign's first level comes the last level of the campaign
    /// before it. The very first level gets index 0 of its own campaign, which holds no level.
    /// </summary>
    public static CampaignLevelIndex GetPrevLevelIndex(Campaign campaign, int levelIndex)
    {
        // IndexOf gives -1 for a campaign missing from the order. That case, like the first
        // campaign, falls into the simple decrement.
        int at = The.campaigns.order.IndexOf(campaign);
        if (levelIndex > 1 || at < 1)
        {
            return new CampaignLevelIndex(campaign, levelIndex - 1);
        }
        Campaign prev = The.campaigns.order[at - 1];
        // With the order Meadow, Desert, level Desert 1 goes back to Meadow at Meadow's level
        // count, for example Meadow 3. If Meadow has no levels, the result is Meadow 0.
        return new CampaignLevelIndex(prev, The.campaigns.GetLevelCount(prev));
    }

    public static CampaignLevelIndex ConvertLevelConfig(LevelConfigAbstract level)
    {
        return new CampaignLevelIndex(level.Campaign, level.Index);
    }

    /// <summary>
    /// The levels of earlier campaigns plus this index.
    /// </summary>
    public int GetTotalIndex()
    {
        // Sums the level counts of the campaigns before this one, then adds the index. With Meadow
        // 3 and Desert 2, Desert 2 gives 5. A campaign missing from the order sums every campaign.
        return The.campaigns.order.TakeWhile(c => c != campaign).Sum(c => The.campaigns.GetLevelCount(c)) + levelIndex;
    }

    public override string ToString()
    {
        return campaign + " " + levelIndex;
    }
}

public class LevelProgress
{
    /// <summary>
    /// Unix seconds; 0 = never completed.
    /// </summary>
    public long completionTime;
    public int score;
    public int keys;
    public bool unlocked;
}

/// <summary>
/// The player's progress per level.
/// </summary>
public static class ProgressLogic
{
    /// <summary>
    /// A missing key means no progress: GetLevelProgress returns null, and the getters below read
    /// that as 0 keys, not completed and not unlocked.
    /// </summary>
    public static readonly Dictionary<(Campaign, int), LevelProgress> levels = new Dictionary<(Campaign, int), LevelProgress>();

    public static LevelProgress GetLevelProgress(Campaign campaign, int index)
    {
        LevelProgress progress;
        return levels.TryGetValue((campaign, index), out progress) ? progress : null;
    }

    public static int GetStars(LevelConfigAbstract level, int score)
    {
        if (level == null)
        {
            return 0;
        }
        // Counts the thresholds the score reaches, skipping zero or negative ones. Thresholds
        // 1000, 2000 and 3000 with a score of 2500 give 2 stars.
        return level.starScores.Count(s => s > 0 && score >= s);
    }

    public static int GetTotalStars()
    {
        // An entry whose level no longer exists gets a null level here and adds 0 stars.
        return levels.Sum(p => GetStars(The.campaigns.GetLevelByIndex(p.Key.Item1, p.Key.Item2, false), p.Value.score));
    }

    public static int GetKeys(Campaign campaign, int index)
    {
        LevelProgress progress = GetLevelProgress(campaign, index);
        return progress != null ? progress.keys : 0;
    }

    static bool IsCompleted(Campaign campaign, int index)
    {
        LevelProgress progress = GetLevelProgress(campaign, index);
        return progress != null && progress.completionTime != 0;
    }

    public static bool IsLevelCompleted(LevelConfigAbstract level)
    {
        return IsCompleted(level.Campaign, level.Index);
    }

    public static bool IsLevelUnlocked(LevelConfigAbstract level)
    {
        LevelProgress progress = GetLevelProgress(level.Campaign, level.Index);
        return progress != null && progress.unlocked;
    }

    /// <summary>
    /// The level to play next: not completed, and open to play without requirements.
    /// </summary>
    public static bool IsLevelCurrent(LevelConfigAbstract level)
    {
        return !IsLevelCompleted(level) && GetLevelUnlockState(level) == UnlockState.Unlocked;
    }

    public static UnlockState GetLevelUnlockState(LevelConfigAbstract level)
    {
        CampaignLevelIndex prev = CampaignLevelIndex.GetPrevLevelIndex(level.Campaign, level.Index);
        // The first level's previous index points at index 0, which holds no level, so this check
        // passes. Requirements are looked at only after the level before is completed.
        if (The.campaigns.GetLevelByIndex(prev.campaign, prev.levelIndex, false) != null && !IsCompleted(prev.campaign, prev.levelIndex))
        {
            return UnlockState.Locked;
        }
        // Only a level without requirements returns Unlocked. So IsLevelCurrent is never true for
        // a level that has requirements, even after it is unlocked.
        if (level.requirements.IsEmpty())
        {
            return UnlockState.Unlocked;
        }
        if (IsLevelUnlocked(level))
        {
            return UnlockState.RequirementsMetUnlocked;
        }
        // The requirements are tested against the level itself to choose between RequirementsMet
        // and RequirementsNotMet.
        return level.requirements.Fits(level) ? UnlockState.RequirementsMet : UnlockState.RequirementsNotMet;
    }

    /// <summary>
    /// The best score of the level being played.
    /// </summary>
    public static int GetLeaderboardScore()
    {
        LevelProgress progress = GetLevelProgress(The.levelAbstract.Campaign, The.levelAbstract.Index);
        return progress != null ? progress.score : 0;
    }
}
