/*
 * Tests FriendInfo: gift-request timers read from requestData as Unix seconds, and full names that
 * drop a part reading "Null" and prefer a server response's first name. It also tests extra friend
 * data fetched from the server and cached per friend unless forced, merging with the unknown user,
 * stars summed from level scores, and photo loading. The server field's Answer and Requests give
 * canned replies and let the tests count the requests made. PhotoTarget supplies an inactive
 * loading object and a UITexture. The photo tests check the fitted size, or the UnknownFace
 * fallback when no image arrives.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests : SceneTest
{
    static FriendInfo WithRequestTime(long unixSeconds, bool deny = false)
    {
        // Builds the friend from JSON, so requestData holds the LIFE request time exactly as
        // given, in Unix seconds, with DenyRequest set as asked.
        return FriendInfo.Deserialize("{\"uid\":\"f\",\"requestData\":{\"LIFE\":" + unixSeconds + "},\"DenyRequest\":" + (deny ? "true" : "false") + "}");
    }

    [Fact]
    public void GiftRequestTimers()
    {
        FriendInfo waiting = WithRequestTime(Utils.GetUnixTime(null) + 90);
        // A request time 90 s ahead leaves a timer just under 90 s; the lower bound of 85 allows
        // for time passing between the two clock reads.
        Assert.InRange(waiting.GetRequestTypeTimer(GiftType.LIFE), 85f, 90f);
        Assert.False(waiting.CanRequest(GiftType.LIFE));
        Assert.False(waiting.CanGiftBeReceived());

        FriendInfo past = WithRequestTime(Utils.GetUnixTime(null) - 90);
        // A time already past gives a timer of exactly 0, not a negative value, and receiving is
        // then allowed.
        Assert.Equal(0f, past.GetRequestTypeTimer(GiftType.LIFE));
        Assert.True(past.CanGiftBeReceived());

        // DenyRequest blocks a request even though a request time of 0 lies long in the past.
        Assert.False(WithRequestTime(0, deny: true).CanRequest(GiftType.LIFE));
    }

    [Fact]
    public void NamesSkipNullParts()
    {
        var friend = new FriendInfo { name = "Null", lastName = "Smith" };
        // A part whose text is "Null" is left out, so only the last name remains, with no leading
        // space.
        Assert.Equal("Smith", friend.GetFullName());
        friend.friendInfoResponse = new FriendInfoResponse { name = "Ann", lastName = "Other" };
        // The response's first name takes over, while the last name still comes from the
        // FriendInfo itself.
        Assert.Equal("Ann Smith", friend.GetFullName());
        Assert.Equal("Ann", new FriendInfo(new OpponentInfoResponse { name = "Ann", photo = "p", rating = 12 }).GetName());

        var fromOpponent = new FriendInfo(new OpponentInfoResponse { name = "Bo", rating = 12 });
        Assert.Equal((12, "Bo"), (fromOpponent.friendInfoResponse.rating, fromOpponent.friendInfoResponse.name));
        var checkedFriend = new FriendInfo { name = "Cy", lastName = "D" };
        checkedFriend.friendInfoResponse = new FriendInfoResponse();
        // CheckFriendInfoResponse fills the empty response's names from the FriendInfo's own.
        checkedFriend.CheckFriendInfoResponse();
        Assert.Equal(("Cy", "D"), (checkedFriend.friendInfoResponse.name, checkedFriend.friendInfoResponse.lastName));
    }

    [Fact]
    public void AdditionalDataComesFromTheServerThenFromTheCache()
    {
        Setup<AndroidPlayStoreLegacy>();
        server.Answer("friends/info", "{\"name\":\"Eve\",\"rating\":7,\"campaigns\":{\"levels\":{\"Meadow\":{\"levelScores\":{\"1\":3000}}}}}");
        var friend = new FriendInfo { uid = "f1" };
        var answers = new List<FriendInfoResponse>();
        friend.GetAdditionalData((response, f) => answers.Add(response));
        friend.GetAdditionalData((response, f) => answers.Add(response));
        // The second unforced call is served from the cache, so only one request reaches the
        // server.
        Assert.Single(server.Requests);
        Assert.Contains("\"uid\":\"f1\"", server.Requests[0].body);
        friend.GetAdditionalData((response, f) => answers.Add(response), forced: true);
        Assert.Equal(2, server.Requests.Count);
        // The forced call sends a second request, and all three calls still answer their callback.
        Assert.Equal(3, answers.Count);
        Assert.Equal(("Eve", 7), (answers[0].name, answers[0].rating));
        // The cached answer is the same object, not a fresh parse.
        Assert.Same(answers[0], answers[1]);
        // Stars come from the fetched campaigns: the Meadow level-1 score of 3000 counts as 3
        // stars.
        Assert.Equal(3, friend.GetTotalStars());

        // Starts non-null so that Assert.Null proves the callback ran and passed null; the unknown
        // user also sends no request.
        FriendInfoResponse empty = new FriendInfoResponse();
        FriendInfo.GetUnknownUser().GetAdditionalData((response, f) => empty = response);
        Assert.Null(empty);
        Assert.Equal(2, server.Requests.Count);
    }

    [Fact]
    public void MergeAndScores()
    {
        FriendInfo unknown = FriendInfo.GetUnknownUser("u");
        var refreshed = new FriendInfo { uid = "u" };
        refreshed.Merge(unknown);
        Assert.Equal("Unknown friend", refreshed.GetName());
        var target = PhotoTarget();
        refreshed.photo = server.url + "never.png";
        // The photo URL was never answered by the server, yet the test expects no request at all
        // and a texture set anyway once the friend has merged the unknown user.
        refreshed.GetPhoto(target.loading, target.texture.gameObject);
        Assert.Empty(server.Requests);
        Assert.NotNull(target.texture.mainTexture);
        refreshed.AddScore(Campaign.Desert, 1, 2500);
        refreshed.AddScore(Campaign.Desert, 2, 0);
        // 2500 on Desert level 1 counts as 2 stars and the score of 0 on level 2 adds none.
        Assert.Equal(2, refreshed.GetTotalStars());

        FriendInfo admin = FriendInfo.GetAdministratorUser();
        Assert.Equal(("Administrator", ""), (admin.GetName(), admin.uid));
        // Given a uid and a name, the administrator's full name is just that name.
        Assert.Equal("Boss", FriendInfo.GetAdministratorUser("a", "Boss").GetFullName());
    }

    static (GameObject loading, UITexture texture) PhotoTarget()
    {
        var loading = new GameObject("Loading");
        // Starts inactive; the photo test expects it inactive again after loading.
        loading.SetActive(false);
        return (loading, new GameObject("Photo").AddComponent<UITexture>());
    }

    [Fact]
    public void PhotoIsDownloadedAndFitted()
    {
        // 33 bytes: the PNG signature and a 13-byte IHDR chunk with a zero checksum; width and
        // height go big-endian at offsets 16 and 20, where the format puts them, and no pixel data
        // follows.
        var png = new byte[33];
        new byte[] { 0x89, (byte) 'P', (byte) 'N', (byte) 'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte) 'I', (byte) 'H', (byte) 'D', (byte) 'R' }.CopyTo(png, 0);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), 200);
        BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), 100);
        server.Answer("face.png", png);
        var target = PhotoTarget();

        new FriendInfo { photo = server.url + "face.png" }.GetPhoto(target.loading, target.texture.gameObject);
        // The 200 by 100 image keeps its full width in the texture but is shown at 100 by 50,
        // halved to keep the 2:1 ratio.
        Assert.Equal((200, 100, 50), (target.texture.mainTexture.width, target.texture.width, target.texture.height));
        Assert.False(target.loading.activeSelf);
    }

    [Fact]
    public void MissingBadOrFailedPhotoGivesTheFallbackFace()
    {
        string closed;
        // A server disposed right away leaves a URL whose request is expected to fail.
        using (var gone = new GameServerStub())
        {
            closed = gone.url + "face.png";
        }
        // No photo at all, an ftp URL and a failed download must each end with the UnknownFace
        // texture shown at 100 by 100.
        foreach (string photo in new[] { null, "ftp://example.org/a.png", closed })
        {
            var target = PhotoTarget();
            new FriendInfo { photo = photo }.GetPhoto(target.loading, target.texture.gameObject, MonsterKind.None);
            Assert.Equal(PrefabLibrary.GetFace("UnknownFace").width, target.texture.mainTexture.width);
            Assert.Equal((100, 100), (target.texture.width, target.texture.height));
        }
    }
}
