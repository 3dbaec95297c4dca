/*
 * Implements the analytics interface by writing each event to the Unity console instead of sending
 * it anywhere; Init and Quit do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DummyAnalyticsProvider : IAnalytics
{
	public void Init()
	{
	}
	
	public void Event(string key, Dictionary<string,string> parameters)
	{
		Log("Event", key, parameters);
	}
	
	public void BeginEvent(string key, Dictionary<string,string> parameters)
	{
		Log("BeginEvent", key, parameters);
	}
	
	public void EndEvent(string key, Dictionary<string,string> parameters)
	{
		Log("EndEvent", key, parameters);
	}
	
	private void Log(string type, string key, Dictionary<string,string> parameters)
	{
		// Builds, for example, "Analytics(Event):Win { Mode = Classic, Level = 3 }"; a null or
		// empty dictionary leaves only the prefix and the key.
		string t = "Analytics("+type+"):"+key;
		if ( parameters!=null && parameters.Count>0 )
		{
			t+=" { ";
			int i = 0;
			foreach( var pair in parameters )
			{
				// The counter puts the comma only between pairs, never before the first one.
				if ( i!=0 )
					t+=", ";
				t+=pair.Key+" = "+pair.Value;
				i++;
			}
			t+=" }";
		}
		Debug.Log(t);
	}
	
	public void Quit()
	{
	}
}
