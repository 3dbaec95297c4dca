using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>Online multiplayer: host processes meeting through an in-process relay.</summary>
public class OnlineTests
{
	/// <summary>Signs in, passes the online check and starts an online classic match for two.</summary>
	static readonly string[] PlayOnline = { "menu Menus/MultiplayerSetup", "wait 1", "send Menus/MultiplayerSetup TryPlayOnline", "wait 3",
		"send Menus/MultiplayerOnlineSetup PlayOnline" };

	static HostRun Online(Relay relay, string player)
	{
		return new HostRun { Relay = "127.0.0.1:" + relay.Port, Player = player };
	}

	[Fact]
	public void TwoPeersElectAHostThatStartsTheMatchAndAPeerThatQuitsDropsIt()
	{
		using (var relay = Relay.Start(0))
		using (HostRun ann = Online(relay, "Ann"), bob = Online(relay, "Bob"))
		{
			var annRun = Task.Run(() => ann.Run(PlayOnline.Concat(new[] { "wait 6", "screen", "wait 10", "screen" }).ToArray()));
			bob.Run(PlayOnline.Concat(new[] { "wait 6", "screen", "wait 6" }).ToArray());
			annRun.Wait();

			// One peer is the session host and sends MatchStart, the other builds its fields from it
			Assert.Equal(1, new[] { ann, bob }.Count(h => h.Log.Contains("SendMatchStart")));
			Assert.Equal(1, new[] { ann, bob }.Count(h => h.Log.Contains("MultiplayerSession_MatchStart")));
			string peerFeed = Script.Container + "(Clone)/FieldScaleRoot/Feed/cell/Tile(Clone)/lab";
			foreach (var host in new[] { ann, bob })
				foreach (var axis in "IJK")
					Assert.Equal(host.Screen(Script.Feed + "/cell/Tile(Clone)/lab" + axis), host.Screen(peerFeed + axis));
			Assert.Equal(ann.Screen(Script.Feed + "/cell/Tile(Clone)/labI"), bob.Screen(Script.Feed + "/cell/Tile(Clone)/labI"));

			// Bob's quit drops the match for Ann: the popup, and back from the fields to the lobby
			Assert.Equal("Disconnected", ann.Screen("PopUp/Title"));
			Assert.Contains("RootShowMenu:Menus/MultiplayerOnlineLobby", ann.Log.Substring(ann.Log.LastIndexOf("RootShowMenu:Fields/GameGUI")));
			Assert.DoesNotContain("Exception", ann.Log + bob.Log);
		}
	}

	[Fact]
	public void LobbyGoesBackWhenTheRelayIsGone()
	{
		var relayLog = new StringWriter();
		var error = Console.Error;
		var relayErr = TextWriter.Synchronized(relayLog);
		Console.SetError(relayErr);
		using (var relay = Relay.Start(0))
		using (var host = Online(relay, "Ann"))
		{
			// The relay goes once the player waits in a room
			var run = Task.Run(() => host.Run(PlayOnline.Concat(new[] { "wait 10", "screen" }).ToArray()));
			SpinWait.SpinUntil(() => { lock (relayErr) return relayLog.ToString().Contains("(Ann) waits"); }, 60000);
			Console.SetError(error);
			relay.Stop();
			run.Wait();
			Assert.Contains("startQuickMatch", host.Log);
			Assert.Contains("RootShowMenu:Menus/MultiplayerOnlineSetup", host.Log.Substring(host.Log.LastIndexOf("RootShowMenu:Menus/MultiplayerOnlineLobby")));
		}
	}
}
