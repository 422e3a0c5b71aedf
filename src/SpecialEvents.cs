/*
 * Describes timed server-side events that are read from and written to JSON. SpecialEvent holds an
 * id, a SpecialEventType, a game id, a millisecond window and a place. ChallengeEvent adds level
 * count and reward fields, while SaleEvent adds trigger, offer, cooldown and duration fields. Each
 * subtype hides the static Deserialize and DeserializeJson and the non-virtual SerializeJson with
 * `new`, and reads and writes the inherited fields itself instead of calling the base versions.
 * Serialize is an override, so it always reaches the concrete type's SerializeJson. Active,
 * Expired and NotStarted look only at startFrom and startTo.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class SpecialEvent : RequestDecoder<SpecialEvent>
{
    public long id;
    public SpecialEventType eventType;
    public string gameId;
    public long startFrom;
    public long startTo;
    public string place;

    public SpecialEvent()
    {
    }

    public static SpecialEvent Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Returns null for a null source. Numeric fields are read as longs, and OnDeserialized runs
    /// last so that it sees every field already set.
    /// </summary>
    public static SpecialEvent DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new SpecialEvent();
        dest.id = source.GetLong("id");
        // SALE_POPUP is the fallback when eventType is empty or not a valid name. A parse failure
        // is logged and does not abort deserialization.
        dest.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if (enumText != string.Empty)
            {
                dest.eventType = (SpecialEventType) Enum.Parse(typeof (SpecialEventType), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.gameId = source.GetString("gameId");
        dest.startFrom = source.GetLong("startFrom");
        dest.startTo = source.GetLong("startTo");
        dest.place = source.GetString("place");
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
        source.Add("_t", "SpecialEvent");
        if (this.id != 0)
        {
            source.Add("id", this.id);
        }
        // eventType is always written, even at its default value. id, startFrom and startTo are
        // left out when they are 0.
        source.Add("eventType", this.eventType.ToString().EncodeNonAsciiCharacters());
        if (this.gameId != null)
        {
            source.Add("gameId", this.gameId);
        }
        if (this.startFrom != 0)
        {
            source.Add("startFrom", this.startFrom);
        }
        if (this.startTo != 0)
        {
            source.Add("startTo", this.startTo);
        }
        if (this.place != null)
        {
            source.Add("place", this.place);
        }
        return source;
    }

    #endregion

    /// <summary>
    /// Active only when startFrom &lt;= now &lt;= startTo. Example: with startFrom=1000,
    /// startTo=2000 and now=2000, Expired is false because 2000 &lt; 2000 fails, so the event is
    /// still active.
    /// </summary>
    public bool Active()
    {
        return (!Expired()) && (!NotStarted());
    }

    public bool Expired()
    {
        return (startTo < Utils.UnixTimeMillis());
    }

    public bool NotStarted()
    {
        return (startFrom > Utils.UnixTimeMillis());
    }
}

public class ChallengeEvent : SpecialEvent
{
    public int levels;
    public RewardType rewardType;
    public int rewardAmount;
    public int durationHours;

    public ChallengeEvent()
    {
    }

    /// <summary>
    /// Hides SpecialEvent.Deserialize, so which parser runs depends on the static type named at the
    /// call site, not on the JSON's "_t".
    /// </summary>
    public static new ChallengeEvent Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Reads the challenge fields, then repeats the base field reads inline. A change to
    /// SpecialEvent's parsing has to be copied here and into SaleEvent.
    /// </summary>
    public new static ChallengeEvent DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new ChallengeEvent();
        dest.levels = (int) source.GetLong("levels");
        // RUBIES is the fallback for an empty or unparseable rewardType.
        dest.rewardType = RewardType.RUBIES;
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
            if (enumText != string.Empty)
            {
                dest.rewardType = (RewardType) Enum.Parse(typeof (RewardType), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.rewardAmount = (int) source.GetLong("rewardAmount");
        dest.durationHours = (int) source.GetLong("durationHours");
        dest.id = source.GetLong("id");
        dest.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if (enumText != string.Empty)
            {
                dest.eventType = (SpecialEventType) Enum.Parse(typeof (SpecialEventType), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.gameId = source.GetString("gameId");
        dest.startFrom = source.GetLong("startFrom");
        dest.startTo = source.GetLong("startTo");
        dest.place = source.GetString("place");
        dest.OnDeserialized();
        return dest;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// `new` rather than override, so calling SerializeJson through a SpecialEvent reference yields
    /// only the base keys with the tag "SpecialEvent". Serialize() on this instance still reaches
    /// this version.
    /// </summary>
    public new JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "ChallengeEvent");
        if (this.levels != 0)
        {
            source.Add("levels", new JSONValue(this.levels));
        }
        source.Add("rewardType", this.rewardType.ToString().EncodeNonAsciiCharacters());
        if (this.rewardAmount != 0)
        {
            source.Add("rewardAmount", new JSONValue(this.rewardAmount));
        }
        if (this.durationHours != 0)
        {
            source.Add("durationHours", new JSONValue(this.durationHours));
        }
        if (id != 0)
        {
            source.Add("id", this.id);
        }
        source.Add("eventType", this.eventType.ToString().EncodeNonAsciiCharacters());
        if (this.gameId != null)
        {
            source.Add("gameId", this.gameId);
        }
        if (this.startFrom != 0)
        {
            source.Add("startFrom", this.startFrom);
        }
        if (this.startTo != 0)
        {
            source.Add("startTo", this.startTo);
        }
        if (this.place != null)
        {
            source.Add("place", this.place);
        }
        return source;
    }

    #endregion
}

/// <summary>
/// Carries trigger and offer payloads as raw strings, which are kept unparsed at this level.
/// </summary>
public class SaleEvent : SpecialEvent
{
    public string triggerData;
    public string offerData;
    public int cooldownHours;
    public int durationHours;

    public SaleEvent()
    {
    }

    public static new SaleEvent Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public new static SaleEvent DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var dest = new SaleEvent();
        dest.triggerData = source.GetString("triggerData");
        dest.offerData = source.GetString("offerData");
        // The longs are cast to int, so values beyond the int range wrap.
        dest.cooldownHours = (int) source.GetLong("cooldownHours");
        dest.durationHours = (int) source.GetLong("durationHours");
        dest.id = source.GetLong("id");
        dest.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            var enumText = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if (enumText != string.Empty)
            {
                dest.eventType = (SpecialEventType) Enum.Parse(typeof (SpecialEventType), enumText);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }
        dest.gameId = source.GetString("gameId");
        dest.startFrom = source.GetLong("startFrom");
        dest.startTo = source.GetLong("startTo");
        dest.place = source.GetString("place");
        dest.OnDeserialized();
        return dest;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Also hides the base SerializeJson with `new`. It writes the sale fields, then the inherited
    /// ones, under the tag "SaleEvent".
    /// </summary>
    public new JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "SaleEvent");
        if (this.triggerData != null)
        {
            source.Add("triggerData", this.triggerData);
        }
        if (this.offerData != null)
        {
            source.Add("offerData", this.offerData);
        }
        if (this.cooldownHours != 0)
        {
            source.Add("cooldownHours", new JSONValue(this.cooldownHours));
        }
        if (this.durationHours != 0)
        {
            source.Add("durationHours", new JSONValue(this.durationHours));
        }
        if (id != 0)
        {
            source.Add("id", this.id);
        }
        source.Add("eventType", this.eventType.ToString().EncodeNonAsciiCharacters());
        if (this.gameId != null)
        {
            source.Add("gameId", this.gameId);
        }
        if (this.startFrom != 0)
        {
            source.Add("startFrom", this.startFrom);
        }
        if (this.startTo != 0)
        {
            source.Add("startTo", this.startTo);
        }
        if (this.place != null)
        {
            source.Add("place", this.place);
        }
        return source;
    }

    #endregion
}
