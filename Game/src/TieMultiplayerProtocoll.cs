/*
 * Builds and parses the byte messages exchanged between match peers. Each message is a one-byte
 * TieMessageType tag followed by a serialized wrapper carrying the sender's peer ID and, for most
 * types, a typed payload in protobuf fields 1 and 2. Init must run before any CreateMsg call,
 * since it stores the local peer ID and pre-serializes the payload-less message. Decode reads the
 * tag and deserializes the rest with the wrapper type that tag was written with.
 */
using System;
using ProtoBuf;
using UnityEngine;

public class TieMultiplayerProtocoll{

/// <summary>
/// Payload-less wrapper; its field 1 lines up with the Sender field of every other wrapper.
/// </summary>
[ProtoContract]
	public class TieMessage
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
	}

	[ProtoContract]
	public class TieMessageString
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
		[ProtoMember(2)]
		public string Payload{get;set;}
	}
	[ProtoContract]
	public class TieMessageTieMatchConfig
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
		[ProtoMember(2)]
		public TieMatchConfig Payload{get;set;}
	}
	[ProtoContract]
	public class TieMessageTieRoundSet
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
		[ProtoMember(2)]
		public TieRoundSet Payload{get;set;}
	}
	[ProtoContract]
	public class TieMessageTieContainerState
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
		[ProtoMember(2)]
		public TieContainerState Payload{get;set;}
	}
	[ProtoContract]
	public class TieMessageTieMatchResult
	{
		[ProtoMember(1)]
		public string Sender{get;set;}
		[ProtoMember(2)]
		public TieMatchResult Payload{get;set;}
	}
	
	
	private string m_peerId;

	ISerializationProvider m_sp;
	public TieMultiplayerProtocoll(ISerializationProvider sp)
	{
		m_sp = sp;
	}

	/// <summary>
	/// Serialized once in Init and reused for each payload-less message, so its sender stays fixed
	/// to the peer ID given to Init.
	/// </summary>
	byte[] m_voidMsgBytes;
	public void Init(string peerId)
	{
		Debug.Log("TieMultiplayerProtocoll.Init("+peerId+")");
		m_peerId = peerId;
		TieMessage msgVoid = new TieMessage ();
		msgVoid.Sender = m_peerId;
		m_voidMsgBytes = m_sp.Serialize<TieMessage>(msgVoid);
		
	}

	/// <summary>
	/// Layout is byte 0 for the tag, then the serialized message; a 10-byte message gives an
	/// 11-byte array.
	/// </summary>
	private byte[] CreateMsg(TieMessageType type)
	{
		int type_length = 1;
		byte[] data = new byte[type_length+m_voidMsgBytes.Length];
		int idx = 0;
		data [idx] = (byte)type;
		idx ++;
		System.Buffer.BlockCopy (m_voidMsgBytes, 0, data, idx, m_voidMsgBytes.Length);
		
		return data;
	}

	private byte[] CreateMsg<T>(TieMessageType type, T msg)
	{
		int type_length = 1;
		byte[] payload = m_sp.Serialize<T> (msg);
		
		byte[] data = new byte[type_length+payload.Length];
		int idx = 0;
		data [idx] = (byte)type;
		idx ++;
		System.Buffer.BlockCopy (payload, 0, data, idx, payload.Length);

		return data;
	}

	public byte[] CreateMsgAnnounceHost(string hostPeerId)
	{
		TieMessageString msg = new TieMessageString ();
		msg.Sender = m_peerId;
		msg.Payload = hostPeerId;
		return CreateMsg (TieMessageType.AnnounceHost, msg);
	}

    public byte[] CreateMsgMatchStart(TieMatchConfig config)
    {
		TieMessageTieMatchConfig msg = new TieMessageTieMatchConfig ();
		msg.Sender = m_peerId;
		msg.Payload = config;
		return CreateMsg (TieMessageType.MatchStart, msg);
    }

	public byte[] CreateMsgRoundSetup(TieRoundSet config)
	{
		TieMessageTieRoundSet msg = new TieMessageTieRoundSet ();
		msg.Sender = m_peerId;
		msg.Payload = config;
		return CreateMsg (TieMessageType.RoundSetup, msg);
	}
	
	public byte[] CreateMsgRoundStart()
	{
		return CreateMsg (TieMessageType.RoundStart);
	}
	
	public byte[] CreateMsgContainerStateUpdate(TieContainerState state)
	{
		TieMessageTieContainerState msg = new TieMessageTieContainerState ();
		msg.Sender = m_peerId;
		msg.Payload = state;
		return CreateMsg (TieMessageType.ContainerStateUpdate, msg);
	}

	/// <summary>
	/// RoundEnd and MatchEnd share this wrapper and differ only in the tag byte.
	/// </summary>
	public byte[] CreateMsgRoundEnd(TieMatchResult result)
	{
		TieMessageTieMatchResult msg = new TieMessageTieMatchResult ();
		msg.Sender = m_peerId;
		msg.Payload = result;
		return CreateMsg (TieMessageType.RoundEnd, msg);
	}

	public byte[] CreateMsgMatchEnd(TieMatchResult result)
	{
		TieMessageTieMatchResult msg = new TieMessageTieMatchResult ();
		msg.Sender = m_peerId;
		msg.Payload = result;
		return CreateMsg (TieMessageType.MatchEnd, msg);
	}

	/// <summary>
	/// Reads only the first byte; an empty array throws IndexOutOfRangeException.
	/// </summary>
	public TieMessageType DecodeType(byte[] data)
	{
		return (TieMessageType) data[0];
	}

	/// <summary>
	/// Deserializes from offset 1 with length minus one to skip the tag. RoundStart yields a null
	/// payload, and an unknown tag yields an empty sender and null payload without touching the
	/// remaining bytes.
	/// </summary>
	public void Decode(byte[] data, out TieMessageType msgType, out string sender, out object payload)
	{
		msgType = DecodeType (data);
		switch (msgType) {
		case TieMessageType.AnnounceHost:
		{
			TieMessageString msg = m_sp.DeSerialize<TieMessageString>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = msg.Payload;
		}
			break;
			
		case TieMessageType.MatchStart:
		{
			TieMessageTieMatchConfig msg = m_sp.DeSerialize<TieMessageTieMatchConfig>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = msg.Payload;
		}
			break;
			
		case TieMessageType.RoundSetup:
		{
			TieMessageTieRoundSet msg = m_sp.DeSerialize<TieMessageTieRoundSet>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = msg.Payload;
		}
			break;
		case TieMessageType.ContainerStateUpdate:
		{
			TieMessageTieContainerState msg = m_sp.DeSerialize<TieMessageTieContainerState>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = msg.Payload;
		}
			break;


		case TieMessageType.RoundEnd:
		case TieMessageType.MatchEnd:
		{
			TieMessageTieMatchResult msg = m_sp.DeSerialize<TieMessageTieMatchResult>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = msg.Payload;
		}
			break;

		case TieMessageType.RoundStart:
		{
			TieMessage msg = m_sp.DeSerialize<TieMessage>(data,1,data.Length-1);
			sender = msg.Sender;
			payload = null;
		}
			break;
		default:
			sender = string.Empty;
			payload = null;
			break;
		}
	}
}
