// Stand-in for the game server behind Play Game Services real-time multiplayer: a small loopback
// relay that matches quick-match requests of game processes on this machine into rooms and passes
// their reliable messages on. Not part of the Play Game Services API; PlayGameServices.cs is its
// client. Framing: a 4-byte big-endian length, then the body (one kind byte, then the fields
// written with BinaryWriter: strings length-prefixed UTF-8, byte arrays as int length + bytes).
//   client -> relay  J name, variant, players   join a quick match
//                    M to, data                 reliable message to one participant
//                    A data                     reliable message to all others
//                    L                          leave the room
//   relay -> client  W id                       waiting in a room, your participant id
//                    R count, (id, name)*       the room is full (every member, you too)
//                    D from, data               a message from a peer
//                    P id                       a peer left the room
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The loopback relay. Clients asking for the same variant and player count share a room; when
/// it is full every member gets the member list. Messages are relayed in order and never echoed
/// to the sender; a member that leaves or drops is reported to the others.
/// </summary>
public sealed class Relay : IDisposable
{
	private class Peer
	{
		public TcpClient Tcp;
		public Stream Stream;
		public string Id;
		public string Name;
		public Room Room;
	}

	private class Room
	{
		public int Number;
		public string Key;
		public int Size;
		public bool Full;
		public List<Peer> Members = new List<Peer>();
	}

	private readonly object m_gate = new object();
	private readonly TcpListener m_listener;
	private readonly Thread m_acceptThread;
	private readonly List<Peer> m_peers = new List<Peer>();
	private readonly Dictionary<string, Room> m_waiting = new Dictionary<string, Room>();
	private int m_nextPeer;
	private int m_nextRoom;
	private bool m_stopped;

	/// <summary>The port the relay listens on (the one asked for, or the one picked for 0).</summary>
	public int Port { get; private set; }

	private Relay(int port)
	{
		m_listener = new TcpListener(IPAddress.Loopback, port);
		m_listener.Start();
		Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
		m_acceptThread = new Thread(AcceptLoop);
		m_acceptThread.IsBackground = true;
		m_acceptThread.Name = "Relay accept";
		m_acceptThread.Start();
		Log("listening on 127.0.0.1:" + Port);
	}

	/// <summary>Starts a relay on the loopback port (0 picks a free one) and returns at once.</summary>
	public static Relay Start(int port)
	{
		return new Relay(port);
	}

	/// <summary>Runs a relay on the loopback port until the process ends.</summary>
	public static void Run(int port)
	{
		Relay relay = Start(port);
		relay.m_acceptThread.Join();
	}

	/// <summary>Stops listening and closes every connection.</summary>
	public void Stop()
	{
		List<Peer> peers;
		lock (m_gate)
		{
			if (m_stopped)
				return;
			m_stopped = true;
			peers = new List<Peer>(m_peers);
			m_peers.Clear();
			m_waiting.Clear();
		}
		m_listener.Stop();
		foreach (Peer peer in peers)
			peer.Tcp.Close();
		Log("stopped");
	}

	public void Dispose()
	{
		Stop();
	}

	private void AcceptLoop()
	{
		while (true)
		{
			TcpClient tcp;
			try
			{
				tcp = m_listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return; // stopped
			}
			tcp.NoDelay = true;
			Peer peer = new Peer();
			peer.Tcp = tcp;
			peer.Stream = tcp.GetStream();
			lock (m_gate)
			{
				if (m_stopped)
				{
					tcp.Close();
					return;
				}
				m_nextPeer++;
				peer.Id = "p" + m_nextPeer;
				m_peers.Add(peer);
			}
			Thread thread = new Thread(() => ReadLoop(peer));
			thread.IsBackground = true;
			thread.Name = "Relay " + peer.Id;
			thread.Start();
		}
	}

	private void ReadLoop(Peer peer)
	{
		try
		{
			byte[] body;
			while ((body = RelayWire.Read(peer.Stream)) != null)
			{
				using (BinaryReader reader = RelayWire.Reader(body))
				{
					char kind = (char)reader.ReadByte();
					lock (m_gate)
					{
						if (m_stopped)
							return;
						Handle(peer, kind, reader);
					}
				}
			}
		}
		catch (Exception)
		{
			// a broken frame or connection ends this peer like a disconnect
		}
		lock (m_gate)
		{
			if (!m_stopped)
			{
				Leave(peer);
				m_peers.Remove(peer);
			}
		}
		peer.Tcp.Close();
	}

