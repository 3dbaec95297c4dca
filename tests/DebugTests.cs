/*
 * Checks the debug components by their output. TestProtocoll is added in a host run and its logged
 * round trips are read back. TieRoundSet equality is tried on goal values in process.
 * RuntimeLogger and UIVersionLabel are read from a host screen dump.
 */
using System.Linq;
using Xunit;

/// <summary>The game's debug and test components, added to the host's scene by `add`.</summary>
public class DebugTests
{
	[Fact]
	public void TestProtocollPassesEveryRoundTrip()
	{
		using (var host = new HostRun().Run("add TestProtocoll"))
		{
			Assert.Contains("Reencoded message is :True", host.Log);
			foreach (var trip in new[] { "Sertialize TieMultiplayerProtocoll.TieMessageString", "CreateMsgAnnounceHost",
				"CreateMsgContainerStateUpdate", "CreateMsgMatchStart", "CreateMsgMatchEnd", "CreateMsgRoundEnd", "CreateMsgRoundSetup" })
				Assert.Contains("Passed " + trip, host.Log);
			// This catches a failing round trip even when its name is not in the list above.
			Assert.DoesNotContain("Failed", host.Log);
			Assert.DoesNotContain("Puzzle file path error", host.Log);
			Assert.DoesNotContain("Exception", host.Log);
		}
	}

	[Fact]
	public void RoundSetsWithGoalsOfOtherValuesDiffer()
	{
		// TestProtocoll's round-setup check rests on this: goals of one type compare their values
		var a = new TieRoundSet();
		a.Goal.Add(new ScoreGoal(100));
		var b = new TieRoundSet();
		b.Goal.Add(new ScoreGoal(150));
		Assert.False(a.Equals(b));
		b.Goal[0] = new ScoreGoal(100);
		Assert.True(a.Equals(b));
	}

	[Fact]
	public void LoggerShowsTheLatestLinesAndTheLabelTheVersion()
	{
		using (var host = new HostRun().Run("add RuntimeLogger", "add UIVersionLabel", "send Start StartClassic", "wait 1", "screen"))
		{
			// The logger's drawn lines are picked out by their "gui: " prefix. The classic music
			// played on StartClassic must be among them.
			var gui = host.Out.Split('\n').Where(l => l.StartsWith("gui: ")).ToList();
			Assert.Contains(gui, l => l.EndsWith("\tInfo:\tPlaySoundEvent:MusicClassic"));
			Assert.Equal(VersionInfo.VersionString, host.Screen("UIVersionLabel"));
			Assert.DoesNotContain("Exception", host.Log);
		}
	}
}
