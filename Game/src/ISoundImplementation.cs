/// <summary>
/// The sound back end behind SoundManager: master volume, sound events by name, and the volume
/// and mute state of each channel.
/// </summary>
public interface ISoundImplementation
{
	float Volume { get; set; }

	ISoundEvent GetSoundEvent(string eventName);

	float GetChannelVolume(string channelName);

	void SetChannelVolume(string channelName, float value);

	bool GetChannelMute(string channelName);

	void SetChannelMute(string channelName, bool isMute);
}
