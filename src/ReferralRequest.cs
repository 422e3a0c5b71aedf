/*
 * Holds a referral uid, converts it to and from JSON tagged with the type name "ReferralRequest",
 * and posts it through Server to the integration/referral path.
 */
using UnityEngine;
using Useful;
using Boomlagoon.JSON;


public class ReferralRequest : AbstractRequest
{
	public string	uid;


	public ReferralRequest ()
	{
	}

	public ReferralRequest (string uid)
	{
		this.uid = uid;
	}

	public static ReferralRequest Deserialize (string s)
	{
		return DeserializeJson (JsonObject.Parse (s));
	}

	public static ReferralRequest DeserializeJson (JsonObject source)
	{
		// A null JSON object gives null instead of an empty request.
		if (source == null) return null;
		return new ReferralRequest { uid = source.GetString ("uid")};
	}

	public override string Serialize ()
	{
		return SerializeJson ().ToString ();
	}

	public JsonObject SerializeJson ()
	{
		JsonObject o = new JsonObject ();
		o.Add ("_t", "ReferralRequest");
		// A null uid is left out of the JSON instead of being written as null.
		if (uid != null) o.Add ("uid", uid);
		return o;
	}


	public override string url
	{
		get { return "integration/referral"; }
	}


	public static AbstractRequest ReportReferer (string uid)
	{
		return Server.WrapRequest (new ReferralRequest (uid));
	}


	/// <summary>
	/// The referer string becomes the uid field of the request that is wrapped and posted.
	/// </summary>
	public static void ReportRefererRequest (string referer)
	{
		Server.SendPostRequest (ReportReferer (referer), delegate(WWWRequest request) {
		});
	}
}
