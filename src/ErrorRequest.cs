/*
 * Decodable error payload holding a code and a message. DeserializeJson fills both fields and then
 * runs the OnDeserialized hook, and SerializeJson writes them under a "_t" tag.
 */
using Boomlagoon.JSON;
using UnityEngine;



public class ErrorRequest : RequestDecoder<ErrorRequest>
{
    public int code;
    public string error;

    public ErrorRequest()
    {

    }

    public ErrorRequest(int code, string error)
    {
        this.code = code;
        this.error = error;
    }

    public static ErrorRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ErrorRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        ErrorRequest result = new ErrorRequest();

        // The cast from long to int wraps codes outside int range.
        result.code = (int) source.GetLong("code");
        result.error = source.GetString("error");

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
        result.Add("_t", "ErrorRequest");

        // A zero code is omitted just like an unset one, so a reader of the JSON cannot tell the
        // two apart.
        if (code != 0)
        {
            result.Add("code", code);
        }

        if (error != null)
        {
            result.Add("error", error);
        }

        return result;
    }

    public override string ToString()
    {
        return string.Format("Code: {0}, Error: {1}",
            code, error);
    }
}
