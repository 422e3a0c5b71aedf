/*
 * Tests the JSON messages exchanged with the game server and the save journal kept in prefs.
 * Messages are turned to text with Serialize and read back with their type's Deserialize. The
 * tests check fields, the "_t" type tag, request urls, defaults left out, null list entries, "+"
 * prefixed number keys and unknown enum names. Logged swaps Console.Out for a StringWriter while
 * an action runs, catching what the Debug stub prints, so enum errors can be counted. The journal
 * tests write through Prefs and call PlayerPrefs.Reload between reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class MessageTests : SceneTest
{
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // finally restores the real console even when the action throws, so later output is not
        // lost.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void SignInRequestEncodings()
    {
        var device = new DeviceAuthRequest("u1", "ANDROID");
        // A device request with no data serialises data as an empty string, and its url is fixed.
        Assert.Equal("{\"_t\":\"DeviceAuthRequest\",\"partner\":\"ANDROID\",\"data\":\"\",\"uid\":\"u1\"}", device.Serialize());
        Assert.Equal("account/deviceauth", device.url);

        var fb = new FbAuthRequest("u2", "fb", "d", "g");
        // The "fb" argument does not appear in the JSON, which holds data, uid and game only.
        Assert.Equal("{\"_t\":\"FbAuthRequest\",\"data\":\"d\",\"uid\":\"u2\",\"game\":\"g\"}", fb.Serialize());
        Assert.Equal("account/fb", fb.url);

        Prefs.SetString(PrefsKind.login, "me@example.org");
        Prefs.SetString(PrefsKind.password, "secret");
        // The email and password sent come from Prefs, not from the constructor's arguments.
        var withData = new AuthRequestWithData("u3", "email", "x");
        JsonObject sent = JsonObject.Parse(withData.Serialize());
        Assert.Equal("me@example.org", sent.GetString("email"));
        Assert.Equal("secret", sent.GetString("password"));
        Assert.Equal("account/email", withData.url);
        AuthRequestWithData decoded = AuthRequestWithData.Deserialize(withData.Serialize());
        Assert.Equal("u3", decoded.uid);
        // Read back, the url is only "account/": the partner that ended it is not restored from
        // the JSON.
        Assert.Equal("account/", decoded.url);
        Assert.EndsWith("Data: x", withData.ToString());
    }

    [Fact]
    public void PlainMessagesRoundTripWithDefaultsLeftOut()
    {
        // 9000000000 is above int's limit of 2147483647, so secondsTillNext must round-trip as a
        // long; balance 0 checks that a left-out default reads back as 0.
        var w = W.Deserialize(new W { type = "life", balance = 0, secondsTillNext = 9000000000L }.Serialize());
        Assert.Equal(("life", 0, 9000000000L), (w.type, w.balance, w.secondsTillNext));
        // With all fields at their defaults, only the type tag is written.
        Assert.Equal("{\"_t\":\"W\"}", new W().Serialize());

        var payment = Payment.Deserialize(new Payment { status = "ok", id = 1234567890123L }.Serialize());
        // Unset fields come back as null and 0.
        Assert.Equal(("ok", null, 0L, 1234567890123L), (payment.status, payment.type, payment.time, payment.id));

        var error = ErrorRequest.Deserialize(new ErrorRequest(404, "missing").Serialize());
        Assert.Equal("Code: 404, Error: missing", new ErrorException(error).ToString());
        // A missing code reads as 0.
        Assert.Equal("Code: 0, Error: oops", ErrorException.Deserialize("{\"error\":\"oops\"}").ToString());
        // Text that is not JSON gives null rather than an exception.
        Assert.Null(ErrorRequest.Deserialize("not json"));
    }

    [Fact]
    public void ListsKeepNullEntriesAndPlusKeysParse()
    {
        var friends = new GetFriendsResponse { friends = new List<FriendInfo> { new FriendInfo { uid = "a", online = true }, null } };
        var back = GetFriendsResponse.Deserialize(friends.Serialize());
        Assert.Equal("a", back.friends[0].uid);
        Assert.True(back.friends[0].online);
        // A null list entry survives the round trip as null.
        Assert.Null(back.friends[1]);

        var patch = new LevelConfigPatchResponse { patchVersion = 3, levels = new List<LevelConfigPatch> { new LevelConfigPatch { campaign = Campaign.Desert, index = 2, requirements = new LevelRequirements { keys = 4 } }, null } };
        var patchBack = LevelConfigPatchResponse.Deserialize(patch.Serialize());
        Assert.Equal(Campaign.Desert, patchBack.levels[0].campaign);
        Assert.True(patchBack.levels[0].requirements.IsEqual(new LevelRequirements { keys = 4 }));
        Assert.Null(patchBack.levels[1]);

        // The key "+2" reads as level 2, and key 5 still reads back after serialising again.
        var stars = GetStarsResponse.Deserialize("{\"stars\":{\"Meadow\":{\"+2\":3,\"5\":1}}}");
        Assert.Equal(3, stars.stars[Campaign.Meadow][2]);
        Assert.Equal(1, GetStarsResponse.Deserialize(stars.Serialize()).stars[Campaign.Meadow][5]);

        var status = LevelsStatus.Deserialize("{\"levels\":{\"Desert\":{\"lastLevel\":4,\"levelScores\":{\"+4\":900}}}}");
        Assert.Equal(4, status.levels[Campaign.Desert].lastLevel);
        Assert.Equal(900, status.levels[Campaign.Desert].levelScores[4]);
    }

    [Fact]
    public void UnknownEnumNamesFallBackOrAreSkippedAndLogged()
    {
        // Declared outside and set to null first, since the compiler cannot see that the delegate
        // assigns them.
        CustomPrice price = null;
        SpecialEvent special = null;
        ChallengeEvent challenge = null;
        FriendInfo friend = null;
        LevelsStatus status = null;
        GetStarsResponse stars = null;
        string log = Logged(delegate
        {
            price = CustomPrice.Deserialize("{\"originProductId\":\"Nope\",\"targetProductId\":\"\\\\u004eone\",\"startTo\":5}");
            special = SpecialEvent.Deserialize("{\"eventType\":\"Nope\"}");
            challenge = ChallengeEvent.Deserialize("{\"rewardType\":\"Nope\",\"eventType\":\"\\\\u0053ALE_POPUP\",\"levels\":3}");
            friend = FriendInfo.Deserialize("{\"requestData\":{\"Nope\":1,\"LIFE\":7,\"Gone\":2}}");
            status = LevelsStatus.Deserialize("{\"levels\":{\"Nope\":{},\"Gone\":{},\"Desert\":{\"lastLevel\":2}}}");
            stars = GetStarsResponse.Deserialize("{\"stars\":{\"Nope\":{\"1\":3},\"Gone\":{\"1\":2}}}");
        });
        // Unknown product names fall back to PurchaseKind.None while startTo still parses.
        Assert.Equal((PurchaseKind.None, PurchaseKind.None, 5L), (price.originProductId, price.targetProductId, price.startTo));
        Assert.Equal(SpecialEventType.SALE_POPUP, special.eventType);
        Assert.Equal((RewardType.RUBIES, 3), (challenge.rewardType, challenge.levels));
        // An unknown dictionary key is skipped and the rest of the entries kept.
        Assert.Equal(new Dictionary<GiftType, long> { { GiftType.LIFE, 7 } }, friend.requestData);
        Assert.Equal(new[] { Campaign.Desert }, status.levels.Keys);
        // The unknown campaign keys are dropped, leaving the table empty.
        Assert.Empty(stars.stars);
        // Counts "Enum parse error" over all six parses; Split gives one more piece than there are
        // matches, hence the - 1.
        Assert.Equal(9, log.Split("Enum parse error").Length - 1);
    }

    [Fact]
    public void EventsRoundTripUnderTheirOwnType()
    {
        // cooldownHours and a startTo above int's range must both come back unchanged.
        var sale = SaleEvent.Deserialize(new SaleEvent { id = 7, offerData = "o", cooldownHours = 2, startTo = 1700000000000L }.Serialize());
        Assert.Equal((7L, "o", 2, 1700000000000L), (sale.id, sale.offerData, sale.cooldownHours, sale.startTo));
        var challenge = new ChallengeEvent { rewardAmount = 30 };
        Assert.Contains("\"_t\":\"ChallengeEvent\"", challenge.Serialize());
        // Called through SpecialEvent, SerializeJson writes the SpecialEvent tag, while Serialize
        // on the ChallengeEvent writes ChallengeEvent.
        Assert.Contains("\"_t\":\"SpecialEvent\"", ((SpecialEvent) challenge).SerializeJson().ToString());
        Assert.Equal(30, ChallengeEvent.Deserialize(challenge.Serialize()).rewardAmount);
        Assert.Equal(PurchaseKind.None, CustomPrice.Deserialize(new CustomPrice().Serialize()).targetProductId);
    }

    [Fact]
    public void GameUpdateCarriesEachStatKind()
    {
        Setup<AndroidPlayStoreLegacy>();
        // Three stat kinds and a null; each stat keeps its own _t tag and the null stays null in
        // the stats array.
        var update = new GameUpdate(new List<GameStat> { new ErrorEvent("crash", "log", "trace"), new GameInit("t", "l", "r", 3, "English", "p"), new GameStolenStat("d"), null }, "c");
        JsonObject json = JsonObject.Parse(update.Serialize());
        var types = new List<string>();
        foreach (JSONValue stat in json.GetArray("stats"))
        {
            // Obj is null for a JSON null entry.
            types.Add(stat.Obj == null ? null : stat.Obj.GetString("_t"));
        }
        Assert.Equal(new[] { "ErrorEvent", "GameInit", "GameStolenStat", null }, types);
        Assert.Equal("c", json.GetString("clientid"));
        Assert.Null(new GameStat("x").url);
    }

    [Fact]
    public void SaveJournalSurvivesANewStart()
    {
        SaveTransactions journal = SaveTransactions.Create();
        Assert.Empty(journal.transactions);
        // StartTransaction returns the new entry's number, and consecutive starts are expected to
        // number 1 apart.
        int first = journal.StartTransaction(new SaveTransaction { LocalSaveHash = "h1" });
        int second = journal.StartTransaction(new SaveTransaction { LocalSaveHash = "h2" });
        Assert.Equal(first + 1, second);

        // After PlayerPrefs.Reload, a fresh Create must still find both hashes.
        PlayerPrefs.Reload();
        SaveTransactions reloaded = SaveTransactions.Create();
        Assert.True(reloaded.HasHash("h1") && reloaded.HasHash("h2"));
        // FinishTransaction stores the change at once, so a new Create no longer has h1.
        reloaded.FinishTransaction(first);
        Assert.False(SaveTransactions.Create().HasHash("h1"));
        // Numbering goes on after second rather than restarting, even though first was finished.
        Assert.Equal(second + 1, SaveTransactions.Create().StartTransaction(new SaveTransaction()));
    }

    [Fact]
    public void BrokenJournalGivesAnEmptyOne()
    {
        // Text that is not JSON, and keys "1" and "+1" that both name transaction 1, each make
        // Create start empty rather than keep either entry.
        foreach (string stored in new[] { "not json", "{\"transactions\":{\"1\":{},\"+1\":{}}}" })
        {
            Prefs.SetString(PrefsKind.SaveTransactions, stored);
            SaveTransactions journal = SaveTransactions.Create();
            Assert.Empty(journal.transactions);
            Assert.False(journal.HasHash("h1"));
        }
    }
}