	// Called with m_gate held.
	private void Handle(Peer peer, char kind, BinaryReader reader)
	{
		switch (kind)
		{
			case 'J':
				Join(peer, reader.ReadString(), reader.ReadInt32(), reader.ReadInt32());
				break;
			case 'M':
			{
				string to = reader.ReadString();
				byte[] data = RelayWire.ReadBytes(reader);
				if (peer.Room == null || !peer.Room.Full)
					break;
				foreach (Peer member in peer.Room.Members)
				{
					if (member != peer && member.Id == to)
						Send(member, RelayWire.Frame('D', w => { w.Write(peer.Id); RelayWire.WriteBytes(w, data); }));
				}
				break;
			}
			case 'A':
			{
				byte[] data = RelayWire.ReadBytes(reader);
				if (peer.Room == null || !peer.Room.Full)
					break;
				byte[] frame = RelayWire.Frame('D', w => { w.Write(peer.Id); RelayWire.WriteBytes(w, data); });
				foreach (Peer member in peer.Room.Members)
				{
					if (member != peer)
						Send(member, frame);
				}
				break;
			}
			case 'L':
				Leave(peer);
				break;
		}
	}

	private void Join(Peer peer, string name, int variant, int players)
	{
		if (peer.Room != null)
			return;
		peer.Name = name;
		string key = variant + "/" + players;
		Room room;
		if (!m_waiting.TryGetValue(key, out room))
		{
			m_nextRoom++;
			room = new Room();
			room.Number = m_nextRoom;
			room.Key = key;
			room.Size = Math.Max(1, players);
			m_waiting.Add(key, room);
		}
		room.Members.Add(peer);
		peer.Room = room;
		Log(peer.Id + " (" + name + ") waits in room " + room.Number + " (variant " + variant + ", " + room.Members.Count + " of " + room.Size + ")");
		Send(peer, RelayWire.Frame('W', w => w.Write(peer.Id)));

		if (room.Members.Count >= room.Size)
		{
			room.Full = true;
			m_waiting.Remove(key);
			List<Peer> members = room.Members;
			byte[] frame = RelayWire.Frame('R', w =>
			{
				w.Write(members.Count);
				foreach (Peer member in members)
				{
					w.Write(member.Id);
					w.Write(member.Name);
				}
			});
			StringBuilder names = new StringBuilder();
			foreach (Peer member in members)
			{
				Send(member, frame);
				names.Append(" " + member.Id + "=" + member.Name);
			}
			Log("room " + room.Number + " full:" + names);
		}
	}

	private void Leave(Peer peer)
	{
		Room room = peer.Room;
		if (room == null)
			return;
		peer.Room = null;
		room.Members.Remove(peer);
		Log(peer.Id + " left room " + room.Number);
		if (room.Full)
		{
			byte[] frame = RelayWire.Frame('P', w => w.Write(peer.Id));
			foreach (Peer member in room.Members)
				Send(member, frame);
		}
		else if (room.Members.Count == 0)
		{
			m_waiting.Remove(room.Key);
		}
	}

	private static void Send(Peer peer, byte[] frame)
	{
		try
		{
			RelayWire.Write(peer.Stream, frame);
		}
		catch (Exception)
		{
			// the peer's own read loop notices the broken connection
		}
	}

	private static void Log(string text)
	{
		Console.Error.WriteLine("Relay: " + text);
	}
}

/// <summary>The relay's framing, shared by the relay and its client in PlayGameServices.cs.</summary>
internal static class RelayWire
{
	private const int MaxFrame = 16 * 1024 * 1024;

	public static byte[] Frame(char kind, Action<BinaryWriter> fields)
	{
		MemoryStream body = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8);
		writer.Write((byte)kind);
		if (fields != null)
			fields(writer);
		writer.Flush();
		int length = (int)body.Length;
		byte[] frame = new byte[4 + length];
		frame[0] = (byte)(length >> 24);
		frame[1] = (byte)(length >> 16);
		frame[2] = (byte)(length >> 8);
		frame[3] = (byte)length;
		Array.Copy(body.GetBuffer(), 0, frame, 4, length);
		return frame;
	}

	public static void Write(Stream stream, byte[] frame)
	{
		stream.Write(frame, 0, frame.Length);
		stream.Flush();
	}

	/// <summary>Reads one frame body; null when the connection ended.</summary>
	public static byte[] Read(Stream stream)
	{
		byte[] head = new byte[4];
		if (!ReadFully(stream, head))
			return null;
		int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
		if (length < 1 || length > MaxFrame)
			throw new IOException("bad frame length " + length);
		byte[] body = new byte[length];
		if (!ReadFully(stream, body))
			return null;
		return body;
	}

	public static BinaryReader Reader(byte[] body)
	{
		return new BinaryReader(new MemoryStream(body), Encoding.UTF8);
	}

	public static void WriteBytes(BinaryWriter writer, byte[] data)
	{
		data = data ?? new byte[0];
		writer.Write(data.Length);
		writer.Write(data);
	}

	public static byte[] ReadBytes(BinaryReader reader)
	{
		int length = reader.ReadInt32();
		if (length < 0 || length > MaxFrame)
			throw new IOException("bad data length " + length);
		return reader.ReadBytes(length);
	}

	private static bool ReadFully(Stream stream, byte[] buffer)
	{
		int done = 0;
		while (done < buffer.Length)
		{
			int n = stream.Read(buffer, done, buffer.Length - done);
			if (n <= 0)
				return false;
			done += n;
		}
		return true;
	}
}
