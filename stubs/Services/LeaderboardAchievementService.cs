// Stand-in for the phone's game service (player sign-in and leaderboards): it signs in the player
// it is set to, shows and keeps scores in memory; no real service is reached.
using System;
using System.Collections.Generic;

public class LeaderboardAchievementService
{
    public static readonly LeaderboardAchievementService instance = new LeaderboardAchievementService();

    /// <summary>The player the stand-in signs in; null: sign-in fails.</summary>
    public static string player;
    public static string shownLeaderboard;
    public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
    static string signedIn;

    public static void Init(Action<bool> callback)
    {
        signedIn = player;
        callback(signedIn != null);
    }

    public static bool IsAuthenticated()
    {
        return signedIn != null;
    }

    public static string GetUserId()
    {
        return signedIn;
    }

    public static void ShowLeaderboard(string id)
    {
        shownLeaderboard = id;
    }

    /// <summary>Keeps the best score a board.</summary>
    public static void PublishScore(string campaign, int level, int score)
    {
        string id = instance.GetLeaderboardId(campaign, level);
        int best;
        if (!scores.TryGetValue(id, out best) || score > best)
        {
            scores[id] = score;
        }
    }

    public string GetLeaderboardId(string campaign, int level)
    {
        return "board_" + campaign + "_" + level;
    }
}
