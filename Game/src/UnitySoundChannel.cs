using System.Collections.Generic;
using UnityEngine;

public class UnitySoundChannel
{
    private bool m_mute; // mute sound

    private UnitySoundEvent m_activeSingleEvent;

    /// <summary>
    /// When true, only one event plays on this channel at a time.
    /// </summary>
    private bool m_singleEvent = false; // true,event always play once

    private string m_name;

    private float m_baseVolume;

    private float m_maxVolume;

    private float m_volume;

    private float m_internalVolume;

    private List<AudioSource> m_sources;

    private Stack<AudioSource> m_sourcesUnused;

    private Dictionary<AudioSource, UnitySoundEvent> m_mappedEvents;

    public UnitySoundChannel( string name )
    {
        m_name = name;

        m_baseVolume = 1.0f;
        m_maxVolume = 1.0f;
        m_volume = 1.0f;
        m_internalVolume = 1.0f;
        m_sources = new List<AudioSource>();
        m_sourcesUnused = new Stack<AudioSource>();
        m_mappedEvents = new Dictionary<AudioSource, UnitySoundEvent>();
    }

    public float BaseVolume
    {
        get { return m_baseVolume; }
        set
        {
            float vol = Mathf.Clamp( value, 0.0f, 1.0f );
            if( m_baseVolume != vol ) {
                m_baseVolume = vol;
                UpdateVolume();
            }
        }
    }

    public float MaxVolume
    {
        get { return m_maxVolume; }
        set
        {
            float vol = Mathf.Clamp( value, 0.0f, 1.0f );
            if( m_maxVolume != vol ) {
                m_maxVolume = vol;
                UpdateVolume();
            }
        }
    }

    public float Volume
    {
        get { return m_volume; }
        set
        {
            float vol = Mathf.Clamp( value, 0.0f, 1.0f );
            if( m_volume != vol ) {
                m_volume = vol;
                UpdateVolume();
            }
        }
    }

    public bool Mute
    {
        get { return m_mute; }
        set
        {
            if( m_mute != value ) {
                m_mute = value;
                UpdateVolume();
            }
        }
    }

    public bool SingleEvent
    {
        get { return m_singleEvent; }
        set { m_singleEvent = value; }
    }

    internal float InternalVolume
    {
        // Volume scales between 0 and MaxVolume, then by BaseVolume; e.g. max 0.8, volume 0.5,
        // base 0.5 gives 0.2.
        get { return Mathf.Lerp( 0.0f, m_maxVolume, m_volume ) * m_baseVolume; }
    }

    public string Name
    {
        get { return m_name; }
    }

    internal AudioSource GetSource( UnitySoundEvent soundEvent )
    {
        // Popped sources that are still playing are dropped from the stack but stay in m_sources;
        // sources reclaimed meanwhile are no longer in m_sources and are dropped too.
        while( m_sourcesUnused.Count > 0 ) {
            var source = m_sourcesUnused.Pop( );
            if( m_sources.Contains( source ) && !source.isPlaying ) {
                // A fade may have left the reused source at another volume.
                source.volume = m_internalVolume;
                MapEvent( source, soundEvent );
                return source;
            }
        }

        // New sources live on the shared sound implementation object and start with the channel's
        // current volume and mute.
        var aSource = UnitySoundImpl.s_instance
                                    .gameObject.AddComponent<AudioSource>();
        aSource.volume = m_internalVolume;
        aSource.mute = m_mute;
        m_sources.Add( aSource );
        MapEvent( aSource, soundEvent );
        return aSource;
    }

    /// <summary>
    /// Returns an event's source to the unused stack.
    /// </summary>
    internal void ReleaseSource( AudioSource source )
    {
        if( source != null ) {
            m_sourcesUnused.Push( source );
        }
    }

    /// <summary>
    /// Maps the event with source, to allow for information of the currently
    /// played sound event to be discovered ( future use? )
    /// </summary>
    private void MapEvent( AudioSource source, UnitySoundEvent soundEvent )
    {
        m_mappedEvents[ source ] = soundEvent;
    }

    /// <summary>
    /// Update the volume based on base volume, clamped volume
    /// </summary>
    private void UpdateVolume()
    {
        // Cached so new sources get the same volume without recomputing.
        m_internalVolume = InternalVolume;
        for( int i = 0; i < m_sources.Count; i++ ) {
            var source = m_sources[ i ];
            if( source != null ) {
                // Might as well update mute as well here if required
                source.volume = m_internalVolume;
                source.mute = m_mute;
            }
        }
    }

    public bool CheckSingleChannelPlay( UnitySoundEvent soundEvent )
    {
        if( m_singleEvent ) {
            if( m_activeSingleEvent != null && m_activeSingleEvent.IsPlaying ) {
                // Replaying the event still playing is refused; a different event fades the old one
                // out and takes over. A finished or stopped event no longer holds the channel.
                if( soundEvent.Name == m_activeSingleEvent.Name ) {
                    return false;
                }
                else {
                    m_activeSingleEvent.Stop( true );
                }
            }

            m_activeSingleEvent = soundEvent;
        }

        return true;
    }

    public void DebugChannel()
    {
        foreach( var source in m_sources ) {
            if( source != null && source.clip != null ) {
                var evt = "no mapped event";
                UnitySoundEvent mappedEvent;
                if( m_mappedEvents.TryGetValue( source, out mappedEvent )
                    && mappedEvent != null ) {
                    evt = "Event :" + mappedEvent.Name;
                }

                GUILayout.Label(
                    source.clip.name + ": playing:"
                    + source.isPlaying + ", time:" + source.time
                    + ", volume:" + source.volume + ", "
                    + evt );
            }
        }
    }

    /// <summary>
    /// Cleans up unused sound engines
    /// </summary>
    public void RecalimSources()
    {
        // Destroyed sources leave the list and the event map.
        int recycled = 0;
        foreach( var source in m_sources.ToArray() ) {
            if( source != null ) {
                if( !source.isPlaying ) {
                    recycled++;
                    GameObject.Destroy( source );
                    m_sources.Remove( source );
                    m_mappedEvents.Remove( source );
                }
            }
        }
    }
}
