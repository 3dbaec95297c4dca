/*
 * Tests UnitySoundImpl's events, channels and effects on a component built for each test. xUnit
 * constructs and disposes the class around every test, and the constructor and Dispose save and
 * restore the two static fields, so the sound instance of one test does not reach another. Wait
 * advances the engine by frames at 30 per second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sound events, channels and effects, in-process on a sound implementation of their own.</summary>
public class SoundTests : IDisposable
{
	static readonly FieldInfo Instance = typeof(UnitySoundImpl).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic);
	static readonly FieldInfo Impl = typeof(SoundManager).GetField("s_impl", BindingFlags.Static | BindingFlags.NonPublic);

	readonly object m_oldInstance = Instance.GetValue(null), m_oldImpl = Impl.GetValue(null);
	readonly GameObject m_root;
	readonly UnitySoundImpl m_sound;

	public SoundTests()
	{
		Script.UseResourcesBesideTests();
		m_root = new GameObject("SoundTests");
		// The root stays inactive while the serialized fields are set, so the component wakes only
		// once they are in place.
		m_root.SetActive(false);
		m_sound = m_root.AddComponent<UnitySoundImpl>();
		Script.Set(m_sound, "m_configPath", "SoundConfig");
		Script.Set(m_sound, "m_clips", new[] {
			new AudioClip("musicclassic", 1f), new AudioClip("intro", 1f), new AudioClip("a", 1f), new AudioClip("b", 1f) });
		// Clears any earlier instance before activation.
		Instance.SetValue(null, null);
		m_root.SetActive(true);
	}

	public void Dispose()
	{
		UnityEngine.Object.DestroyImmediate(m_root);
		Instance.SetValue(null, m_oldInstance);
		Impl.SetValue(null, m_oldImpl);
	}

	static void Wait(float seconds)
	{
		// Rounds seconds to frames at 30 per second, for example 0.5 gives 15 frames and 3.2 gives
		// 96.
		for (int i = 0; i < (int)Math.Round(seconds * 30f); i++) Engine.RunFrame();
	}

	UnitySoundEvent Event(bool loop, string inClip, params string[] clips)
	{
		var config = new UnitySoundEventConfig { Loop = loop, InClip = inClip, Clips = new List<string>(clips) };
		// The event gets its own "test" channel and the given config, independent of the loaded
		// SoundConfig.
		return new UnitySoundEvent("Test", m_sound, new UnitySoundChannel("test"), config);
	}

	[Fact]
	public void MusicOnTheSingleEventChannelPlaysAgainAfterItWasStopped()
	{
		var music = m_sound.GetSoundEvent("MusicClassic");
		music.Play();
		music.Stop();
		var again = m_sound.GetSoundEvent("MusicClassic");
		again.Play();
		Assert.True(again.IsPlaying);
	}

	[Fact]
	public void FadedInSoundKeepsPlaying()
	{
		var sound = Event(true, null, "a");
		sound.Play();
		sound.StartEffect(SoundEffect.FadeIn);
		Wait(0.5f);
		Assert.True(sound.IsPlaying);
	}

	[Fact]
	public void LoopingMultiClipEventKeepsOneSourceOverItsClipEnds()
	{
		var sound = Event(true, null, "a", "b");
		sound.Play();
		// With 1-second clips, 3.2 seconds crosses several clip ends, yet only one AudioSource may
		// exist.
		Wait(3.2f);
		Assert.True(sound.IsPlaying);
		Assert.Single(m_root.GetComponentsInChildren<AudioSource>());
		// played again after a fade-out, the reused source is back at the channel's volume
		sound.Stop(true);
		Wait(1f);
		sound.Play();
		Assert.Equal(1f, Assert.Single(m_root.GetComponentsInChildren<AudioSource>()).volume);
	}

	[Fact]
	public void ResetDuringTheIntroStartsNoMainClip()
	{
		var sound = Event(false, "intro", "a");
		sound.Play();
		Wait(0.5f);
		sound.Reset();
		Wait(1f);
		Assert.False(sound.IsPlaying);
	}
}
