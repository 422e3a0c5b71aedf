/*
 * Bundles a client id with a batch of GameStat events into a single JSON object tagged
 * "GameUpdate". The events are serialized into a "stats" array through their virtual
 * SerializeJson, so each entry carries its own subtype's keys and tag.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GameUpdate : RequestDecoder<GameUpdate>
{
    public string clientid;
    public List<GameStat> stats;

    public GameUpdate()
    {
    }

    public GameUpdate(List<GameStat> requests, string clientid)
    {
        this.clientid = clientid;
        // Copies into a new list, so later changes to the caller's list do not reach this batch.
        // The events themselves are shared references. requests must not be null.
        stats = new List<GameStat>(requests.Count);
        for (int i = 0; i < requests.Count; i++)
        {
            stats.Add(requests[i]);
        }
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "GameUpdate");
        if (this.clientid != null)
        {
            source.Add("clientid", this.clientid);
        }
        if (this.stats != null)
        {
            var jsonArray = new JSONArray();
            foreach (var val in stats)
            {
                if (val != null)
                {
                    jsonArray.Add(val.SerializeJson());
                }
                else
                {
                    // A null entry becomes a JSON null, which keeps its position in the array.
                    jsonArray.Add(new JSONValue((JsonObject) null));
                }
            }
            source.Add("stats", jsonArray);
        }
        return source;
    }

    #endregion
}
