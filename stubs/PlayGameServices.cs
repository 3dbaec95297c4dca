// Stand-in for the Prime31 Play Game Services plug-in (PlayGameServices, GPGManager,
// GPGMultiplayerManager, GPGMultiplayer and their types), as GoogleplayMultiplayerServiceProvider
// calls it. Sign-in always succeeds for a local player named by TIE_PLAYER (default "Player");
// achievements and scores are kept and printed. Real-time rooms go through the loopback relay in
// Relay.cs at TIE_RELAY (default "127.0.0.1:47800"); while a room is open the frames keep pace
// with real time. Every callback is raised on the main thread through Engine.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Fakes Play Game Services sign-in, achievements and scores with static in-memory state and
/// logging. It fakes real-time multiplayer with one static GPGMultiplayer session over a RelayLink
/// to the loopback relay. RelayLink connects and reads on its own thread and posts each frame to
/// the main thread, where GPGMultiplayer.OnFrame updates the room, the participant list and the
/// local participant id, and raises the GPGMultiplayerManager events. Each link callback checks
/// that its link is still s_link, so frames from a link that startQuickMatch replaced or leaveRoom
/// cleared are dropped.
/// </summary>
public class GPGPlayerInfo
{
	public string name;
}

public enum GPGLeaderboardTimeScope
{
	AllTime
}

public enum GPGRoomUpdateStatus
{
	Ok,
	NetworkError
}

public class GPGRoom
{
	/// <summary>True once every participant has joined.</summary>
	public bool hasData { get; internal set; }
}

public class GPGMultiplayerParticipant
{
	public string participantId { get; private set; }
	public string displayName { get; private set; }

	internal GPGMultiplayerParticipant(string id, string name)
	{
		participantId = id;
		displayName = name;
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	/// <summary>
	/// Nothing in this stub raises this event, whereas the real plug-in raises it when Google
	/// sign-in fails.
	/// </summary>
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;

	internal static void RaiseAuthenticationSucceeded(string playerName)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerName);
	}

	internal static void RaiseUserSignedOut()
	{
		if (userSignedOutEvent != null)
			userSignedOutEvent();
	}
}

public static class PlayGameServices
{
	private static bool s_signedIn;
	private static readonly List<string> s_achievements = new List<string>();
	private static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();

	internal static string PlayerName
	{
		get
		{
			string name = Environment.GetEnvironmentVariable("TIE_PLAYER");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}

	public static bool isSignedIn()
	{
		return s_signedIn;
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		GPGPlayerInfo info = new GPGPlayerInfo();
		info.name = PlayerName;
		return info;
	}

	public static void attemptSilentAuthentication()
	{
		Debug.Log("PlayGameServices: attemptSilentAuthentication");
		SignIn();
	}

	public static void authenticate()
	{
		Debug.Log("PlayGameServices: authenticate");
		SignIn();
	}

	private static void SignIn()
	{
		Engine.Post(() =>
		{
			s_signedIn = true;
			Debug.Log("PlayGameServices: signed in as " + PlayerName);
			GPGManager.RaiseAuthenticationSucceeded(PlayerName);
		});
	}

	public static void signOut()
	{
		Debug.Log("PlayGameServices: signOut");
		Engine.Post(() =>
		{
			s_signedIn = false;
			GPGManager.RaiseUserSignedOut();
		});
	}

	public static void reloadAchievementAndLeaderboardData()
	{
		Debug.Log("PlayGameServices: reloadAchievementAndLeaderboardData (" + s_achievements.Count + " achievements, " + s_scores.Count + " leaderboards)");
	}

	/// <summary>
	/// The stub ignores showsCompletionNotification and shows nothing. It only keeps the unlock in
	/// memory for this process, where the real plug-in reports it to Google Play.
	/// </summary>
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Debug.Log("PlayGameServices: unlockAchievement " + achievementId);
		if (!s_achievements.Contains(achievementId))
			s_achievements.Add(achievementId);
	}

	/// <summary>Keeps the best score of each leaderboard.</summary>
	public static void submitScore(string leaderboardId, long score)
	{
		Debug.Log("PlayGameServices: submitScore " + leaderboardId + " " + score);
		long best;
		if (!s_scores.TryGetValue(leaderboardId, out best) || score > best)
			s_scores[leaderboardId] = score;
	}

