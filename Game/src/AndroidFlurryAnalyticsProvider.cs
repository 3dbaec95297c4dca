/*
 * Forwards the analytics interface to the Flurry Android plugin; Init opens its session and Quit
 * closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidFlurryAnalyticsProvider: IAnalytics
{
	private const string apiKey = "YOUR_FLURRY_API_KEY";
	
	public void Init()
	{
		FlurryAndroid.onStartSession(apiKey, false, true);
	}
	
	public void Event(string key, Dictionary<string, string> parameters)
	{
		FlurryAndroid.logEvent(key, parameters, false);
	}
	
	public void BeginEvent(string key, Dictionary<string, string> parameters)
	{
		// The true flag logs the event as timed, so EndEvent can close it under the same key.
		FlurryAndroid.logEvent(key,parameters,true);
	}
	
	public void EndEvent(string key, Dictionary<string, string> parameters)
	{
		FlurryAndroid.endTimedEvent(key,parameters);
	}
	
	public void Quit()
	{
		FlurryAndroid.onEndSession();
	}
}
