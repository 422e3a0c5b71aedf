/*
 * Carries a patch version and a list of level config patches to and from JSON. Each list element
 * is handed to LevelConfigPatch's own DeserializeJson or SerializeJson, and the "_t" tag marks the
 * outer type.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;


public class LevelConfigPatchResponse
{
	public int patchVersion;
	
	public List<LevelConfigPatch> levels;
	
	public LevelConfigPatchResponse()
	{
	}
	
	public static LevelConfigPatchResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static LevelConfigPatchResponse DeserializeJson(JsonObject source)
	{
		if (source == null) return null;
		LevelConfigPatchResponse instance = new LevelConfigPatchResponse();
		instance.patchVersion = (int)source.GetLong("patchVersion");
		JSONArray levelsJson = source.GetArray("levels");
		if (levelsJson != null)
		{
			// If "levels" is absent the list stays null, and SerializeJson then leaves the key
			// out.
			instance.levels = new List<LevelConfigPatch>();
			foreach (JSONValue levelsValue in levelsJson)
			{
				LevelConfigPatch levelsItem = LevelConfigPatch.DeserializeJson(levelsValue.Obj);
				instance.levels.Add(levelsItem);
			}
		}
		return instance;
	}
	
	public string Serialize()
	{
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson()
	{
		JsonObject json = new JsonObject();
		json.Add("_t", "LevelConfigPatchResponse");
		// A version of 0 is not written at all.
		if (patchVersion != 0) json.Add("patchVersion", patchVersion);
		if (levels != null)
		{
			JSONArray levelsJson = new JSONArray();
			foreach (LevelConfigPatch levelsValue in levels)
			{
				if (levelsValue != null)
				{
					levelsJson.Add(levelsValue.SerializeJson());
				}
				else
				{
					// A null entry is written as a JSON null, so the array keeps the same length
					// and positions as the list.
					levelsJson.Add(new JSONValue((JsonObject)null));
				}
			}
			json.Add("levels", levelsJson);
		}
		return json;
	}


}
