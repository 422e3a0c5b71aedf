/*
 * A request that sends a data string to the "account/updateData" route. It serializes that string,
 * plus the blockNotifications flag when it is true, under the tag "UpdateDataRequest".
 */
using Boomlagoon.JSON;

public class UpdateDataRequest : AbstractRequest
{
    public string data;
    public bool blockNotifications;

    public UpdateDataRequest()
    {
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "UpdateDataRequest");
        if (this.data != null)
        {
            source.Add("data", this.data);
        }
        if (this.blockNotifications)
        {
            source.Add("blockNotifications", new JSONValue(this.blockNotifications));
        }
        return source;
    }

    #endregion

    public override string url
    {
        get
        {
            return "account/updateData";
        }
    }

    /// <summary>
    /// Passes a new request through Server.WrapRequest and casts the result back. The cast throws
    /// InvalidCastException if WrapRequest returns anything other than an UpdateDataRequest.
    /// </summary>
    public static UpdateDataRequest GetUpdateDataRequest(string data)
    {
        return (UpdateDataRequest)Server.WrapRequest(new UpdateDataRequest { data = data });
    }
}
