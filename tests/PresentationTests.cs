/*
 * Tests the presentation services in two ways. Localization and the sound configuration run in
 * process on resources beside the tests. Themes, music settings, analytics, rating and
 * cross-promotion are driven through host runs and checked against the screen dumps and logs.
 * Tests that call Run twice on one HostRun reuse its folder and so its PlayerPrefs file, which is
 * how they see what a setting or an alert leaves behind for the next start.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Texts, sound, themes, the rate prompt and analytics: in-process and through the host.</summary>
public class PresentationTests
{
	public PresentationTests()
	{
		Script.UseResourcesBesideTests();
	}

	[Fact]
	public void TranslateFormatsTheStoredTextAndShowsAMissingKeyItself()
	{
		var loca = new NGUILocalizationProvider();
		Assert.Equal("Player 2 wins!", loca.Translate("TEXT_PlayerNWins", 2));
		Assert.Equal("NO_SUCH_KEY", loca.Translate("NO_SUCH_KEY"));
	}

	[Fact]
	public void SoundConfigurationGivesAPlayableEventForAConfiguredNameAndTheVoidEventOtherwise()
	{
		var go = new GameObject("Sound");
		// The object stays inactive until the private config path and clips are set, so the
		// component does not start without them.
		go.SetActive(false);
		var sound = go.AddComponent<UnitySoundImpl>();
		var flags = BindingFlags.Instance | BindingFlags.NonPublic;
		typeof(UnitySoundImpl).GetField("m_configPath", flags).SetValue(sound, "SoundConfig");
		typeof(UnitySoundImpl).GetField("m_clips", flags).SetValue(sound, new[] { new AudioClip("tilespawn", 1f) });
		go.SetActive(true);

		ISoundEvent tile = sound.GetSoundEvent("TileSpawn");
		tile.Play();
		Assert.True(tile.IsPlaying);
		// An unknown name yields the shared void event, not null.
		Assert.Same(SoundManager.VoidSoundEvent, sound.GetSoundEvent("NoSuchEvent"));
	}

	[Fact]
	public void ThemeAlertShowsOnceAndChoosingFlatMovesTheHighlightAndThePlayerColours()
	{
		using (var host = new HostRun())
		{
			host.Run(new[] { "screen", "send PopUp/Alert OnClick", "send PopUp/Positive OnClick", "wait 2",
				"send Menus/Themes/Flat OnClick", "screen", "back", "wait 2" }.Concat(Script.StartClassic()).Concat(new[] { "screen" }).ToArray());
			Assert.Equal("New designs", host.Screen("PopUp/Alert/Label"));
			Assert.Equal("[highlight]", host.Screen("Menus/Themes/Flat/highlight"));
			Assert.Null(host.Screen("Menus/Themes/Classic/highlight"));
			// Flat's first player colour, darkened to its background colour
			Assert.Equal("RGBA(0.100, 0.300, 0.500, 1.000)", host.Screen(Script.Container + "/background"));

			// A second start on the same prefs file must not show the alert again.
			host.Run("screen");
			Assert.Null(host.Screen("PopUp/Alert/Label"));
		}
	}

	[Fact]
	public void MusicSwitchedOffStaysMutedAfterARestart()
	{
		using (var host = new HostRun())
		{
			host.Run("menu Menus/Settings", "wait 1", "send Menus/Settings/music/toggleOn OnClick");
			host.Run("screen");
			// This reads the second run's log: the music starts muted there, so the switch-off was
			// stored.
			Assert.Contains("AudioSource: play musicmenu (loop) (muted)", host.Log);
		}
	}

	[Fact]
	public void ClassicSessionRatingAndCrossPromotionReachTheServices()
	{
		using (var host = new HostRun())
		{
			host.Run(Script.StartClassic().Concat(new[] { "send Start QuitMatch", "wait 3", "send Start ShowRateApp", "send Start ShowRateApp", "send Start ShowCrossPromoNews" }).ToArray());
			Assert.Contains("RDWebManager: NotifyAboutAppStart(paused: False) for app tie", host.Log);
			Assert.Contains("RDWebManager: OpenNews for app tie", host.Log);
			Assert.DoesNotContain("Resume", host.Log);
			Assert.Contains("FlurryAndroid: logEvent ClassicSessionSP (timed)", host.Log);
			// Quitting the match ends the timed session event with the reason QuitToMenu.
			Assert.Contains("FlurryAndroid: endTimedEvent ClassicSessionSP {SessionTerminateReason=QuitToMenu}", host.Log);
			Assert.Contains("review prompt \"Rate this game\"", host.Log);
			Assert.Single(Regex.Matches(host.Log, "Achievement completed HappyTimes"));
		}
	}
}
