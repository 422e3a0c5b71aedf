/*
 * Device authentication request that adds a partner and optional data to the base fields. It
 * serializes the non-null fields into a JSON object tagged with "_t" and always targets
 * "account/deviceauth".
 */
using Boomlagoon.JSON;
using UnityEngine;



public class DeviceAuthRequest : AuthRequest
{
    public string partner;
    public string data;

    public DeviceAuthRequest()
    {

    }

    /// <summary>
    /// data defaults to an empty string, not null, so "data" is still written as "" unless a caller
    /// passes null explicitly.
    /// </summary>
    public DeviceAuthRequest(string anUid, string partner, string data = "") : base(anUid)
    {
        this.partner = partner;
        this.data = data;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "DeviceAuthRequest");

        // Only non-null values are written, so a null partner leaves the key out entirely.
        if (partner != null)
        {
            result.Add("partner", partner);
        }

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
            return "account/deviceauth";
        }
    }
}
