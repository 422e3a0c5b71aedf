/*
 * Defines the messages sent to the server and the answers read back, all as JSON. A request writes
 * a "_t" type tag and only its non-null fields, and names its endpoint through url. The answer
 * classes parse JSON text and return null when the parsed object is null. SaveTransaction and
 * LevelConfigPatch both write and read their own JSON.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public abstract class RequestDecoder<T>
{
    public abstract string Serialize();

    /// <summary>
    /// An empty hook that subclasses may override to run after they are read.
    /// </summary>
    public virtual void OnDeserialized()
    {
    }
}

/// <summary>
/// A message posted to the server at url; loginToken is stamped on by Server.WrapRequest and sent
/// beside the body.
/// </summary>
public abstract class AbstractRequest : RequestDecoder<AbstractRequest>
{
    public string loginToken;

    /// <summary>
    /// Each request type returns its own endpoint path here.
    /// </summary>
    public abstract string url { get; }
}

/// <summary>
/// Login posted to "account/" + authMethod.
/// </summary>
public class AuthRequest : AbstractRequest
{
    public string uid;
    public string email;
    public string password;
    public string game;
    public string version;
    /// <summary>
    /// Only the two-argument constructor sets this. With the other constructors it stays null, and
    /// url is just "account/".
    /// </summary>
    private string authMethod;

    public AuthRequest()
    {
    }

    public AuthRequest(string uid)
    {
        this.uid = uid;
    }

    public AuthRequest(string uid, string authMethod)
    {
        this.uid = uid;
        this.authMethod = authMethod;
    }

    public override string Serialize()
    {
        JsonObject result = new JsonObject();
        // authMethod and loginToken are not written into the body. Null fields are left out
        // instead of being written as null.
        result.Add("_t", "AuthRequest");
        if (uid != null) result.Add("uid", uid);
        if (email != null) result.Add("email", email);
        if (password != null) result.Add("password", password);
        if (game != null) result.Add("game", game);
        if (version != null) result.Add("version", version);
        return result.ToString();
    }

    public override string url
    {
        get { return "account/" + authMethod; }
    }

    /// <summary>
    /// The password is left out of this text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("Uid: {0}, Email: {1}, Game: {2}, Version: {3}", uid, email, game, version);
    }
}

/// <summary>
/// The server's answer to a login.
/// </summary>
public class AuthData
{
    public string loginToken;

    public static AuthData Deserialize(string s)
    {
        JsonObject source = JsonObject.Parse(s);
        // A null parse result gives a null AuthData instead of throwing.
        if (source == null) return null;
        return new AuthData { loginToken = source.GetString("loginToken") };
    }
}

/// <summary>
/// Asks the server for one friend's profile.
/// </summary>
public class FriendInfoRequest : AbstractRequest
{
    public string uid;

    public override string Serialize()
    {
        JsonObject o = new JsonObject();
        o.Add("_t", "FriendInfoRequest");
        if (uid != null) o.Add("uid", uid);
        return o.ToString();
    }

    public override string url
    {
        get { return "friends/info"; }
    }
}

/// <summary>
/// A friend's profile: names, rating and campaign progress.
/// </summary>
public class FriendInfoResponse
{
    public string name;
    public string lastName;
    public bool online;
    public int rating;
    public LevelsStatus campaigns;

    public static FriendInfoResponse Deserialize(string s)
    {
        // If the text does not parse to an object, DeserializeJson receives null and returns null.
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static FriendInfoResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        FriendInfoResponse result = new FriendInfoResponse();
        result.name = source.GetString("name");
        result.lastName = source.GetString("lastName");
        result.online = source.GetBoolean("online");
        // The rating is read as a long and cast down to int.
        result.rating = (int) source.GetLong("rating");
        result.campaigns = LevelsStatus.DeserializeJson(source.GetObject("campaigns"));
        return result;
    }

    public void AddScore(Campaign campaign, int level, int score)
    {
        // A profile read without campaign data gets an empty LevelsStatus here, so scores can
        // still be added to it.
        if (campaigns == null)
        {
            campaigns = new LevelsStatus();
        }
        campaigns.AddScore(campaign, level, score);
    }

    public override string ToString()
    {
        return string.Format("Name: {0}, Last Name: {1}, Online: {2}, Rating: {3}", name, lastName, online, rating);
    }
}

public class OpponentInfoResponse
{
    public string name;
    public string photo;
    public int rating;
}

/// <summary>
/// One journal entry of SaveTransactions: the hash of the local save it stands for.
/// </summary>
public class SaveTransaction
{
    public string LocalSaveHash;

    public static SaveTransaction DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new SaveTransaction { LocalSaveHash = source.GetString("LocalSaveHash") };
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "SaveTransaction");
        // The hash is written only when set. DeserializeJson reads back the same "LocalSaveHash"
        // key.
        if (LocalSaveHash != null) result.Add("LocalSaveHash", LocalSaveHash);
        return result;
    }

    public override string ToString()
    {
        return "LocalSaveHash: " + LocalSaveHash;
    }
}

public class SaveProgressState
{
    public string localSaveHash;
    public string remoteSaveHash;
}

/// <summary>
/// New requirements for one level.
/// </summary>
public class LevelConfigPatch
{
    public Campaign campaign;
    public int index;
    public LevelRequirements requirements;

    public static LevelConfigPatch DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        LevelConfigPatch result = new LevelConfigPatch();
        // The campaign stays None when the decoded text is empty or Enum.Parse throws. In both
        // cases parsing still goes on to index and requirements.
        result.campaign = Campaign.None;
        try
        {
            // The stored text is run through DecodeEncodedNonAsciiCharacters before parsing,
            // matching the EncodeNonAsciiCharacters call in SerializeJson.
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
            if (enumText != string.Empty)
            {
                result.campaign = (Campaign) Enum.Parse(typeof (Campaign), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        result.index = (int) source.GetLong("index");
        result.requirements = LevelRequirements.DeserializeJson(source.GetObject("requirements"));
        return result;
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", "LevelConfigPatch");
        // The campaign is always written, even when it is None. Index 0 and null requirements are
        // left out.
        json.Add("campaign", campaign.ToString().EncodeNonAsciiCharacters());
        if (index != 0) json.Add("index", index);
        if (requirements != null) json.Add("requirements", requirements.SerializeJson());
        return json;
    }
}

namespace Useful
{
    /// <summary>
    /// A finished request: what was sent, the answer text and the error (null on success).
    /// </summary>
    public class WWWRequest
    {
        public AbstractRequest request;
        public string text;
        public string error;
    }
}
