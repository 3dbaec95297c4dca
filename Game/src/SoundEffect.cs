/// <summary>
/// Effects a playing sound event can run: fade its volume in or out.
/// </summary>
public enum SoundEffect
{
	FadeIn,
	FadeOut
}
