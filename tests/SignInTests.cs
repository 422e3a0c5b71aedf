/*
 * Drives the Android sign-in paths and the request helpers against the test server, then inspects
 * what was posted. Body finds the one recorded request for a path and parses its JSON body; Single
 * makes it fail if none or several were sent. Tests set static state such as
 * LeaderboardAchievementService.player, Auth flags and The.setup switches around Setup. They then
 * read back Auth and the server's request log.
 */
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class SignInTests : SceneTest
{
    JsonObject Body(string path)
    {
        return JsonObject.Parse(server.Requests.Single(r => r.path == path).body);
    }

    [Fact]
    public void GameServiceSignIn()
    {
        // The scripted reply's loginToken is what ends up in Auth.currentAuth.
        server.Answer("account/deviceauth", "{\"loginToken\":\"g-token\"}");
        LeaderboardAchievementService.player = "player-7";
        AndroidPlayStore store = Setup<AndroidPlayStore>(Flag.AUTHORIZE_BY_GOOGLE);
        // Stepping the host once lets the components added by Setup start and send the sign-in
        // request before its body is read.
        Host.Step();

        JsonObject body = Body("account/deviceauth");
        Assert.Equal("player-7", body.GetString("uid"));
        Assert.Equal("ANDROID", body.GetString("partner"));
        Assert.Equal("", body.GetString("data"));
        Assert.Equal("g-token", Auth.currentAuth.loginToken);
        Assert.True(Auth.authorized && Auth.ready);
        Assert.Equal("player-7", store.GetClientId());
    }

    [Fact]
    public void GameServiceRefusedOrAuthOffPostsNothing()
    {
        // With no game-service player, Auth still marks Auth.ready, so the game can go on without
        // signing in.
        LeaderboardAchievementService.player = null;
        AndroidPlayStore store = Setup<AndroidPlayStore>(Flag.AUTHORIZE_BY_GOOGLE);
        store.Auth("x");
        Assert.True(Auth.ready);

        Auth.ready = false;
        LeaderboardAchievementService.player = "player-7";
        // With auth switched off, no request is built and nothing is posted, yet Auth.ready is
        // still set and currentAuth stays null.
        The.setup.authEnabled = false;
        store.Auth("x");
        Assert.Null(store.GetAuthRequest());
        Assert.True(Auth.ready);
        Assert.Empty(server.Requests);
        Assert.Null(Auth.currentAuth);
    }

    [Fact]
    public void AdvertisingIdSignIn()
    {
        server.Answer("account/googleadid", "{\"loginToken\":\"ad-token\"}");
        // A save transaction started before sign-in must still be known by its hash afterwards.
        new SaveTransactions().StartTransaction(new SaveTransaction { LocalSaveHash = "h1" });
        AndroidPlayStore store = Setup<AndroidPlayStore>();
        string adId = null;
        // The advertising id is captured here so it can be compared with the posted uid and with
        // the client id.
        GCMBridge.GetGoogleAdId(id => adId = id);
        store.Auth("x");

        Assert.True(Integration.saveReady && Auth.authorized);
        JsonObject body = Body("account/googleadid");
        Assert.Equal("AuthRequest", body.GetString("_t"));
        Assert.Equal(adId, body.GetString("uid"));
        Assert.Equal("ad-token", Auth.currentAuth.loginToken);
        Assert.True(OnlineSaves.saveTransactions.HasHash("h1"));
        Assert.Equal(adId, store.GetClientId());
    }

    [Fact]
    public void SavedPartnerLoginSkipsAdvertisingIdPost()
    {
        // A stored partner login makes Auth post nothing, yet a client id is still available.
        Prefs.SetString(PrefsKind.login, "me@example.org");
        AndroidPlayStore store = Setup<AndroidPlayStore>();
        store.Auth("x");
        Assert.Empty(server.Requests);
        Assert.NotNull(store.GetClientId());
    }

    [Fact]
    public void LegacySignInWithDeviceId()
    {
        // The legacy store signs in on Init and sends the device's unique identifier as uid.
        Setup<AndroidPlayStoreLegacy>().Init("x");
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Body("account/deviceauth").GetString("uid"));
    }

    [Fact]
    public void Leaderboards()
    {
        LeaderboardAchievementService.player = null;
        AndroidPlayStore store = Setup<AndroidPlayStore>(Flag.AUTHORIZE_BY_GOOGLE);
        store.Auth("x");
        // Leaderboards are enabled only after an Auth call made while a game-service player is
        // set.
        Assert.False(store.EnabledLeaderboards());
        LeaderboardAchievementService.player = "player-7";
        store.Auth("x");
        Assert.True(store.EnabledLeaderboards());

        store.ShowLeaderboard(Campaign.Desert, 2);
        Assert.Equal(LeaderboardAchievementService.instance.GetLeaderboardId("Desert", 2), LeaderboardAchievementService.shownLeaderboard);

        The.levelAbstract = The.campaigns.GetLevelByIndex(Campaign.Meadow, 2);
        ProgressLogic.levels[(Campaign.Meadow, 2)] = new LevelProgress { score = 3210 };
        string board = LeaderboardAchievementService.instance.GetLeaderboardId("Meadow", 2);
        LeaderboardAchievementService.scores.Clear();
        // A share type cast from 7 submits no score, while Win submits the current level's stored
        // score to that level's board.
        store.CallStreamPublish(new ShareObject { type = (ShareActionTypes) 7 }, false);
        Assert.Empty(LeaderboardAchievementService.scores);
        store.CallStreamPublish(new ShareObject { type = ShareActionTypes.Win }, false);
        Assert.Equal(3210, LeaderboardAchievementService.scores[board]);
    }

    [Fact]
    public void ReferralIsPostedSignedIn()
    {
        Setup<AndroidPlayStoreLegacy>();
        Auth.currentAuth = new AuthData { loginToken = "L" };
        ReferralRequest.ReportRefererRequest("friend-1");

        var request = server.Requests.Single();
        Assert.Equal("integration/referral", request.path);
        // The body is compared as an exact string, so both field order and the _t type tag matter.
        // The login header carries the token from Auth.currentAuth.
        Assert.Equal("{\"_t\":\"ReferralRequest\",\"uid\":\"friend-1\"}", request.body);
        Assert.Equal("L", request.headers["login"]);
    }

    [Fact]
    public void SignedInRequestsReachTheirPaths()
    {
        Setup<AndroidPlayStoreLegacy>();
        // Without Auth.currentAuth, CreateRequest returns null instead of a request.
        Assert.Null(RegisterGCMRequest.CreateRequest("c1"));

        Auth.currentAuth = new AuthData { loginToken = "L" };
        Server.SendPostRequest(RegisterGCMRequest.CreateRequest("c1"), r => { });
        Server.SendPostRequest(UpdateDataRequest.GetUpdateDataRequest("save"), r => { });

        Assert.Equal("c1", Body("gcm/registerv2").GetString("clientId"));
        Assert.Equal("UNKNOWN", Body("gcm/registerv2").GetString("platform"));
        Assert.Equal("save", Body("account/updateData").GetString("data"));
        // Every signed-in request carries the login token in its header.
        Assert.All(server.Requests, r => Assert.Equal("L", r.headers["login"]));
    }

    [Fact]
    public void StatisticsGoOutAsOneBatchWithTheClientId()
    {
        Setup<AndroidPlayStoreLegacy>();
        Host.Step();
        The.setup.statisticEnabled = true;
        The.setup.levelOfStatistic = 2;
        // A null auth makes the game-start stat report its token as "unauthorized". The
        // game-stolen stat goes out as a separate batch. Both batches carry GlobalSetup.deviceID
        // as clientid.
        GameInit.PlayerAuthorized(null, new SaveProgressState { localSaveHash = "a" }, 5, "p");
        GameStolenStat.SendGameStolen("evil.example");

        var batches = server.Requests.Where(r => r.path == "statistics").Select(r => JsonObject.Parse(r.body)).ToList();
        Assert.Equal(2, batches.Count);
        Assert.All(batches, b => Assert.Equal(GlobalSetup.deviceID, b.GetString("clientid")));
        JsonObject init = batches[0].GetArray("stats").Single().Obj;
        Assert.Equal("unauthorized", init.GetString("token"));
        Assert.Equal("game_start", init.GetString("evnt"));
        Assert.Equal("evil.example", batches[1].GetArray("stats").Single().Obj.GetString("domain"));
    }

    [Fact]
    public void StatisticsOffOrBelowTheirLevelSendNothing()
    {
        Setup<AndroidPlayStoreLegacy>();
        // Both stats are sent first with statistics not switched on here, then with
        // levelOfStatistic lowered to 1 for game start and to 0 for game stolen; level 2 sends
        // both, but none of these calls may post.
        The.setup.levelOfStatistic = 2;
        GameInit.PlayerAuthorized(null, new SaveProgressState(), 0, "p");
        GameStolenStat.SendGameStolen("d");

        The.setup.statisticEnabled = true;
        The.setup.levelOfStatistic = 1;
        GameInit.PlayerAuthorized(null, new SaveProgressState(), 0, "p");
        The.setup.levelOfStatistic = 0;
        GameStolenStat.SendGameStolen("d");

        Assert.DoesNotContain(server.Requests, r => r.path == "statistics");
    }
}
