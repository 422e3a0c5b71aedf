/*
 * Holds one friend's profile as read from and written to JSON, plus client-only state that the
 * JSON never carries. OnDeserialized turns the per-gift Unix timestamps in requestData into
 * RealTimers, and CanRequest and GetRequestTypeTimer read those timers. GetAdditionalData fetches
 * a FriendInfoResponse through Friends once, caches it and hands it to the latest callback; the
 * name getters and GetTotalStars draw on that cached response. GetPhoto either reuses the cached
 * texture, downloads the photo URL in a coroutine or picks a fallback face, then scales the result
 * into a UITexture and/or MeshRenderer.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class FriendInfo : RequestDecoder<FriendInfo>
{
    public string uid;
    public string name;
    public string lastName;
    public string photo;
    public bool online;
    public long giftAfter;
    /// <summary>
    /// Maps each gift type to a Unix timestamp, which OnDeserialized converts with
    /// Utils.FromUnixTime to decide whether a cooldown is still running.
    /// </summary>
    public Dictionary<GiftType, long> requestData;
    internal RealTimer giftAfterTimer;
    /// <summary>
    /// Rebuilt by OnDeserialized; only gift types whose timestamp is still in the future get an
    /// entry, and a missing entry means the request is allowed.
    /// </summary>
    internal Dictionary<GiftType, RealTimer> giftTimers = new Dictionary<GiftType, RealTimer>();
    internal bool allowMessages = true;

    /// <summary>
    /// Cached photo texture; once it is set, GetPhoto applies it directly and skips any download.
    /// </summary>
    private Texture2D mTex;
    internal FriendInfoResponse friendInfoResponse;

    /// <summary>
    /// Only the most recent callback passed to GetAdditionalData is kept; each call replaces it.
    /// </summary>
    private Action<FriendInfoResponse, FriendInfo> additionalDataCallback;

    private bool denyRequest;
    
    internal bool CanInvite;

    public FriendInfo()
    {
    }

    public FriendInfo(Texture2D photoTexture)
    {
        mTex = photoTexture;
    }

    /// <summary>
    /// CheckFriendInfoResponse creates a response seeded from the name and photo just copied, and
    /// the rating and name are then taken from the opponent. uid is left null.
    /// </summary>
    public FriendInfo(OpponentInfoResponse opponentInfo)
    {
        name = opponentInfo.name;
        photo = opponentInfo.photo;
        CheckFriendInfoResponse();
        friendInfoResponse.rating = opponentInfo.rating;
        friendInfoResponse.name = opponentInfo.name;
    }

    public static FriendInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static FriendInfo DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        FriendInfo result = new FriendInfo();

        result.uid = source.GetString("uid");
        result.name = source.GetString("name");
        result.lastName = source.GetString("lastName");
        result.photo = source.GetString("photo");
        result.online = source.GetBoolean("online");
        result.giftAfter = source.GetLong("giftAfter");

        JsonObject requestDataObj = source.GetObject("requestData");
        if (requestDataObj != null)
        {
            result.requestData = new Dictionary<GiftType, long>();
            foreach (var pair in requestDataObj)
            {
                // Empty keys fall back to LIFE; keys that fail to parse are skipped.
                var giftType = GiftType.LIFE;
                try
                {
                    // Keys are decoded first because SerializeJson writes enum names that the JSON
                    // layer may escape. Enum.Parse is case-sensitive, so a key such as "life"
                    // throws and is skipped.
                    string enumValue = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
                    if (enumValue != string.Empty)
                    {
                        giftType = (GiftType) Enum.Parse(typeof (GiftType), enumValue);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Enum parse error " + ex);
                    continue;
                }

                long giftAfterValue = pair.Value.Long;

                // Add throws if two keys map to the same gift type, for example an empty key and LIFE.
                result.requestData.Add(giftType, giftAfterValue);
            }
        }
        result.DenyRequest = source.GetBoolean("DenyRequest");

        // Must run after requestData is filled, because it builds giftTimers from it.
        result.OnDeserialized();
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "FriendInfo");

        if (uid != null)
        {
            result.Add("uid", uid);
        }

        if (name != null)
        {
            result.Add("name", name);
        }

        if (lastName != null)
        {
            result.Add("lastName", lastName);
        }

        if (photo != null)
        {
            result.Add("photo", photo);
        }

        // false and zero are omitted, so readers fall back to the field defaults.
        if (online)
        {
            result.Add("online", online);
        }

        if (giftAfter != 0)
        {
            result.Add("giftAfter", giftAfter);
        }

        if (requestData != null)
        {
            var requestDataObj = new JsonObject();
            foreach (var pair in requestData)
            {
                // Keys are written as enum names, which DeserializeJson parses back with
                // Enum.Parse.
                requestDataObj.Add(pair.Key.ToString(), pair.Value);
            }
            result.Add("requestData", requestDataObj);
        }

        if (DenyRequest)
        {
            result.Add("DenyRequest", DenyRequest);
        }

        return result;
    }

    public bool AllowMessages
    {
        get { return allowMessages; }
    }

    public bool DenyRequest
    {
        get { return denyRequest; }
        set { denyRequest = value; }
    }

    /// <summary>
    /// Copies only the state that DeserializeJson never fills (the texture, the cached response and
    /// the callback). This lets a freshly read instance keep what an earlier instance already
    /// loaded. Profile fields and giftTimers stay as they are on this object.
    /// </summary>
    public void Merge(FriendInfo existingFriend)
    {
        mTex = existingFriend.mTex;
        friendInfoResponse = existingFriend.friendInfoResponse;
        additionalDataCallback = existingFriend.additionalDataCallback;
    }

    /// <summary>
    /// Creates the response on first use, so scores can be recorded before any fetch.
    /// </summary>
    public void AddScore(Campaign campaign, int level, int score)
    {
        if (friendInfoResponse == null)
        {
            friendInfoResponse = new FriendInfoResponse();
        }
        friendInfoResponse.AddScore(campaign, level, score);
    }

    /// <summary>
    /// Example: if requestData[LIFE] lies 90 s in the future, a 90 s RealTimer is added; if the
    /// time is already past, no timer is added, so CanRequest(LIFE) returns true.
    /// </summary>
    public override void OnDeserialized()
    {
        base.OnDeserialized();
        giftTimers = new Dictionary<GiftType, RealTimer>();
        if (requestData != null)
        {
            foreach (var i in requestData)
            {
                var timeUntilTimer = Utils.FromUnixTime(i.Value) - DateTime.UtcNow;
                if (timeUntilTimer.Ticks > 0)
                {
                    var timer = new RealTimer((float) timeUntilTimer.TotalSeconds);
                    giftTimers.Add(i.Key, timer);
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 when no cooldown was recorded; otherwise it returns the seconds the timer reports
    /// as left.
    /// </summary>
    public float GetRequestTypeTimer(GiftType giftType)
    {
        if (giftTimers.ContainsKey(giftType))
        {
            return giftTimers[giftType].Left();
        }
        return 0;
    }

    /// <summary>
    /// DenyRequest blocks every gift type. Otherwise a type is blocked only while its timer runs,
    /// and a type without a timer is always allowed.
    /// </summary>
    public bool CanRequest(GiftType giftType)
    {
        if (DenyRequest)
        {
            return false;
        }
        if (giftTimers.ContainsKey(giftType))
        {
            return giftTimers[giftType].IsEnded();
        }
        return true;
    }

    /// <summary>
    /// Sums ProgressLogic.GetStars over every level with a positive score in every campaign of the
    /// cached response. Levels with scores 500 and 0 give stars for the first level only, and
    /// without a cached response the result is 0.
    /// </summary>
    public int GetTotalStars()
    {
        int starCount = 0;

        if (friendInfoResponse == null)
            return starCount;

        LevelsStatus campaignsStatus = friendInfoResponse.campaigns;
        if (campaignsStatus == null || campaignsStatus.levels == null)
        {
            return starCount;
        }

        foreach (var campaignResult in campaignsStatus.levels)
        {
            CampaignInfo campaignInfo = campaignResult.Value;

            if (campaignInfo == null || campaignInfo.levelScores == null)
                continue;

            foreach (var levelResult in campaignInfo.levelScores)
            {
                int score = levelResult.Value;
                if (score <= 0)
                    continue;
                // Looks up the level through the campaign key and the level index to turn a raw
                // score into stars.
                var level = The.campaigns.GetLevelByIndex(campaignResult.Key, levelResult.Key);
                starCount += ProgressLogic.GetStars(level, score);
            }
        }

        return starCount;
    }

    public override string ToString()
    {
        return string.Format("FriendInfo: Uid: {0}, Name: {1}, Last Name: {2}, Photo: {3} ------{4}",
            uid, name, lastName, photo, friendInfoResponse);
    }

    /// <summary>
    /// With a cached response and forced false, the callback runs synchronously with that response;
    /// otherwise the response is fetched through Friends. Only an empty uid skips the lookup.
    /// </summary>
    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> additionalCallback, bool forced = false, bool debug = false)
    {
        additionalDataCallback = additionalCallback;
        if (uid != string.Empty)
        {
            if (friendInfoResponse != null && !forced)
            {
                if (debug)
                {
                    BigConfirmPopup.ShowPopup("already found!" + GetFullName());
                }
                GetFriendInfoCallback(friendInfoResponse, debug);
            }
            else
            {
                if (debug)
                {
                    BigConfirmPopup.ShowPopup("Getting friend info response for friend :" + this);
                }
                Friends.GetFriendInfoResponse(this, GetFriendInfoCallback, debug);
            }
        }
        else
        {
            // Passing null through GetFriendInfoCallback also clears any cached
            // friendInfoResponse.
            GetFriendInfoCallback(null, debug);
            if (debug)
            {
                BigConfirmPopup.ShowPopup("Null uid" + GetFullName());
            }
        }
    }

    /// <summary>
    /// Stores the response, including null, before notifying, so the callback sees this object
    /// already updated.
    /// </summary>
    void GetFriendInfoCallback(FriendInfoResponse obj, bool debug = true)
    {
        if (debug)
        {
            BigConfirmPopup.ShowPopup("GOT2 GetAdditionalData fo" + (GetFullName() + " - ") + obj);
        }
        friendInfoResponse = obj;
        if (additionalDataCallback != null)
        {
            additionalDataCallback(obj, this);
        }
    }

    /// <summary>
    /// photoW and photoH are the target size, which SetTexture replaces when the target UITexture
    /// is anchored.
    /// </summary>
    internal void GetPhoto(GameObject loading, GameObject photoTexture, MonsterKind fallBackFace = MonsterKind.NONE, int photoW = 100, int photoH = 100)
    {
        if (mTex == null)
        {
            if (string.IsNullOrEmpty(photo))
            {
                SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
            }
            else
            {
                Integration.StartCoroutine(StartDownload(loading, photoTexture, photoW, photoH, fallBackFace));
            }
        }
        else
        {
            SetTexture(loading, photoTexture, photoW, photoH);
        }
    }

    /// <summary>
    /// Shows the loading object while the request runs. A failed request falls back to a monster
    /// face, and a successful one caches the texture in mTex so later GetPhoto calls skip the
    /// download.
    /// </summary>
    IEnumerator StartDownload(GameObject loading, GameObject photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
    {
        if (UIUtils.CorrectUrl(photo))
        {
            NGUITools.SetActiveSelf(loading, true);
            var www = new WWW(photo);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
            }
            else
            {
                mTex = www.texture;
                if (mTex != null)
                {
                    SetTexture(loading, photoTexture, photoW, photoH);
                }
            }
            // Disposed on both the error and the success branch, after the texture has been taken
            // from it.
            www.Dispose();
        }
        else
        {
            Debug.Log("Wrong texture for photo: " + photo);
            SetFallBackTexture(loading, photoTexture, photoW, photoH, fallBackFace);
        }
    }

    void SetFallBackTexture(GameObject loading, GameObject photoTexture, int photoW, int photoH, MonsterKind fallBackFace)
    {
        // MonsterKind values map to lower-case names plus "-monster-icon300"; NONE maps to
        // "UnknownFace" instead.
        var face = fallBackFace.ToString().ToLower() + "-monster-icon300";

        if (fallBackFace == MonsterKind.NONE)
        {
            face = "UnknownFace";
        }

        mTex = PrefabLibrary.GetFace(face);

        // If PrefabLibrary returns no texture, nothing is applied and the loading object keeps its
        // current state.
        if (mTex != null)
        {
            SetTexture(loading, photoTexture, photoW, photoH);
        }
    }

    /// <summary>
    /// Fits mTex into the box by its longer side while keeping the aspect ratio. Callers only reach
    /// this method with mTex set.
    /// </summary>
    void SetTexture(GameObject loading, GameObject photoTexture, int photoW, int photoH)
    {
        float width;
        float height;

        if (photoTexture != null)
        {
            var uiTexture = photoTexture.GetComponent<UITexture>();
            // An anchored widget's own size replaces the requested one, because the anchors decide
            // the real box.
            if (uiTexture != null && uiTexture.isAnchored)
            {
                uiTexture.ResetAndUpdateAnchors();
                photoW = uiTexture.width;
                photoH = uiTexture.height;
            }

            width = mTex.width;
            height = mTex.height;
            // A 200x100 texture with photoW 100 becomes 100x50. A square 100x100 texture takes the
            // else branch and with photoH 80 becomes 80x80.
            if (width / height > 1)
            {
                height *= photoW / width;
                width = photoW;
            }
            else
            {
                width *= photoH / height;
                height = photoH;
            }

            // Clamp stops the edge texels from wrapping around and bleeding into the opposite
            // border.
            mTex.wrapMode = TextureWrapMode.Clamp;

            if (uiTexture != null)
            {
                uiTexture.mainTexture = mTex;
                uiTexture.color = Color.white;
                // MakePixelPerfect resets the size from the texture, so the computed width and
                // height are applied after it.
                uiTexture.MakePixelPerfect();
                uiTexture.width = (int) width;
                uiTexture.height = (int) height;
            }

            var meshRenderer = photoTexture.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // In Unity, accessing renderer.material gives this renderer its own material
                // instance before the texture is set.
                meshRenderer.material.mainTexture = mTex;
            }
        }
        else
        {
            Debug.LogWarning("Texture for " + GetFullName() + " loaded, but UItexture or Renderer already destroyed");
        }

        // Runs on both branches, so the loading object is hidden even if the target was destroyed.
        NGUITools.SetActiveSelf(loading, false);
    }

    /// <summary>
    /// Normalizes null or the literal "Null" to an empty string. If the name is then empty, it
    /// takes the name from the cached response and stores it back into name.
    /// </summary>
    public string GetName()
    {
        if (string.IsNullOrEmpty(name) || name == "Null")
        {
            name = string.Empty;
        }
        string localName = name;
        if (string.IsNullOrEmpty(localName) && friendInfoResponse != null
            && !string.IsNullOrEmpty(friendInfoResponse.name)
            && friendInfoResponse.name != "Null")
        {
            localName = friendInfoResponse.name;
            name = friendInfoResponse.name;
        }
        return localName;
    }

    /// <summary>
    /// Applies the same normalization and fallback rules as GetName, but to lastName.
    /// </summary>
    public string GetLastName()
    {
        if (string.IsNullOrEmpty(lastName) || lastName == "Null")
        {
            lastName = string.Empty;
        }
        string localLastName = lastName;
        if (string.IsNullOrEmpty(localLastName) && friendInfoResponse != null
            && !string.IsNullOrEmpty(friendInfoResponse.lastName)
            && friendInfoResponse.lastName != "Null")
        {
            localLastName = friendInfoResponse.lastName;
            lastName = friendInfoResponse.lastName;
        }
        return localLastName;
    }

    public string GetFullName()
    {
        // Trim drops the joining space when one part is empty, so "Ann" and "" give "Ann".
        return (GetName() + " " + GetLastName()).Trim();
    }

    /// <summary>
    /// Ensures a response exists and fills any empty names in it from this object, without
    /// overwriting names it already has.
    /// </summary>
    public void CheckFriendInfoResponse()
    {
        if (friendInfoResponse == null)
        {
            friendInfoResponse = new FriendInfoResponse
                                 {
                                     name = name,
                                     lastName = lastName,
                                     online = online
                                 };
        }
        if (string.IsNullOrEmpty(friendInfoResponse.name))
        {
            friendInfoResponse.name = name;
        }
        if (string.IsNullOrEmpty(friendInfoResponse.lastName))
        {
            friendInfoResponse.lastName = lastName;
        }
    }

    public bool CanGiftBeReceived()
    {
        // Getting a gift is checked as a LIFE request, so it follows the LIFE cooldown and
        // DenyRequest.
        return CanRequest(GiftType.LIFE);
    }

    /// <summary>
    /// Placeholder friend with a localized name and the "UnknownFace" texture; a null uid becomes
    /// an empty string, so GetAdditionalData skips the network lookup.
    /// </summary>
    public static FriendInfo GetUnknownUser(string uid = null)
    {
        if (string.IsNullOrEmpty(uid))
        {
            uid = string.Empty;
        }
        string unknownUserName = Localization.Get("UnknownFriend");
        return new FriendInfo
               {
                   name = unknownUserName,
                   lastName = string.Empty,
                   uid = uid,
                   mTex = PrefabLibrary.GetFace("UnknownFace"),
                   friendInfoResponse = new FriendInfoResponse {name = unknownUserName, lastName = string.Empty}
               };
    }

    /// <summary>
    /// The texture falls back from "icon256" to "UnknownFace", and an empty userName falls back to
    /// the localized "Administrator".
    /// </summary>
    public static FriendInfo GetAdministratorUser(string uid = null, string userName = "")
    {
        if (string.IsNullOrEmpty(uid))
        {
            uid = string.Empty;
        }
        Texture2D tex = PrefabLibrary.GetFace("icon256");
        if (tex == null)
        {
            tex = PrefabLibrary.GetFace("UnknownFace");
        }
        string nameForAdmin = userName;
        if (string.IsNullOrEmpty(nameForAdmin))
        {
            nameForAdmin = Localization.Get("Administrator");
        }
        return new FriendInfo
        {
            name = nameForAdmin,
            lastName = string.Empty,
            uid = uid,
            mTex = tex,
            friendInfoResponse = new FriendInfoResponse { name = nameForAdmin, lastName = string.Empty }
        };
    }
}