	/// <summary>
	/// The stub only logs the unlocked ids, where the real plug-in opens the Play Games
	/// achievements screen.
	/// </summary>
	public static void showAchievements()
	{
		Debug.Log("PlayGameServices: showAchievements: " + (s_achievements.Count == 0 ? "none unlocked" : string.Join(", ", s_achievements.ToArray())));
	}

	/// <summary>
	/// The stub only logs the locally kept best scores, where the real plug-in opens the Play Games
	/// leaderboards screen.
	/// </summary>
	public static void showLeaderboards()
	{
		StringBuilder text = new StringBuilder("PlayGameServices: showLeaderboards:");
		if (s_scores.Count == 0)
			text.Append(" no scores");
		foreach (KeyValuePair<string, long> pair in s_scores)
			text.Append(" " + pair.Key + "=" + pair.Value);
		Debug.Log(text.ToString());
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		long best;
		string score = s_scores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score";
		Debug.Log("PlayGameServices: showLeaderboard " + leaderboardId + " (" + timeScope + "): " + PlayerName + " " + score);
	}
}

public static class GPGMultiplayerManager
{
	public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomCreatedEvent;
	public static event Action<bool> onWaitingRoomCompletedEvent;
	public static event Action onDisconnectedFromRoomEvent;
	public static event Action onLeftRoomEvent;
	public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
	public static event Action<string> onPeerLeftEvent;

	internal static void RaiseRoomCreated(GPGRoom room, GPGRoomUpdateStatus status)
	{
		if (onRoomCreatedEvent != null)
			onRoomCreatedEvent(room, status);
	}

	internal static void RaiseWaitingRoomCompleted(bool success)
	{
		if (onWaitingRoomCompletedEvent != null)
			onWaitingRoomCompletedEvent(success);
	}

	internal static void RaiseDisconnectedFromRoom()
	{
		if (onDisconnectedFromRoomEvent != null)
			onDisconnectedFromRoomEvent();
	}

	internal static void RaiseLeftRoom()
	{
		if (onLeftRoomEvent != null)
			onLeftRoomEvent();
	}

	internal static void RaiseRealTimeMessageReceived(string senderId, byte[] data)
	{
		if (onRealTimeMessageReceivedEvent != null)
			onRealTimeMessageReceivedEvent(senderId, data);
	}

	internal static void RaisePeerLeft(string participantId)
	{
		if (onPeerLeftEvent != null)
			onPeerLeftEvent(participantId);
	}
}

/// <summary>
/// One quick match through the relay. Order of callbacks: onRoomCreatedEvent(room, Ok) when the
/// relay has put the player in a room (or NetworkError followed by onDisconnectedFromRoomEvent when
/// the relay cannot be reached); onWaitingRoomCompletedEvent(true) once the room is full and the
/// waiting room has been shown; then messages and onPeerLeftEvent; onDisconnectedFromRoomEvent
/// when the connection is lost; onLeftRoomEvent after leaveRoom. getRoom() stays set until
/// leaveRoom, hasData turns true when the room is full.
/// </summary>
public static class GPGMultiplayer
{
	private static RelayLink s_link;
	private static GPGRoom s_room;
	private static string s_myId;
	private static List<GPGMultiplayerParticipant> s_others = new List<GPGMultiplayerParticipant>();
	private static bool s_waitingRoomShown;
	private static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
	private static double s_frameDue;

	static GPGMultiplayer()
	{
		// From startQuickMatch to leaveRoom a frame takes at least its game time in real time, as
		// on a device, so that the game time between two messages is what the peers really took.
		Engine.OnFrame += () =>
		{
			if (s_link == null)
				return;
			double wait = s_frameDue - s_clock.Elapsed.TotalSeconds;
			if (wait > 0)
				Thread.Sleep((int)(wait * 1000));
			s_frameDue = s_clock.Elapsed.TotalSeconds + Engine.FrameStep;
		};
	}

