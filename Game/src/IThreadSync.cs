using System;

/// <summary>
/// Hands the main thread's frame and pause events to plain classes that are no MonoBehaviour.
/// Handlers may add or remove themselves while an event is raised.
/// </summary>
public interface IThreadSync
{
	event Action OnUpdate;

	event Action<bool> OnAppPause;
}
