/// <summary>
/// Static front for all sound calls, forwarding each one to a single replaceable
/// ISoundImplementation. Until SetSoundImplementation installs another backend, VoidSoundImpl
/// answers. It returns the shared VoidSoundEvent, whose methods do nothing and which never reports
/// playing, so callers can compare against VoidSoundEvent to tell that no real sound exists. Volume
/// and channel settings live in the backend, so values given to the previous one are not carried
/// over when it is replaced.
/// </summary>
public class SoundManager
{
    private static ISoundEvent m_VoidSoundEvent = new VoidSoundEventImpl();

    private static ISoundImplementation s_impl = new VoidSoundImpl();

    public static ISoundEvent VoidSoundEvent
    {
        get { return m_VoidSoundEvent; }
    }
    
    public static float Volume
    {
        get { return s_impl.Volume; }
        set { s_impl.Volume = value; }
    }

    public static void SetSoundImplementation( ISoundImplementation impl )
    {
        s_impl = impl;
    }

    public static ISoundEvent GetSoundEvent( string eventName )
    {
        return s_impl.GetSoundEvent( eventName );
    }

    public static ISoundEvent PlaySoundEvent( string eventName )
    {
        DebugUtil.Log( "PlaySoundEvent:"+eventName);
        var snd = GetSoundEvent( eventName );
        // Play is called on whatever the backend returns, including the void event, which ignores
        // it.
        snd.Play();
        return snd;
    }

    public static float GetChannelVolume( string channelName )
    {
        return s_impl.GetChannelVolume( channelName );
    }

    public static void SetChannelVolume(
        string channelName,
        float value )
    {
        s_impl.SetChannelVolume( channelName, value );
    }

    public static bool GetChannelMute( string channelName )
    {
        return s_impl.GetChannelMute( channelName );
    }

    public static void SetChannelMute(
        string channelName,
        bool isMute )
    {
        s_impl.SetChannelMute( channelName, isMute );
    }

    public class VoidSoundImpl : ISoundImplementation
    {
        public float Volume
        {
            // The void backend reports volume 0 and drops writes, while each channel reads as full
            // volume and unmuted.
            get => 0.0f;
            set
            {
            }
        }

        public ISoundEvent GetSoundEvent( string eventName )
        {
            return VoidSoundEvent;
        }

        public float GetChannelVolume( string channelName )
        {
            return 1.0f;
        }

        public void SetChannelVolume(
            string channelName,
            float value )
        {
        }

        public bool GetChannelMute( string channelName )
        {
            return false;
        }

        public void SetChannelMute( string channelName, bool isMute )
        {
        }
    }

    public class VoidSoundEventImpl : ISoundEvent
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Stop( bool fadeOut )
        {
        }

        public void Pause()
        {
        }

        public void Reset()
        {
        }

        public bool IsPlaying
        {
            get => false;
        }

        public void StartEffect( SoundEffect effect )
        {
        }
    }
}