	/// <summary>
	/// exclusiveBitMask and minAutoMatchPlayers only reach the log. The relay matches on variant
	/// and fills a room to maxAutoMatchPlayers + 1 players, whereas the real service also uses the
	/// bit mask when matching.
	/// </summary>
	public static void startQuickMatch(int minAutoMatchPlayers, int maxAutoMatchPlayers, long exclusiveBitMask, int variant)
	{
		Debug.Log("GPGMultiplayer: startQuickMatch opponents " + minAutoMatchPlayers + ".." + maxAutoMatchPlayers + ", variant " + variant);
		if (s_link != null)
			s_link.Leave();
		Clear();

		RelayLink link = new RelayLink();
		s_link = link;
		link.Frame = body => { if (s_link == link) OnFrame(body); };
		link.Failed = () =>
		{
			if (s_link != link)
				return;
			Debug.Log("GPGMultiplayer: relay " + RelayLink.Endpoint + " not reachable");
			s_room = new GPGRoom();
			GPGMultiplayerManager.RaiseRoomCreated(s_room, GPGRoomUpdateStatus.NetworkError);
			if (s_link == link)
				GPGMultiplayerManager.RaiseDisconnectedFromRoom();
		};
		link.Lost = () =>
		{
			if (s_link != link)
				return;
			Debug.Log("GPGMultiplayer: connection to the relay lost");
			GPGMultiplayerManager.RaiseDisconnectedFromRoom();
		};
		link.Open(PlayGameServices.PlayerName, variant, maxAutoMatchPlayers + 1);
	}

	/// <summary>
	/// The stub shows no screen and uses minParticipantsToStart only in the log, where the real
	/// plug-in shows Google's waiting-room UI.
	/// </summary>
	public static void showWaitingRoom(int minParticipantsToStart)
	{
		Debug.Log("GPGMultiplayer: showWaitingRoom (" + minParticipantsToStart + " to start, " + (s_others.Count + 1) + " in the room)");
		s_waitingRoomShown = true;
		if (s_room != null && s_room.hasData)
		{
			RelayLink link = s_link;
			Engine.Post(() => { if (s_link == link) CompleteWaitingRoom(); });
		}
	}

	public static GPGRoom getRoom()
	{
		return s_room;
	}

	/// <summary>The other participants of the room, the local player not included.</summary>
	public static List<GPGMultiplayerParticipant> getParticipants()
	{
		return new List<GPGMultiplayerParticipant>(s_others);
	}

	public static string getCurrentPlayerParticipantId()
	{
		return s_myId;
	}

	public static void sendReliableRealtimeMessage(string participantId, byte[] data)
	{
		if (!InFullRoom("sendReliableRealtimeMessage"))
			return;
		s_link.Send(RelayWire.Frame('M', w => { w.Write(participantId ?? ""); RelayWire.WriteBytes(w, data); }));
	}

	/// <summary>To every other participant; the sender does not get it back.</summary>
	public static void sendReliableRealtimeMessageToAll(byte[] data)
	{
		if (!InFullRoom("sendReliableRealtimeMessageToAll"))
			return;
		s_link.Send(RelayWire.Frame('A', w => RelayWire.WriteBytes(w, data)));
	}

	public static void leaveRoom()
	{
		Debug.Log("GPGMultiplayer: leaveRoom");
		RelayLink link = s_link;
		bool hadRoom = link != null || s_room != null;
		Clear();
		if (link != null)
			link.Leave();
		if (hadRoom)
			Engine.Post(GPGMultiplayerManager.RaiseLeftRoom);
	}

	private static bool InFullRoom(string what)
	{
		if (s_link != null && s_room != null && s_room.hasData)
			return true;
		Debug.Log("GPGMultiplayer: " + what + " outside a full room, not sent");
		return false;
	}

	private static void Clear()
	{
		s_link = null;
		s_room = null;
		s_myId = null;
		s_others = new List<GPGMultiplayerParticipant>();
		s_waitingRoomShown = false;
	}

	private static void CompleteWaitingRoom()
	{
		s_waitingRoomShown = false;
		Debug.Log("GPGMultiplayer: waiting room completed");
		GPGMultiplayerManager.RaiseWaitingRoomCompleted(true);
	}

