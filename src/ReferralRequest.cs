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
		JsonObject o = JsonObject.Parse (s);
		return DeserializeJson (o);
	}

	public static ReferralRequest DeserializeJson (JsonObject source)
	{
		// A null source yields null rather than a request with no uid.
		if (source == null) return null;
		ReferralRequest result = new ReferralRequest { uid = source.GetString ("uid")};
		return result;
	}

	public override string Serialize ()
	{
		return SerializeJson ().ToString ();
	}

	public JsonObject SerializeJson ()
	{
		JsonObject o = new JsonObject ();
		o.Add ("_t", "ReferralRequest");
		// A null uid is left out of the message entirely rather than written as a null value.
		if (uid != null) o.Add ("uid", uid);
		return o;
	}


	public override string url
	{
		get { return "integration/referral"; }
	}


	public static AbstractRequest ReportReferer (string uid)
	{
		ReferralRequest request = new ReferralRequest (uid);
		return Server.WrapRequest (request);
	}


	public static void ReportRefererRequest (string referer)
	{
		// The empty callback means the server's reply is never acted on.
		Server.SendPostRequest (ReportReferer (referer), delegate(WWWRequest request) {
		});
	}
}
