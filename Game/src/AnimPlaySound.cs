/*
 * Plays named sound events through SoundManager and keeps the event per name. Calling PlaySound
 * again while that event is still playing does nothing, and StopSound can stop it later.
 */
using System.Collections.Generic;

/// <summary>
/// Anim play sound.
/// </summary>
using UnityEngine;

[RequireComponent( typeof( Animator ) )]
public class AnimPlaySound : MonoBehaviour
{
    private Dictionary<string, ISoundEvent> m_sounds =
        new Dictionary<string, ISoundEvent>();

    public void PlaySound( string eventName )
    {
        bool found = false;
        if( m_sounds.TryGetValue( eventName, out ISoundEvent soundEvent ) ) {
            found = true;
            if( soundEvent.IsPlaying ) {
                return;
            }
        }

        soundEvent = SoundManager.PlaySoundEvent( eventName );
        // A null or void result is not stored, so a later call looks the name up again.
        if( soundEvent == null || ReferenceEquals(
                soundEvent, SoundManager.VoidSoundEvent ) ) return;
        if( found ) {
            m_sounds[ eventName ] = soundEvent;
        } else {
            m_sounds.Add( eventName, soundEvent );
        }
    }

    public void StopSound( string eventName )
    {
        if( m_sounds.TryGetValue( eventName, out ISoundEvent soundEvent ) ) {
            soundEvent.Stop();
        }
    }
}
