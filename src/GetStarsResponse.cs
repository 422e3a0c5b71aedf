/*
 * Converts a map of star counts, keyed by campaign and then by level index, to and from JSON.
 * Deserialize parses the text and DeserializeJson walks the "stars" object. Each outer key is
 * decoded and parsed as a Campaign enum name, each inner key becomes a level index, and each inner
 * value becomes a star count. SerializeJson writes the same shape back, tagged with a "_t" type
 * name, using enum names and decimal indices as keys.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;


public class GetStarsResponse
{
    public Dictionary<Campaign, Dictionary<int, int>> stars; // campaign -> level index -> stars

    public GetStarsResponse()
    { }

    public static GetStarsResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GetStarsResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        GetStarsResponse response = new GetStarsResponse();
        JsonObject starsJson = source.GetObject("stars");
        // When "stars" is absent, the stars field stays null rather than empty, and SerializeJson
        // then leaves the key out.
        if (starsJson != null)
        {
            response.stars = new Dictionary<Campaign, Dictionary<int, int>>();
            foreach (KeyValuePair<string, JSONValue> campaignPair in starsJson)
            {
                // Empty keys fall back to Campaign.None; keys that fail to parse are skipped.
                Campaign campaign = Campaign.None;
                try
                {
                    string campaignName = Utils.DecodeEncodedNonAsciiCharacters(campaignPair.Key);
                    if (campaignName != string.Empty)
                    {
                        // Enum.Parse throws on a name that matches no Campaign member, which sends
                        // control to the catch that skips this campaign.
                        campaign = (Campaign)Enum.Parse(typeof(Campaign), campaignName);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                Dictionary<int, int> levelStars = new Dictionary<int, int>();
                foreach (KeyValuePair<string, JSONValue> levelStarsPair in campaignPair.Value.Obj)
                {
                    int index = 0;
                    // A leading '+' is stripped before parsing. A key that still fails to parse
                    // leaves index at 0, so two such keys in one campaign make Add throw on the
                    // duplicate.
                    int.TryParse(levelStarsPair.Key.TrimStart(new char[] { '+' }), out index);
                    // The stored long is cast to int, so values outside the int range wrap instead
                    // of being rejected.
                    int levelStarsAmount = (int)levelStarsPair.Value.Long;
                    levelStars.Add(index, levelStarsAmount);
                }
                // Two outer keys that resolve to the same Campaign, for example two that decode to
                // empty, make this Add throw.
                response.stars.Add(campaign, levelStars);
            }
        }
        return response;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject json = new JsonObject();
        json.Add("_t", "GetStarsResponse");
        if (stars != null)
        {
            JsonObject starsJson = new JsonObject();
            foreach (KeyValuePair<Campaign, Dictionary<int, int>> campaignPair in stars)
            {
                JsonObject campaignJson = new JsonObject();
                foreach (KeyValuePair<int, int> levelStarsPair in campaignPair.Value)
                {
                    campaignJson.Add(levelStarsPair.Key.ToString(), levelStarsPair.Value);
                }
                // The enum's ToString gives its name, which Enum.Parse in DeserializeJson reads
                // back.
                starsJson.Add(campaignPair.Key.ToString(), campaignJson);
            }
            json.Add("stars", starsJson);
        }
        return json;
    }
}
