/*
 * Runs three self-checks on Start: it decodes captured bytes and re-encodes them, round-trips one
 * message object through the serializer, then round-trips each protocol message type. Each
 * protocol check builds a TieMultiplayerProtocoll over Services.Serialization and calls Init
 * before encoding, because Init sets the sender that the messages carry. Results only go to the
 * log, so a failed check does not stop the ones after it. An exception thrown in DecodePackage
 * would end Start before the other two checks run, since only TestSerializer catches exceptions.
 */
using System;
using UnityEngine;

/// <summary>
/// Self-test run on Start that logs pass or fail for each protocol round trip.
/// </summary>
public class TestProtocoll : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Decodes a captured ContainerStateUpdate and re-encodes it, so any change in wire layout
		// is caught.
		DecodePackage ();

		// Tests the serializer on its own, without the protocol. It catches and logs any
		// exception, so the protocol checks that follow still run.
		TestSerializer ();

		TestProtocollWorker ();
	}
	
	/// <summary>
	/// Each case encodes with one Create method and decodes the bytes with the same instance. A
	/// case passes only if the type, the sender and the payload all come back matching, and a
	/// failing case logs an error and moves on to the next.
	/// </summary>
	void TestProtocollWorker()
	{
		Debug.Log ("Test Protocoll");
		TieMultiplayerProtocoll protocoll = new TieMultiplayerProtocoll(Services.Serialization);


		string sender = "its me";
		// Every Create method writes this sender into its message and Decode returns it as
		// outSender, so every case compares outSender against this value.
		protocoll.Init (sender);

		string hostPeerId = "Test"; 
		byte[] data = protocoll.CreateMsgAnnounceHost (hostPeerId);

		string outSender;
		TieMessageType type;
		object payload;
		protocoll.Decode (data, out type, out outSender, out payload);
		// The AnnounceHost payload is cast to string and compared with the host peer id that went
		// in.
		if (type != TieMessageType.AnnounceHost || outSender != sender || (string)payload != hostPeerId){
			Debug.LogError ("Failed to pass CreateMsgAnnounceHost");
		}else{
			Debug.Log("Passed CreateMsgAnnounceHost");
		}

		// A freshly constructed state, so this case only round-trips the default values.
		TieContainerState state = new TieContainerState ();
		data = protocoll.CreateMsgContainerStateUpdate (state);
		protocoll.Decode (data, out type, out outSender, out payload);
		// Relies on the payload types' Equals comparing values, since decode always produces new
		// objects.
		if (type != TieMessageType.ContainerStateUpdate || outSender != sender || state.Equals((TieContainerState)payload) == false){
			Debug.LogError ("Failed to pass CreateMsgContainerStateUpdate");
		}else{
			Debug.Log("Passed CreateMsgContainerStateUpdate");
		}


		TieMatchConfig config = new TieMatchConfig ();
		config.FieldCount = 2;
		config.Mode = TakeItEasyMode.Progress;
		config.Option = 2;
		config.PlayerCount = 2;
		config.Rounds = 3;
		config.TimeLimit = 15;

		data = protocoll.CreateMsgMatchStart (config);
		protocoll.Decode (data, out type, out outSender, out payload);
		if (type != TieMessageType.MatchStart || outSender != sender || config.Equals((TieMatchConfig)payload) == false){
			Debug.LogError ("Failed to pass CreateMsgMatchStart");
		}else{
			Debug.Log("Passed CreateMsgMatchStart");
		}

		TieMatchResult result = new TieMatchResult (2, 1, new int[]{0,1,2,3}, string.Empty, PlayerMode.Multiplayer);
		result.SetScore (0, 0, 100, true, true);
		result.SetScore (1, 0, 75, false, false);

		data = protocoll.CreateMsgMatchEnd (result);
		protocoll.Decode (data, out type, out outSender, out payload);
		if (type != TieMessageType.MatchEnd || outSender != sender || result.Equals((TieMatchResult)payload) == false){
			Debug.LogError ("Failed to pass CreateMsgMatchEnd");
		}else{
			Debug.Log("Passed CreateMsgMatchEnd");
		}

		// The setup matches the MatchEnd case except for the last argument of the second SetScore
		// call. Between them, the two cases cover both values of that argument.
		result = new TieMatchResult (2, 1, new int[]{0,1,2,3}, string.Empty, PlayerMode.Multiplayer);
		result.SetScore (0, 0, 100, true, true);
		result.SetScore (1, 0, 75, false, true);
		
		data = protocoll.CreateMsgRoundEnd (result);
		protocoll.Decode (data, out type, out outSender, out payload);
		if (type != TieMessageType.RoundEnd || outSender != sender || result.Equals((TieMatchResult)payload) == false){
			Debug.LogError ("Failed to pass CreateMsgRoundEnd");
		}else{
			Debug.Log("Passed CreateMsgRoundEnd");
		}

		PuzzleLoader pl = new PuzzleLoader();
		// Needs the "puzzle_22" resource to be loadable.
		TieRoundSet puzzle = pl.LoadPuzzle("puzzle_22");
		
		data = protocoll.CreateMsgRoundSetup (puzzle);
		protocoll.Decode (data, out type, out outSender, out payload);
		if (type != TieMessageType.RoundSetup || outSender != sender || puzzle.Equals((TieRoundSet)payload) == false){
			Debug.LogError ("Failed to pass CreateMsgRoundSetup");
		}else{
			Debug.Log("Passed CreateMsgRoundSetup");
		}

	}

	void TestSerializer()
	{
	
		Debug.Log ("Test Serializer");
		try
		{
			ISerializationProvider sp = Services.Serialization;
			TieMultiplayerProtocoll.TieMessageString msg =  new TieMultiplayerProtocoll.TieMessageString();
			msg.Sender = "Test";
			msg.Payload = "Test payload";
			byte[] data = sp.Serialize<TieMultiplayerProtocoll.TieMessageString>(msg);
			// Decodes from offset 0 over the whole buffer length.
			TieMultiplayerProtocoll.TieMessageString out_msg = sp.DeSerialize<TieMultiplayerProtocoll.TieMessageString>(data,0,data.Length);	
			if (out_msg.Sender != msg.Sender || out_msg.Payload != msg.Payload){
				Debug.LogError("Failed to pass Test Serialize TieMultiplayerProtocoll.TieMessageString ");
			}else{
				Debug.Log("Passed Sertialize TieMultiplayerProtocoll.TieMessageString");
			}
		}catch (Exception e){
			
			Debug.LogError ("TestSerializer::Exception:"+e.Message+"\n\r"+e.StackTrace);
		}
	}

	void DecodePackage()
	{
		// The bytes are written as dash-separated hex pairs, the same form BitConverter.ToString
		// prints, so the re-encoded bytes in the final log can be set beside this string.
		string encoded = "05-0A-06-69-74-73-20-6D-65-12-98-01-1A-06-08-01-10-02-18-04-1A-06-08-01-10-02-18-03-1A-06-08-05-10-06-18-04-1A-06-08-09-10-06-18-04-1A-06-08-01-10-06-18-04-1A-06-08-09-10-02-18-03-1A-06-08-01-10-07-18-08-1A-06-08-05-10-06-18-08-1A-06-08-09-10-07-18-03-1A-06-08-05-10-06-18-03-1A-06-08-09-10-06-18-03-1A-06-08-01-10-07-18-04-1A-06-08-09-10-06-18-08-1A-06-08-05-10-02-18-08-1A-06-08-01-10-06-18-08-1A-06-08-09-10-02-18-08-1A-06-08-05-10-07-18-08-1A-06-08-05-10-02-18-03-1A-06-08-01-10-02-18-08";
		TieMultiplayerProtocoll protocoll = new TieMultiplayerProtocoll(Services.Serialization);
		protocoll.Init ("its me");
		// Splitting on the dashes gives one hex pair per byte. Each pair is parsed in base 16, so
		// "1A" becomes 26.
		string[] encodedstr = encoded.Split ('-');
		byte[] encodedByte = new byte[encodedstr.Length];
		for (int i = 0; i < encodedByte.Length; i++){
			encodedByte[i] = Convert.ToByte(encodedstr[i],16);
		}
		TieMessageType type;
		string sender;
		object payload;
		protocoll.Decode (encodedByte, out type,out sender,out payload);
		
		Debug.Log ("Decoded Message:"+type+", sender:"+sender+", payload:"+payload.GetType ());

		// Re-encoding needs the decoded sender, because the sender is part of the bytes.
		protocoll.Init (sender);
		byte[] encodedOut = null;
		if (type == TieMessageType.ContainerStateUpdate){
			encodedOut = protocoll.CreateMsgContainerStateUpdate((TieContainerState)payload);
		}

		// If the decoded type isn't ContainerStateUpdate, encodedOut stays null here.
		bool test = ArrayUtil.ElementWiseEqual (encodedByte, encodedOut);
		Debug.Log ("Reencoded message is :"+test+ " data:"+ BitConverter.ToString (encodedOut));
	}
	
}
