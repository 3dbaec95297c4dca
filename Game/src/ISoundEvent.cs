/// <summary>
/// A named sound that can be played, stopped, paused and faded.
/// </summary>
public interface ISoundEvent
{
	bool IsPlaying { get; }

	void Play();

	void Stop();

	void Stop(bool fadeOut);

	void Pause();

	void Reset();

	void StartEffect(SoundEffect effect);
}
