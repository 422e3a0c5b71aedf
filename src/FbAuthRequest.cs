/*
 * Authentication request that passes uid and method to the two-argument base constructor and adds
 * data and game. SerializeJson writes the non-null fields under the "_t" tag "FbAuthRequest".
 */
using Boomlagoon.JSON;
using UnityEngine;



public class FbAuthRequest : AuthRequest
{
    public string data;

    public FbAuthRequest()
    {

    }

    /// <summary>
    /// The method goes only to the base and is not written by SerializeJson here. game is assigned
    /// after the base constructor runs, so it replaces any value the base set.
    /// </summary>
    public FbAuthRequest(string anUid, string authMethod, string data, string game) : base(anUid, authMethod)
    {
        this.data = data;
        this.game = game;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "FbAuthRequest");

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
}