	private static void OnFrame(byte[] body)
	{
		using (BinaryReader reader = RelayWire.Reader(body))
		{
			char kind = (char)reader.ReadByte();
			switch (kind)
			{
				case 'W':
					s_myId = reader.ReadString();
					s_room = new GPGRoom();
					Debug.Log("GPGMultiplayer: room created, participant id " + s_myId);
					GPGMultiplayerManager.RaiseRoomCreated(s_room, GPGRoomUpdateStatus.Ok);
					break;
				case 'R':
				{
					int count = reader.ReadInt32();
					List<GPGMultiplayerParticipant> others = new List<GPGMultiplayerParticipant>();
					StringBuilder names = new StringBuilder();
					for (int i = 0; i < count; i++)
					{
						string id = reader.ReadString();
						string name = reader.ReadString();
						names.Append(" " + id + "=" + name);
						if (id != s_myId)
							others.Add(new GPGMultiplayerParticipant(id, name));
					}
					s_others = others;
					if (s_room == null)
						s_room = new GPGRoom();
					s_room.hasData = true;
					Debug.Log("GPGMultiplayer: room full:" + names);
					if (s_waitingRoomShown)
						CompleteWaitingRoom();
					break;
				}
				case 'D':
				{
					string from = reader.ReadString();
					byte[] data = RelayWire.ReadBytes(reader);
					GPGMultiplayerManager.RaiseRealTimeMessageReceived(from, data);
					break;
				}
				case 'P':
				{
					string id = reader.ReadString();
					s_others.RemoveAll(p => p.participantId == id);
					Debug.Log("GPGMultiplayer: peer left " + id);
					GPGMultiplayerManager.RaisePeerLeft(id);
					break;
				}
			}
		}
	}
}

/// <summary>
/// A client connection to the relay: connects and reads on a background thread and hands every
/// frame, a failed connect and a lost connection to the main thread through Engine.Post.
/// Nothing is handed on after Leave.
/// </summary>
internal sealed class RelayLink
{
	public Action<byte[]> Frame;
	public Action Failed;
	public Action Lost;

	private readonly object m_lock = new object();
	private TcpClient m_tcp;
	private Stream m_stream;
	private volatile bool m_closed;

	/// <summary>TIE_RELAY, host:port (default 127.0.0.1:47800).</summary>
	public static string Endpoint
	{
		get
		{
			string relay = Environment.GetEnvironmentVariable("TIE_RELAY");
			return string.IsNullOrEmpty(relay) ? "127.0.0.1:47800" : relay;
		}
	}

	public void Open(string playerName, int variant, int players)
	{
		string endpoint = Endpoint;
		Thread thread = new Thread(() => Run(endpoint, playerName, variant, players));
		thread.IsBackground = true;
		thread.Name = "Relay link";
		thread.Start();
	}

	public void Send(byte[] frame)
	{
		lock (m_lock)
		{
			if (m_closed || m_stream == null)
				return;
			try
			{
				RelayWire.Write(m_stream, frame);
			}
			catch (Exception)
			{
				// the read loop reports the lost connection
			}
		}
	}

	public void Leave()
	{
		lock (m_lock)
		{
			if (m_closed)
				return;
			m_closed = true;
			if (m_stream != null)
			{
				try
				{
					RelayWire.Write(m_stream, RelayWire.Frame('L', null));
				}
				catch (Exception)
				{
				}
			}
			if (m_tcp != null)
				m_tcp.Close();
		}
	}

	private void Run(string endpoint, string playerName, int variant, int players)
	{
		TcpClient tcp = new TcpClient();
		try
		{
			int colon = endpoint.LastIndexOf(':');
			tcp.NoDelay = true;
			tcp.Connect(endpoint.Substring(0, colon), int.Parse(endpoint.Substring(colon + 1)));
		}
		catch (Exception)
		{
			tcp.Close();
			Hand(Failed);
			return;
		}

		Stream stream;
		lock (m_lock)
		{
			if (m_closed)
			{
				tcp.Close();
				return;
			}
			m_tcp = tcp;
			m_stream = stream = tcp.GetStream();
		}
		Send(RelayWire.Frame('J', w => { w.Write(playerName); w.Write(variant); w.Write(players); }));

		try
		{
			byte[] body;
			while ((body = RelayWire.Read(stream)) != null)
			{
				byte[] frame = body;
				Engine.Post(() => { if (!m_closed && Frame != null) Frame(frame); });
			}
		}
		catch (Exception)
		{
		}
		tcp.Close();
		Hand(Lost);
	}

	private void Hand(Action action)
	{
		Engine.Post(() => { if (!m_closed && action != null) action(); });
	}
}
