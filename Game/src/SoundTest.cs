/*
 * Draws five immediate-mode GUI buttons that each start a named music event through SoundManager;
 * PlayMusic stops the event it started last before starting the new one and keeping its handle.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour {
	
	private ISoundEvent m_event;
	
	//UI methods
	
	private void OnGUI()
	{
		GUILayout.BeginArea(new Rect(100, 300, 100, 400));
		
		if (GUILayout.Button("MusicMenu"))
		{
			PlayMusic("MusicMenu");
		}
		
		if (GUILayout.Button("MusicClassic"))
		{
			PlayMusic("MusicClassic");
		}

		if (GUILayout.Button("MusicProgressive"))
		{
			PlayMusic("MusicProgressive");
		}
		
		if (GUILayout.Button("MusicPuzzle"))
		{
			PlayMusic("MusicPuzzle");
		}

		if (GUILayout.Button("MusicVersus"))
		{
			PlayMusic("MusicVersus");
		}
		GUILayout.EndArea();
	}
	
	private void PlayMusic(string eventName)
	{
		if (m_event != null) {
			m_event.Stop(true);
		}
		m_event = SoundManager.PlaySoundEvent(eventName);
	}
}
