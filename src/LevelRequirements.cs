/*
 * Describes what unlocks a level (rubies held, hours waited after the previous level's completion,
 * keys, or total stars) and checks the player against it. Fits passes when no requirement is set,
 * or when any single positive requirement is met, so the four act as alternatives rather than all
 * being needed together. The checks read live state from ProgressLogic, Wealth and the current
 * Unix time. The artifact, friends and VIP queries always answer false, None or 0. SerializeJson
 * leaves out zero fields.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;


[Serializable]
public class LevelRequirements
{
    public int ruby;
    public int hours;
    public int keys;
    public int stars;

    public LevelRequirements()
    { }

    public static LevelRequirements Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static LevelRequirements DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        LevelRequirements instance = new LevelRequirements();
        instance.ruby = (int)source.GetLong("ruby");
        instance.hours = (int)source.GetLong("hours");
        instance.keys = (int)source.GetLong("keys");
        instance.stars = (int)source.GetLong("stars");
        return instance;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", "LevelRequirements");
        if (ruby != 0) json.Add("ruby", ruby);
        if (hours != 0) json.Add("hours", hours);
        if (keys != 0) json.Add("keys", keys);
        if (stars != 0) json.Add("stars", stars);
        return json;
    }


    public bool IsKeys()
    {
        return keys > 0;
    }

    public bool IsArtifact()
    {
        return false;
    }

    public ArtifactKind GetArtifact()
    {
        return ArtifactKind.None;
    }

    public bool IsFriends()
    {
        return false;
    }

    public int GetFriends()
    {
        return 0;
    }

    public int GetKeys()
    {
        return keys;
    }

    public bool IsRuby()
    {
        return ruby > 0;
    }

    public int GetRuby()
    {
        return ruby;
    }

    public bool IsStars()
    {
        return stars > 0;
    }

    public int GetStars()
    {
        return stars;
    }

    public bool IsTime()
    {
        return hours > 0;
    }

    public long GetTime(Campaign campaign, int index)
    {
        // The wait is counted from the completion of the level before (campaign, index), not from
        // the level itself.
        CampaignLevelIndex prevLevelIndex = CampaignLevelIndex.GetPrevLevelIndex(campaign, index);
        LevelProgress levelProgress = ProgressLogic.GetLevelProgress(prevLevelIndex.campaign, prevLevelIndex.levelIndex);
        // A 0 result means there is no unlock time yet, and FitsTime treats that as not fitting.
        if (levelProgress == null)
        {
            return 0;
        }
        if (levelProgress.completionTime == 0)
        {
            return 0;
        }
        // The result is completionTime plus hours times 3600. For example, hours 2 and
        // completionTime 1000 give 1000 + 7200 = 8200.
        int seconds = hours * 60 * 60;
        return levelProgress.completionTime + seconds;
    }

    public bool IsVip()
    {
        return false;
    }

    public bool Fits(Campaign campaign, int index)
    {
        // Only requirements with a positive amount are checked. For example, with ruby 50 and
        // stars 30, a player holding 40 rubies and 35 stars fits because the stars branch passes.
        return IsEmpty() || (IsTime() && FitsTime(campaign, index)) || (IsRuby() && FitsRuby()) || (IsKeys() && FitsKeys(campaign, index)) || (IsStars() && FitsStars());
    }

    public bool Fits(LevelConfigAbstract level)
    {
        return Fits(level.Campaign, level.Index);
    }

    public bool Fits(Campaign campaign)
    {
        // A check for a whole campaign is made as a check for its level index 1.
        return Fits(campaign, 1);
    }

    public bool FitsStars()
    {
        return ProgressLogic.GetTotalStars() >= stars;
    }

    public bool FitsKeys(Campaign currentCampaign, int index)
    {
        return ProgressLogic.GetKeys(currentCampaign, index) >= GetKeys();
    }

    public bool FitsRuby()
    {
        return Wealth.Get(WealthType.RUBIES) >= GetRuby();
    }

    public bool FitsTime(Campaign campaign, int index)
    {
        long time = GetTime(campaign, index);
        // The current time must be strictly past the unlock time, and a 0 from GetTime never fits.
        return time != 0 && Utils.GetUnixTime(null) > time;
    }

    public override string ToString()
    {
        return string.Format("Ruby: {0}, Hours: {1}, Keys: {2}, Stars: {3}", ruby, hours, keys, stars);
    }

    public bool IsEmpty()
    {
        return !IsRuby() && !IsTime() && !IsStars() && !IsKeys();
    }

    public bool FitsArtifact(Campaign campaign)
    {
        return false;
    }

    public bool FitsVip(Campaign campaign, int index)
    {
        return false;
    }

    public bool FitsFriends()
    {
        return false;
    }

    public bool IsEqual(LevelRequirements other)
    {
        // Only the four amounts are compared, and other must not be null.
        return ruby == other.ruby
               && keys == other.keys
               && stars == other.stars
               && hours == other.hours;
    }
}
