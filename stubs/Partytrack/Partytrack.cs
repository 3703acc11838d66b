// Stand-in for the Partytrack ad-tracking plug-in: keeps what it is given (start, configuration, events, payments); sends nothing.
using System.Collections.Generic;

public static class Partytrack
{
	public const string ClientID = "client_id";

	public static int AppId { get; private set; }
	public static string AppKey { get; private set; }
	public static readonly Dictionary<string, string> Configure = new Dictionary<string, string>();
	public static readonly List<string> Sent = new List<string>();

	public static void start(int appId, string appKey)
	{
		AppId = appId;
		AppKey = appKey;
	}

	public static void setConfigure(string key, string value) { Configure[key] = value; }

	public static void sendEvent(int eventId) { Sent.Add("event " + eventId); }

	public static void sendPayment(string itemName, int itemNum, string currency, double price)
	{
		Sent.Add("payment " + itemName + " x" + itemNum + " " + price + " " + currency);
	}
}
