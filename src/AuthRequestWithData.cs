/*
 * Builds an authentication request for a chosen account method. The constructor fills the stored
 * login and password from Prefs, and SerializeJson emits a JSON object tagged with "_t". The url
 * property routes the request to "account/" plus the method name, while DeserializeJson rebuilds
 * only the JSON fields.
 */
using Boomlagoon.JSON;
using UnityEngine;



public class AuthRequestWithData : AuthRequest
{
    /// <summary>
    /// Not part of the JSON body; it reaches the request only through url.
    /// </summary>
    readonly string authMethod;

    public string data;

    public AuthRequestWithData()
    {

    }

    public AuthRequestWithData(string anUid, string authMethod, string data) : base(anUid)
    {
        // Credentials come from Prefs rather than from the caller, so whatever login and password
        // were last stored are sent.
        email = Prefs.GetString(PrefsKind.login);
        password = Prefs.GetString(PrefsKind.password);

        uid = anUid;
        this.authMethod = authMethod;
        this.data = data;
    }

    public static AuthRequestWithData Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static AuthRequestWithData DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        AuthRequestWithData result = new AuthRequestWithData();

        result.data = source.GetString("data");
        result.uid = source.GetString("uid");
        result.email = source.GetString("email");
        result.password = source.GetString("password");
        result.game = source.GetString("game");
        result.version = source.GetString("version");

        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "AuthRequestWithData");

        // Null fields are left out of the object instead of being written as JSON null; each field
        // below follows the same rule.
        if (data != null)
        {
            result.Add("data", data);
        }

        if (uid != null)
        {
            result.Add("uid", uid);
        }

        if (email != null)
        {
            result.Add("email", email);
        }

        if (password != null)
        {
            result.Add("password", password);
        }

        if (game != null)
        {
            result.Add("game", game);
        }

        if (version != null)
        {
            result.Add("version", version);
        }

        return result;
    }

    public override string url
    {
        get
        {
            // An authMethod of "x" gives the path "account/x".
            return "account/" + authMethod;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}, Data: {1}",
            base.ToString(), data);
    }
}
