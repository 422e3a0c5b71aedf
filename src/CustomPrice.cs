/*
 * Models a custom-priced purchase offer, valid only inside a time window, that moves to and from
 * JSON. DeserializeJson reads two PurchaseKind values from their encoded names, plus a game id and
 * two millisecond bounds, then calls OnDeserialized. SerializeJson writes the same keys under the
 * "_t" tag "CustomPrice". Expired, NotStarted and Active compare the bounds against
 * Utils.UnixTimeMillis() at the moment of each call.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class CustomPrice : RequestDecoder<CustomPrice>
{
    public PurchaseKind originProductId;
    public PurchaseKind targetProductId;
    public string gameId;
    public long startFrom;
    public long startTo;

    public CustomPrice()
    {
    }

    public static CustomPrice Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Returns null for a null source, otherwise a new instance. Each enum field starts at
    /// PurchaseKind.None and keeps that value when its text is empty or cannot be parsed.
    /// </summary>
    public static CustomPrice DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new CustomPrice();
        dest.originProductId = PurchaseKind.None;
        // Enum.Parse throws on a name that PurchaseKind lacks; the catch only logs the error, so
        // deserialization continues with None instead of failing.
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("originProductId"));
            if (enumText != string.Empty)
            {
                dest.originProductId = (PurchaseKind) Enum.Parse(typeof (PurchaseKind), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.targetProductId = PurchaseKind.None;
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("targetProductId"));
            if (enumText != string.Empty)
            {
                dest.targetProductId = (PurchaseKind) Enum.Parse(typeof (PurchaseKind), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.gameId = source.GetString("gameId");
        dest.startFrom = source.GetLong("startFrom");
        dest.startTo = source.GetLong("startTo");
        dest.OnDeserialized();
        return dest;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "CustomPrice");
        // Both enum fields are always written, even when they are None, so a round trip keeps
        // them.
        source.Add("originProductId", this.originProductId.ToString().EncodeNonAsciiCharacters());
        source.Add("targetProductId", this.targetProductId.ToString().EncodeNonAsciiCharacters());
        if (this.gameId != null)
        {
            source.Add("gameId", this.gameId);
        }
        // A bound of 0 is left out of the JSON.
        if (this.startFrom != 0)
        {
            source.Add("startFrom", this.startFrom);
        }
        if (this.startTo != 0)
        {
            source.Add("startTo", this.startTo);
        }
        return source;
    }

    #endregion

    /// <summary>
    /// Example: with startFrom=1000, startTo=2000 and a clock of 2500, Expired is true. A startTo
    /// of 0 makes this true whenever the clock is positive.
    /// </summary>
    public bool Expired()
    {
        return (startTo < Utils.UnixTimeMillis());
    }

    public bool NotStarted()
    {
        return (startFrom > Utils.UnixTimeMillis());
    }

    /// <summary>
    /// True only while startFrom &lt;= now &lt;= startTo. Example: with bounds 1000 and 2000 and
    /// now=1500, neither check fires, so the offer is active.
    /// </summary>
    public bool Active()
    {
        return !Expired() && !NotStarted();
    }
}
