/*
 * Brackets each app run with a timed "AppRun" analytics event. Start opens it, and a pause ends it
 * and closes the analytics session. A resume starts a new session and reopens the event, and
 * quitting ends it.
 */
using UnityEngine;

public class AnalyticsAppEvents : MonoBehaviour
{
	private bool m_hasStarted = false;
	
	void Start()
	{
		m_hasStarted = true;
		Services.Analythics.BeginEvent("AppRun", new System.Collections.Generic.Dictionary<string, string>(){ {"Event", "Start"} });
	}
	
	void OnApplicationPause(bool pause)
	{
		// Pause callbacks that arrive before Start are ignored, so no end is sent without a
		// matching begin.
		if ( m_hasStarted == false )
			return;
		
		if ( pause )
		{
			Services.Analythics.EndEvent("AppRun", new System.Collections.Generic.Dictionary<string, string>(){ {"Event", "Pause"} });
			Services.Analythics.Quit();
		}
		else
		{
			Services.Analythics.Init();
			Services.Analythics.BeginEvent("AppRun", new System.Collections.Generic.Dictionary<string, string>(){ {"Event", "Resume"} });
		}
	}
	
	void OnApplicationQuit()
	{
		Services.Analythics.EndEvent("AppRun", new System.Collections.Generic.Dictionary<string, string>(){ {"Event", "Quit"} });
		Services.Analythics.Quit();
	}
	
}
