// Stand-in for the Prime31 Flurry analytics plug-in (FlurryAndroid), as AndroidFlurryAnalyticsProvider
// calls it: every call is printed with its parameters instead of being sent.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class FlurryAndroid
{
	private static readonly List<string> s_timedEvents = new List<string>();

	public static void onStartSession(string apiKey, bool flag1, bool flag2)
	{
		Debug.Log("FlurryAndroid: onStartSession " + apiKey + " " + flag1 + " " + flag2);
	}

	public static void onEndSession()
	{
		Debug.Log("FlurryAndroid: onEndSession");
	}

	/// <summary>A timed event stays open until endTimedEvent with the same name.</summary>
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		if (isTimed)
			s_timedEvents.Add(eventName);
		Debug.Log("FlurryAndroid: logEvent " + eventName + Format(parameters) + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		bool open = s_timedEvents.Remove(eventName);
		Debug.Log("FlurryAndroid: endTimedEvent " + eventName + Format(parameters) + (open ? "" : " (not started)"));
	}

	private static string Format(Dictionary<string, string> parameters)
	{
		if (parameters == null || parameters.Count == 0)
			return "";
		StringBuilder text = new StringBuilder(" {");
		bool first = true;
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			text.Append(first ? "" : ", ").Append(pair.Key).Append('=').Append(pair.Value);
			first = false;
		}
		return text.Append('}').ToString();
	}
}
