/*
 * Decodes and encodes a list of FriendInfo under the key "friends". Each element is read with
 * FriendInfo.DeserializeJson, which also runs that friend's own OnDeserialized, and then the
 * list's OnDeserialized hook runs.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections.Generic;



public class GetFriendsResponse : RequestDecoder<GetFriendsResponse>
{
    public List<FriendInfo> friends;

    public static GetFriendsResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GetFriendsResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        GetFriendsResponse result = new GetFriendsResponse();

        JSONArray friendsArray = source.GetArray("friends");
        // When the key is absent the list stays null rather than empty, and SerializeJson then
        // omits it.
        if (friendsArray != null)
        {
            result.friends = new List<FriendInfo>();
            foreach (JSONValue v in friendsArray)
            {
                // If an element yields no object, DeserializeJson returns null, so the list can
                // hold null entries at those positions.
                FriendInfo o = FriendInfo.DeserializeJson(v.Obj);
                result.friends.Add(o);
            }
        }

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
        result.Add("_t", "GetFriendsResponse");

        if (friends != null)
        {
            var friendsArray = new JSONArray();
            foreach (var i in friends)
            {
                // Null entries are written as JSON null instead of being dropped, so element
                // positions survive a round trip.
                if (i != null)
                {
                    friendsArray.Add(i.SerializeJson());
                }
                else
                {
                    friendsArray.Add(new JSONValue((JsonObject) null));
                }
            }
            result.Add("friends", friendsArray);
        }

        return result;
    }
}
