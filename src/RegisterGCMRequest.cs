/*
 * Builds a request that registers a client id with the server at the "gcm/registerv2" path, tagged
 * with the platform the app runs on. CreateRequest is the entry point. It returns null when there
 * is no current Auth, and otherwise returns the new request as wrapped by Server.WrapRequest.
 * Serialize and DeserializeJson carry the two string fields.
 */
using Boomlagoon.JSON;
using UnityEngine;


public class RegisterGCMRequest : AbstractRequest
{
    public string clientId;
    public string platform;

    /// <summary>
    /// Leaves both fields null, and DeserializeJson uses it before filling them from JSON.
    /// </summary>
    public RegisterGCMRequest()
    { }

    public RegisterGCMRequest(string clientId)
    {
        this.clientId = clientId;
        // Any platform other than the iPhone player and Android, including the Unity editor, is
        // sent as "UNKNOWN".
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                platform = "APPLEIOS";
                break;
            case RuntimePlatform.Android:
                platform = "ANDROID";
                break;
            default:
                platform = "UNKNOWN";
                break;
        }
    }

    public static RegisterGCMRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static RegisterGCMRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        RegisterGCMRequest instance = new RegisterGCMRequest();
        instance.clientId = source.GetString("clientId");
        instance.platform = source.GetString("platform");
        return instance;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", "RegisterGCMRequest");
        // Null fields are left out of the JSON.
        if (clientId != null) json.Add("clientId", clientId);
        if (platform != null) json.Add("platform", platform);
        return json;
    }


    public override string url
    {
        get { return "gcm/registerv2"; }
    }

    public static AbstractRequest CreateRequest(string clientId)
    {
        // Without a current Auth the caller gets null instead of a request.
        if (Auth.currentAuth == null)
        {
            return null;
        }

        return Server.WrapRequest(new RegisterGCMRequest(clientId));
    }
}
