/*
 * Decodes and encodes W, which holds a type string, an int balance and a long secondsTillNext.
 * DeserializeJson runs OnDeserialized, and SerializeJson writes only the non-default fields.
 */
using Boomlagoon.JSON;
using UnityEngine;



public class W : RequestDecoder<W>
{
    public string type;
    public int balance;
    public long secondsTillNext;

    public static W Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static W DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        W result = new W();

        result.type = source.GetString("type");
        // balance is read as a long and cast to int, so values outside int range wrap.
        result.balance = (int) source.GetLong("balance");
        result.secondsTillNext = source.GetLong("secondsTillNext");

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
        result.Add("_t", "W");

        if (type != null)
        {
            result.Add("type", type);
        }

        // Zero balance and zero secondsTillNext are omitted, so they read back as the default 0.
        if (balance != 0)
        {
            result.Add("balance", balance);
        }

        if (secondsTillNext != 0)
        {
            result.Add("secondsTillNext", secondsTillNext);
        }

        return result;
    }
}
