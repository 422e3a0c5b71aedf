/*
 * Tracks per-campaign progress: LevelsStatus maps each Campaign to a CampaignInfo that records the
 * highest level reached and the best score per level. Both types can be rebuilt from JSON, where
 * campaign keys are enum names and level keys are numeric strings. AddScore on LevelsStatus
 * creates a campaign's entry on first use and hands the score on to that entry's AddScore.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class LevelsStatus
{
    public Dictionary<Campaign, CampaignInfo> levels = new Dictionary<Campaign, CampaignInfo>();

    public LevelsStatus()
    {
    }

    public static LevelsStatus Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static LevelsStatus DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new LevelsStatus();
        var jsonLevels = source.GetObject("levels");
        if (jsonLevels != null)
        {
            dest.levels = new Dictionary<Campaign, CampaignInfo>();
            foreach (var pair in jsonLevels)
            {
                // Empty keys fall back to Campaign.None; keys that fail to parse are skipped.
                Campaign key = Campaign.None;
                try
                {
                    var enumText = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
                    if (enumText != string.Empty)
                    {
                        key = (Campaign) Enum.Parse(typeof (Campaign), enumText);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                // Dictionary.Add throws if two keys map to the same Campaign, for example two
                // empty keys that both become None.
                var value = CampaignInfo.DeserializeJson(pair.Value.Obj);
                dest.levels.Add(key, value);
            }
        }
        return dest;
    }

    /// <summary>
    /// Missing campaigns get a fresh CampaignInfo stored in the map before the score is recorded,
    /// so the first score for a campaign is not lost.
    /// </summary>
    public void AddScore(Campaign campaign, int level, int score)
    {
        CampaignInfo info;
        if (!levels.ContainsKey(campaign))
        {
            info = new CampaignInfo();
            levels[campaign] = info;
        }
        else
        {
            info = levels[campaign];
        }
        info.AddScore(level, score);
    }
}

public class CampaignInfo
{
    public int lastLevel = 0;
    public Dictionary<int, int> levelScores = new Dictionary<int, int>();

    public CampaignInfo()
    {
    }

    public static CampaignInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static CampaignInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new CampaignInfo();
        // The long value is cast to int, so a value outside the int range wraps.
        dest.lastLevel = (int) source.GetLong("lastLevel");
        var jsonLevels = source.GetObject("levelScores");
        if (jsonLevels != null)
        {
            dest.levelScores = new Dictionary<int, int>();
            foreach (var pair in jsonLevels)
            {
                int key;
                // A leading '+' is stripped, so "+3" becomes 3. When TryParse fails the key is 0,
                // so two unparseable keys would collide in Add and throw.
                int.TryParse(pair.Key.TrimStart('+'), out key);
                int value = (int) pair.Value.Long;
                dest.levelScores.Add(key, value);
            }
        }
        return dest;
    }

    /// <summary>
    /// lastLevel only grows and a stored score only rises. Example: with {2:50}, AddScore(2,40)
    /// keeps 50 while AddScore(2,70) stores 70. AddScore(5,0) raises lastLevel to 5 but stores
    /// nothing for level 5, because 0 is not greater than the default of 0.
    /// </summary>
    public void AddScore(int level, int score)
    {
        if (level > lastLevel)
        {
            lastLevel = level;
        }
        int oldScore = 0;
        if (levelScores.ContainsKey(level))
        {
            oldScore = levelScores[level];
        }
        if (score > oldScore)
        {
            levelScores[level] = score;
        }
    }

    /// <summary>
    /// Example output for the scores {1:100}: "Last level: 1, levelScores count: 1, levelScores:
    /// 1=100  ".
    /// </summary>
    public override string ToString()
    {
        string scores = string.Empty;
        foreach (var pair in levelScores)
        {
            scores += string.Empty + pair.Key + "=" + pair.Value + "  ";
        }
        return string.Format("Last level: {0}, levelScores count: {1}, levelScores: {2}",  lastLevel, levelScores.Count, scores);
    }
}
