/*
 * Plays game sound through engine AudioSources. Setup comes from a JSON text asset loaded from
 * Resources on Awake, and the first instance registers itself with SoundManager. The config
 * defines channels, each with a max volume, a single-event flag and the event names routed to it,
 * plus a config for each event. Clips come from the serialized array and are looked up by name.
 * Per-channel volume and mute are kept on the loaded channel, in an in-memory cache and in
 * PlayerPrefs, and the getters fall back through those in that order. Coroutines on this component
 * watch for a sound's end, fade sources in or out, and keep reclaiming each channel's sources
 * every tenth of a second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Implement SoundMananger componemt use unity AudioSource
/// </summary>
public class UnitySoundImpl : MonoBehaviour, ISoundImplementation {

    /// <summary>
    ///  PlayerPrefab volume
    /// </summary>
    private const string PlayerPrefsVolumePrefix = "Volume_";

    /// <summary>
    /// PlayerPrefs key prefix for a channel's mute flag. The flag is stored as 1 or 0 and read back
    /// as muted when greater than zero.
    /// </summary>
    private const string PlayerPrefsMutePrefix = "Mute_";

    /// <summary>
    ///  clip list
    /// </summary>
    [SerializeField]
    AudioClip [] m_clips;

    /// <summary>
    /// Maps an event name to the channel that plays it, filled from each channel's events list.
    /// </summary>
    Dictionary<string, UnitySoundChannel> m_lookupChannel = new Dictionary<string, UnitySoundChannel>();

    /// <summary>
    /// Maps a clip name to its clip, built from m_clips. Names must be unique, or the Add in
    /// LoadConfig throws.
    /// </summary>
    Dictionary<string, AudioClip> m_lookupClip = new Dictionary<string, AudioClip>();
    
    
    /// <summary>
    ///  config Path in resources directory
    /// </summary>
    [SerializeField]
    string m_configPath;

    [SerializeField]
    bool m_debugSound;

    Dictionary<string, UnitySoundEventConfig> m_eventConfig = new Dictionary<string, UnitySoundEventConfig>();

    /// <summary>
    /// Volumes set or read by channel name, kept even for channels not in the config. LoadConfig
    /// re-applies them on top of the PlayerPrefs values.
    /// </summary>
    Dictionary<string, float> m_channelVolume = new Dictionary<string, float>();

    /// <summary>
    /// Mute flags set or read by channel name. Unlike volumes, LoadConfig does not re-apply these;
    /// it reads PlayerPrefs instead.
    /// </summary>
    Dictionary<string, bool> m_channelMute = new Dictionary<string, bool>();

    private float m_volume = 1;

    public float Volume {
        get {
            return m_volume;
        }

        set {
            // Clamped to 0..1 before the comparison, so 1.5 becomes 1 and changes nothing if the
            // volume is already 1. A change is pushed to every loaded channel as its BaseVolume.
            float newVal = Mathf.Clamp(value, 0f, 1f);
            if(m_volume != newVal)
            {
                m_volume = newVal;
                foreach(var channel in m_channels.Values)
                {
                    channel.BaseVolume = m_volume;
                }
            }
        }
    }


    /// <summary>
    ///  channel Name list
    /// </summary>
    Dictionary<string, UnitySoundChannel> m_channels = new Dictionary<string, UnitySoundChannel>();

    /// <summary>
    /// Set by the first instance to wake. Later instances log an error but still load their config
    /// and run their own reclaim loop.
    /// </summary>
    internal static UnitySoundImpl s_instance;

    void Awake()
    {
        // Forces the engine time scale back to 1 when the component wakes.
        Time.timeScale = 1;
        if (s_instance == null)
        {
            s_instance = this;
            SoundManager.SetSoundImplementation(this);
        }
        else
        {
            Debug.LogError("Multible UnitySoundImpl active");
        }
        LoadConfig();

        StartCoroutine(ReclameSources());
    }

    void LoadConfig()
    {
        // m_configPath is a Resources path. Missing or non-text data logs an error and leaves any
        // earlier lookups untouched, because clearing happens only after both checks pass.
        object data = Resources.Load(m_configPath);
        if (data == null)
        {
            Debug.LogError("Data File not found " + m_configPath);
            return;
        }
        
        TextAsset textAsset = data as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("Data file not a TextAsset");
            return;
        }

        m_channels.Clear();
        m_lookupChannel.Clear();
        m_lookupClip.Clear();

        JSONNode jsonNode = JSON.Parse(textAsset.text);

        JSONArray channels = jsonNode["channels"].AsArray;
        foreach(JSONNode node in channels)
        {
            string name = node["name"].Value;
            UnitySoundChannel channel = new UnitySoundChannel(name);
            channel.MaxVolume = node["maxVolume"].AsFloat;

            if(PlayerPrefs.HasKey(PlayerPrefsVolumePrefix + name))
            {
                channel.Volume = PlayerPrefs.GetFloat(PlayerPrefsVolumePrefix + name);
            }

            if (PlayerPrefs.HasKey(PlayerPrefsMutePrefix + name))
            {
                channel.Mute = PlayerPrefs.GetInt(PlayerPrefsMutePrefix + name) > 0;
            }

            // Dictionary.Add throws on a repeated channel name. The Add below also throws on an
            // event listed under two channels. Either case aborts the rest of the load.
            m_channels.Add(name, channel);

            channel.SingleEvent = node["singleEvent"].AsBool;

            JSONArray events = node["events"].AsArray;
            foreach(JSONNode eventNode in events)
            {
                m_lookupChannel.Add(eventNode.Value, channel);
            }

            Debug.Log("Channel " + name + " is mute:" +channel.Mute);
        }

        var eventConfigs = jsonNode["eventConfig"].AsArray;
        foreach(JSONNode node in eventConfigs)
        {
            string name = node["name"].Value;
            // Uses indexer assignment, so a repeated event config name keeps the last entry.
            m_eventConfig[name] = UnitySoundEventConfig.ReadJSON(node);
        }

        foreach (var clip in m_clips)
        {
            if (clip != null)
            {
                m_lookupClip.Add(clip.name, clip);
            }
        }

        // In-memory volumes from earlier SetChannelVolume or GetChannelVolume calls override the
        // PlayerPrefs values read above.
        foreach (var pair in m_channelVolume)
        {
            UnitySoundChannel channel;
            if (m_channels.TryGetValue(pair.Key, out channel))
            {
                channel.Volume = pair.Value;
            }
        }

        // The parsed data has already been copied into the lookups, so the text asset is released.
        Resources.UnloadAsset(textAsset);
        
    }

    #region implement ISoundImplementation

    /// <summary>
    /// Query an sound event by sound event  name, called by SoundManager's GetSoundEvent
    /// </summary>
    /// <param name="eventName"></param>
    /// <returns></returns>
    public ISoundEvent GetSoundEvent(string eventName)
    {
        UnitySoundChannel channel;
        UnitySoundEventConfig config = null;
        // An event needs both a channel mapping and an eventConfig entry. If either is missing,
        // SoundManager's shared void event is returned.
        if(m_lookupChannel.TryGetValue(eventName, out channel) && m_eventConfig.TryGetValue(eventName, out config))
        {
            return new UnitySoundEvent(eventName, this, channel, config);
        }

        return SoundManager.VoidSoundEvent;
    }

    public float GetChannelVolume(string channelName)
    {
        UnitySoundChannel channel;
        // Fallback order: the loaded channel, then the cached value, then PlayerPrefs (cached on
        // first read), then a default of 1.
        if(m_channels.TryGetValue(channelName, out channel))
        {
            return channel.Volume;
        }
        else if(m_channelVolume.ContainsKey(channelName))
        {
            return m_channelVolume[channelName];
        }
        else if( PlayerPrefs.HasKey(PlayerPrefsVolumePrefix + channelName))
        {
            float volume = PlayerPrefs.GetFloat(PlayerPrefsVolumePrefix + channelName);
            m_channelVolume[channelName] = volume;
            return volume;
        }
        else
        {
            return 1;
        }
    }

    public void SetChannelVolume(string channelName, float value)
    {
        UnitySoundChannel channel;
        if (m_channels.TryGetValue(channelName, out channel))
        {
            channel.Volume = value;
        }

        // Cached and saved even when the channel is not loaded, so a later LoadConfig or
        // GetChannelVolume picks the value up.
        m_channelVolume[channelName] = value;
        PlayerPrefs.SetFloat(PlayerPrefsVolumePrefix + channelName, value);
    }


    

    public bool GetChannelMute(string channelName)
    {
        UnitySoundChannel channel;
        if (m_channels.TryGetValue(channelName, out channel))
        {
            return channel.Mute;
        }
        else if (m_channelMute.ContainsKey(channelName))
        {
            return m_channelMute[channelName];
        }
        else if (PlayerPrefs.HasKey(PlayerPrefsMutePrefix + channelName))
        {
            // The saved flag is cached, so later reads skip PlayerPrefs.
            return m_channelMute[channelName] = PlayerPrefs.GetInt(PlayerPrefsMutePrefix + channelName) > 0;
        }
        else
        {
            return false;
        }
    }

    public void SetChannelMute(string channelName, bool isMute)
    {
        UnitySoundChannel channel;
        if (m_channels.TryGetValue(channelName, out channel))
        {
            channel.Mute = isMute;
        }

        // Stored in the cache and in PlayerPrefs whether or not the channel is loaded. A later
        // LoadConfig reads the flag back from PlayerPrefs.
        m_channelMute[channelName] = isMute;
        PlayerPrefs.SetInt(PlayerPrefsMutePrefix + channelName, isMute ? 1:0 );

        Debug.Log("SetChannelMute :Mute_" + channelName + ":" + PlayerPrefs.GetInt(PlayerPrefsMutePrefix + channelName));
    }

    #endregion

    /// <summary>
    /// Retrive a audio clip by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip GetClip(string name)
    {
        AudioClip result = null;
        if(m_lookupClip.TryGetValue(name, out result))
        {
            return result;
        }

        // A missing name logs a warning and returns null, so callers must handle null.
        Debug.LogWarning("Clip:" + name + ", not in Clip List");
        
        return null;
    }

    internal CoroutineState WatchSoundEnd(AudioSource source, Action callback)
    {
        CoroutineState state = new CoroutineState();
        // StartCoroutine runs the worker up to its first yield right away. By the time the state
        // is returned, RunState is Running, or already Stoped if the source was not playing.
        StartCoroutine(WatchSoundEndWorker(source,state, callback));
        return state;
    }

    private IEnumerator WatchSoundEndWorker(AudioSource source, CoroutineState state,Action callback)
    {
        state.RunState = CoroutineRunState.Running;
        // Polls once per frame. Setting CommandState to anything other than Request ends the watch
        // early and also skips the callback.
        while (source.isPlaying && state.CommandState == CoroutineCommandState.Request)
        {
            yield return null;
        }
        if (callback != null &&  state.CommandState == CoroutineCommandState.Request)
        {
            callback();
        }
        // Set on both the normal end and the early end, so anything waiting on RunState is
        // released either way.
        state.RunState = CoroutineRunState.Stoped;
    }

    internal void FadeOut(AudioSource source, float ammoutnPerSec, System.Action callback)
    {
        StartCoroutine(FadeOutWorker(source, ammoutnPerSec, callback));
    }

    private IEnumerator FadeOutWorker(AudioSource source, float ammoutnPerSec, System.Action callback)
    {

        // Lowers the volume by the rate times the frame time; at 0.5 per second from volume 1 this
        // takes about two seconds. A destroyed source ends the loop; otherwise the rate must be
        // positive for the loop to end.
        while (source != null && source.volume > 0)
        {
            source.volume -= ammoutnPerSec * Time.deltaTime;
            yield return null;
        }

        if (source != null)
        {
            source.Stop();
        }

        // The callback runs even when the source was destroyed mid-fade.
        if (callback != null)
        {
            callback();
        }
    }

    

    internal void FadeIn(UnitySoundEvent soundEvent, AudioSource source, float ammoutnPerSec, System.Action callback)
    {
        StartCoroutine(FadeInWorker(soundEvent,source, ammoutnPerSec, callback));
    }

    private IEnumerator FadeInWorker(UnitySoundEvent soundEvent,AudioSource source, float ammoutnPerSec, System.Action callback)
    {

        var channel = soundEvent.Channel;

        // The target is the channel's InternalVolume, read again each frame. The last step can
        // overshoot, so the volume is set exactly to the target after the loop.
        while (source.volume < channel.InternalVolume)
        {
            source.volume += ammoutnPerSec * Time.deltaTime;
            yield return null;
        }

        source.volume = channel.InternalVolume;

        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator ReclameSources()
    {
        while (true)
        {
            // Without this wait, an empty channel table would loop without yielding and stall the
            // frame.
            if (m_channels.Count == 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            foreach (var channel in m_channels.Values)
            {
                // One channel is reclaimed per 0.1 s wait, so a full pass over three channels
                // takes about 0.3 s.
                yield return new WaitForSeconds(0.1f);
                channel.RecalimSources();
            }
        }
    }


}
