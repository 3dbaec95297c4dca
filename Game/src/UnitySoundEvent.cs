using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Unity sound event configuration.
/// Configures a Unity SoundEvent based on JSON sound configuration data
/// </summary>
public class UnitySoundEventConfig
{
    public UnitySoundEventConfig()
    {
        Loop = false;
        Clips = new List<string>();
    }

    /// <summary>
    /// Gets a value indicating whether this instance is a sequence sound event,
    /// containing in sound effect, clip list and/or out sound effect sequence
    /// </summary>
    /// <value><c>true</c> if this instance is sequence; otherwise, <c>false</c>.</value>
    public bool IsSequence
    {
        // Play checks InClip itself rather than this property.
        get { return ( !string.IsNullOrEmpty( this.InClip ) || !string.IsNullOrEmpty( this.OutClip ) ); }
    }

    /// <summary>
    /// The loop flag
    /// </summary>
    public bool Loop;

    /// <summary>
    /// The "in clip", played first.
    /// </summary>
    public string InClip;

    /// <summary>
    /// List of clips to play and loop ( maybe ), unit "random"
    /// </summary>
    public List<string> Clips;

    /// <summary>
    /// The "out clip", played after playback ends (assuming loop)
    /// </summary>
    public string OutClip;

    /// <summary>
    /// If true, will instantly come out
    /// </summary>
    public bool OutImmediately;

    /// <summary>
    /// Reads the json configuration
    /// </summary>
    public static UnitySoundEventConfig ReadJSON( JSONNode node )
    {
        var config = new UnitySoundEventConfig();
        config.Loop = node[ "loop" ].AsBool;
        // Without a "clips" array the event's own name is used as its single clip.
        var clips = node[ "clips" ];
        {
            if( clips != null ) {
                foreach( JSONNode clp in clips.AsArray ) {
                    config.Clips.Add( clp.Value );
                }
            }
            else {
                // no clips
                config.Clips.Add( node[ "name" ].Value );
            }
        }

        var inClip = node[ "inClip" ];
        // Unset in/out clips stay null, which Play and Stop treat as no intro or outro.
        if( inClip != null ) {
            config.InClip = inClip;
        }

        var outClip = node[ "outClip" ];
        if( outClip != null ) {
            config.OutClip = outClip;
        }

        var outImm = node[ "outImmediately" ];
        if( outClip != null ) {
            config.OutImmediately = outImm.AsBool;
        }

        return config;
    }
}

public class UnitySoundEvent : ISoundEvent
{
    private string m_name;
    private UnitySoundImpl m_imp;
    private UnitySoundChannel m_channel;
    private AudioSource m_source;
    private UnitySoundEventConfig m_config;
    private CoroutineState m_watchEnd;

    public UnitySoundEvent(string name,
                           UnitySoundImpl imp,
                           UnitySoundChannel channel,
                           UnitySoundEventConfig cfg )
    {
        m_name = name;
        m_imp = imp;
        m_channel = channel;
        m_config = cfg;
    }
    
    public string Name
    {
        get { return m_name; }
    }

    public bool IsPlaying
    {
        get
        {
            if( m_source == null ) {
                return false;
            }
            else {
                return m_source.isPlaying;
            }
        }
    }
    
    public UnitySoundChannel Channel
    {
        get
        {
            return m_channel;
        }
    }
    
    public void Play()
    {
        if( IsPlaying ) {
            // already playing
            Debug.Log( "already Playing:" + m_source.clip.name );
            return;
        }

        // Channel rules can refuse playback, which means Play may silently do nothing.
        if( m_channel != null && !m_channel.CheckSingleChannelPlay( this ) ) {
            Debug.Log( "already Playing:" + m_name + " on singleEvent channel" );
            return;
        }
        
        var isSequence = !string.IsNullOrEmpty( m_config.InClip );
        if( isSequence ) {
            // play intro
            PlayIn();
        }
        else {
            PlayMain();
        }
    }

    private void SetupSource( string clip, bool loop )
    {
        // Each clip takes a source from the channel after handing back the one before, so intro,
        // main and outro reuse one source unless it was reclaimed in between.
        m_channel.ReleaseSource( m_source );
        m_source = m_channel.GetSource( this );
        m_source.clip = m_imp.GetClip( clip );
        m_source.loop = loop;
    }
    
    public void Stop()
    {
        if( m_source != null ) {
            m_source.Stop();
            m_source.loop = false;
        }
        // Cancelling the end watcher stops a pending intro-to-main or loop continuation.
        if( m_watchEnd != null ) {
            m_watchEnd.CommandState = CoroutineCommandState.Cancel;
        }
        var isSequence = !string.IsNullOrEmpty( m_config.OutClip );
        if( isSequence ) {
            // play outro
            if( m_config.OutImmediately ) {
                PlayOut();
            }
            else {
                // Without OutImmediately the outro waits until the current source has finished.
                m_watchEnd = m_imp.WatchSoundEnd( m_source, PlayOut );
            }
        }
    }
    
    public void Stop( bool fadeOut )
    {
        if( fadeOut ) {
            // Fades over 2 seconds and then calls the plain Stop.
            m_imp.FadeOut( m_source, 2.0f, Stop );
        }
        else {
            Stop();
        }
    }

    public void Pause()
    {
        // Throws if the event never played or was reset.
        m_source.Pause();
    }
    
    public void Reset()
    {
        m_source.Stop();
        m_source = null;
        if( m_watchEnd != null ) {
            m_watchEnd.CommandState = CoroutineCommandState.Cancel;
        }
    }
    
    /// <summary>
    /// Plays the intro.
    /// </summary>
    private void PlayIn()
    {
        SetupSource( m_config.InClip, false );
        m_source.Play();
        m_watchEnd = m_imp.WatchSoundEnd( m_source, PlayMain );
    }

    private void PlayMain()
    {
        if( m_config.Clips.Count <= 0 ) {
            Debug.LogWarning(
                "Unable to play sound event with no clips defines:" + m_name );
            return;
        }
        // A single clip loops on the source; several clips are reshuffled one at a time on each
        // end.
        bool loopFlag = ( m_config.Loop && m_config.Clips.Count == 1 );
        SetupSource(
            m_config.Clips[ UnityEngine.Random.Range(
                0,
                m_config.Clips.Count ) ],
            loopFlag );
        m_source.Play();

        if( m_config.Loop && m_config.Clips.Count > 1 ) {
            // Count is > 1, watch for end and replay playmain
            m_watchEnd = m_imp.WatchSoundEnd(
                m_source,
                PlayMain );
        }
    }

    private void PlayOut()
    {
        SetupSource( m_config.OutClip, false );
        m_source.Play();
    }

    public void StartEffect( SoundEffect effect )
    {
        // Effects only apply while playing; otherwise the call does nothing.
        if( IsPlaying ) {
            switch( effect ) {
                case SoundEffect.FadeIn:
                    m_imp.FadeIn( this, m_source, 2.0f, null );
                    break;

                case SoundEffect.FadeOut:
                    m_imp.FadeOut( m_source, 2.0f, Stop );
                    break;
            }
        }
    }
}
