using System;
using UnityEngine;

/// <summary>
/// Lives on the "Services" object and raises OnUpdate every frame and OnAppPause when the
/// application is paused or resumed. A handler may unsubscribe while the event is raised: the
/// handlers are taken before the call, so the change applies from the next raise.
/// </summary>
public class ThreadSync : MonoBehaviour, IThreadSync
{
	public event Action OnUpdate;

	public event Action<bool> OnAppPause;

	void Update()
	{
		Action handler = OnUpdate;
		if (handler != null)
		{
			handler();
		}
	}

	void OnApplicationPause(bool paused)
	{
		Action<bool> handler = OnAppPause;
		if (handler != null)
		{
			handler(paused);
		}
	}
}
