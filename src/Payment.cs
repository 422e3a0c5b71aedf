/*
 * Plain payment record with a link, status, type, source, time and id. DeserializeJson reads every
 * field and runs OnDeserialized, and SerializeJson writes them back under the "_t" tag "Payment".
 */
using Boomlagoon.JSON;
using UnityEngine;
using System;



public class Payment : RequestDecoder<Payment>
{
    public string externalLink;
    public string status;
    public string type;
    public string source;
    public long time;
    public long id;

    public static Payment Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static Payment DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        Payment result = new Payment();

        // Inside this method, source is the JSON parameter; result.source is the field it fills.
        result.externalLink = source.GetString("externalLink");
        result.status = source.GetString("status");
        result.type = source.GetString("type");
        result.source = source.GetString("source");
        // Both time and id are read as longs, so unlike int fields here they need no cast.
        result.time = source.GetLong("time");
        result.id = source.GetLong("id");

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
        result.Add("_t", "Payment");

        // Null strings are omitted, the same rule used for the remaining fields.
        if (externalLink != null)
        {
            result.Add("externalLink", externalLink);
        }

        if (status != null)
        {
            result.Add("status", status);
        }

        if (type != null)
        {
            result.Add("type", type);
        }

        if (source != null)
        {
            result.Add("source", source);
        }

        // Zero time and zero id are left out, so a zero value and a missing one read back the
        // same.
        if (time != 0)
        {
            result.Add("time", time);
        }

        if (id != 0)
        {
            result.Add("id", id);
        }

        return result;
    }

    public override string ToString()
    {
        // Prints every field, including null strings, for logging.
        return string.Format("ExternalLink: {0}, Status: {1}, Type: {2}, Source: {3}, Time: {4}, ID: {5}",
            externalLink, status, type, source, time, id);
    }
}
