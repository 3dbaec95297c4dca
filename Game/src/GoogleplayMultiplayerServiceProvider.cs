/*
 * Adapts the Google Play Games plugin to the game's records, sign-in and real-time multiplayer
 * interfaces. Plugin callbacks wired in Init only set pending flags or enqueue incoming messages.
 * Update runs from the injected thread sync's update hook and turns those flags into MatchReady
 * and MatchDroped events, then drains the queue into MessageRecived, so consumers hear about
 * matches from the update loop. A match goes through CreateMatch, room creation and the waiting
 * room, and ends through LeaveMatch or a room or peer loss callback. Sign-in tries silent
 * authentication first and falls back to interactive authentication.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Linq;

public class GoogleplayMultiplayerServiceProvider : IGameRecords, IAuthProvider, IMultiplayerServiceProvider
{
	private IThreadSync m_sync;

	/// <summary>
	/// Tracks which sign-in attempt is pending. A failed silent attempt then triggers one
	/// interactive attempt, and Authenticate cannot start a second chain while one is pending.
	/// </summary>
	private enum AuthRequestState{
		None,
		SilentAuth,
		Auth
	}

	private AuthRequestState m_authRequestState;
	/// <summary>
	/// Pending-event flags set by plugin callbacks and LeaveMatch. Update raises the matching event
	/// and clears the flag only when a handler is attached, so a flag set with no subscriber stays
	/// pending.
	/// </summary>
	private bool m_sendMatchReady;
	private bool m_sendMatchDroped;
	/// <summary>
	/// Set by OnAppPause when the app pauses with no active match. Update re-checks the room once
	/// at least half a second has passed on the unscaled clock, counted from
	/// m_checkMatchCanceledStart.
	/// </summary>
	private bool m_checkMatchCanceled;
	private float m_checkMatchCanceledStart;
	private int m_minPlayer;
	/// <summary>
	/// True from CreateMatch until LeaveMatch; IsMatchActive reports false whenever it is clear,
	/// whatever the room state.
	/// </summary>
	private bool m_matchCreated = false;
	private bool m_matchActive;


	/// <summary>
	/// Update and OnAppPause are hooked here, but plugin callbacks are only wired when Init is
	/// called.
	/// </summary>
	public GoogleplayMultiplayerServiceProvider (IThreadSync sync)
	{
		m_sync = sync;
		m_sync.OnUpdate += Update;
		m_sync.OnAppPause += OnAppPause;
	}
	
	public event System.Action<bool> AuthenticationEnd;
	public event System.Action MatchReady;
	public event System.Action MatchDroped;
	public event System.Action<byte[]> MessageRecived;
	
	/// <summary>
	/// Filled by the message callback and drained by Update; both lock the queue object, so an
	/// enqueue never interleaves with a drain.
	/// </summary>
	Queue<byte[]> m_messageQueue = new Queue<byte[]>();

	public bool HasSignOut{
		get{
			return true;
		}
	}

	public bool IsSignedIn{
		get{
			return PlayGameServices.isSignedIn();
		}
	}
	public string AccountName{
		get{
			if (PlayGameServices.isSignedIn()){
				GPGPlayerInfo playerinfo = PlayGameServices.getLocalPlayerInfo();
				return playerinfo.name;
			}
			return string.Empty;
				}
	}

	/// <summary>
	/// Call once before authenticating or matchmaking; each further call subscribes every handler
	/// again and duplicates each callback.
	/// </summary>
	public void Init(){
		GPGManager.authenticationSucceededEvent += GPGManager_authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += GPGManager_authenticationFailedEvent;
		GPGManager.userSignedOutEvent += GPGManager_userSignedOutEvent;
		GPGMultiplayerManager.onRoomCreatedEvent += GPGMultiplayerManager_onRoomCreatedEvent;
		GPGMultiplayerManager.onWaitingRoomCompletedEvent += GPGMultiplayerManager_onWaitingRoomCompletedEvent;
		GPGMultiplayerManager.onDisconnectedFromRoomEvent += GPGMultiplayerManager_onDisconnectedFromRoomEvent;
		GPGMultiplayerManager.onLeftRoomEvent += GPGMultiplayerManager_onLeftRoomEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += GPGMultiplayerManager_onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onPeerLeftEvent += GPGMultiplayerManager_onPeerLeftEvent;

	}
	void Update()
	{
		if (m_checkMatchCanceled){
			float dt = Time.realtimeSinceStartup-m_checkMatchCanceledStart;
			
			// Participant IDs are gathered only for the log lines below.
			List<GPGMultiplayerParticipant> participants = GPGMultiplayer.getParticipants();
			string[] names = new string[participants.Count];
			int i = 0;
				foreach(GPGMultiplayerParticipant participant in participants)
			{
				names[i] = participant.participantId;
				i++;
			}
			// Before 0.5 s the check only logs. After that it runs once: if the match now counts
			// as active, it is treated as cancelled, flagged as dropped and left; otherwise it is
			// logged as valid. Either way the check is cleared.
			if (dt > 0.5f){
				if (IsMatchActive){
					Debug.Log("Check Match: Canceld peers:"+ string.Join(",",names)+", t:"+dt);
					m_sendMatchDroped = true;
					LeaveMatch();
				}else{
					Debug.Log("Check Match: Valid peers:"+ string.Join(",",names)+", t:"+dt);
				}
				m_checkMatchCanceled = false;
			}else{
				Debug.Log("Check Match Canceld: t:"+dt);
			}
			
		}
		
		if (m_sendMatchReady && MatchReady != null){
			MatchReady();
			m_sendMatchReady = false;
		}
		if (m_sendMatchDroped && MatchDroped != null){
			MatchDroped();
			m_sendMatchDroped = false;
		}
		
		// Messages are dequeued only while a handler is attached; otherwise they accumulate until
		// one subscribes or CreateMatch clears them.
		if (MessageRecived != null)
		{
			lock(m_messageQueue)
			{
				while(m_messageQueue.Count > 0)
				{
					byte[] msg = m_messageQueue.Dequeue();
					MessageRecived(msg);
				}
			}
		}
	}

	void OnAppPause(bool paused)
	{
		Debug.Log("GoogleplayMultiplayerServiceProvider_OnAppApause: paused:"+paused+", m_machCreated"+ m_matchCreated + ", IsMatchActive:"+ IsMatchActive);
		// Only a pause with no active match schedules the cancellation check.
		if (paused && !IsMatchActive){
			m_checkMatchCanceled = true;
			m_checkMatchCanceledStart = Time.realtimeSinceStartup;
		}
	}

	public void Authenticate()
	{
		// Does nothing when already signed in or while an attempt is pending; the outcome arrives
		// later through AuthenticationEnd from the plugin callbacks.
		if (!IsSignedIn && m_authRequestState == AuthRequestState.None) {
			m_authRequestState = AuthRequestState.SilentAuth;
			PlayGameServices.attemptSilentAuthentication ();
		}

	}

	void GPGManager_authenticationSucceededEvent(string obj) {
		DebugUtil.Log ("GPGManager_authenticationSucceededEvent authRequestState:"+m_authRequestState.ToString()+", obj:"+obj);
		PlayGameServices.reloadAchievementAndLeaderboardData ();
		m_authRequestState = AuthRequestState.None;
		if (AuthenticationEnd != null)
			AuthenticationEnd(true);
		
	}
	
	void GPGManager_authenticationFailedEvent(string obj) {
		DebugUtil.Log ("GPGManager_authenticationFailedEvent authRequestState:"+m_authRequestState.ToString()+", obj:"+obj);
		// A failed silent attempt escalates to interactive sign-in without reporting. Any other
		// failure resets the state and reports false.
		if (m_authRequestState == AuthRequestState.SilentAuth)
		{
			m_authRequestState = AuthRequestState.Auth;
			PlayGameServices.authenticate();
		}else{
			m_authRequestState = AuthRequestState.None;
		
			if (AuthenticationEnd != null)
				AuthenticationEnd(false);
		}
	}

	public void SignOut()
	{
		PlayGameServices.signOut();
	}
	void GPGManager_userSignedOutEvent() {
	}

	Ping m_ping;
	float m_pingStart;
	public event System.Action<bool> OnlineStatusResault;
	/// <summary>
	/// Only one ping runs at a time; calls while one is pending do nothing, and the pending result
	/// arrives through OnlineStatusResault.
	/// </summary>
	public void CheckOnlineStatus()
	{
		if (m_ping == null){
			m_ping = new Ping("8.8.8.8");
			m_pingStart = Time.time;
			Services.ThreadSync.OnUpdate += OnlineStatusWorker;
		}
	}

	void OnlineStatusWorker()
	{
		bool setDel = false;
		bool result = false;
		if (m_ping == null)
		{
			Debug.Log("ping is null");
			setDel = true;
			result = false;
		}else if (m_ping.isDone)
		{
			Debug.Log("Ping");
			setDel = true;
			// A finished ping counts as online only when it measured a positive round-trip time.
			result = m_ping.time > 0;
			m_ping.DestroyPing();
			m_ping = null;
		}else if (Time.time - m_pingStart > 2f)
		{
			Debug.Log("Timout");
			setDel = true;
			result = false;
			m_ping.DestroyPing();
			m_ping = null;
		}

		// The worker unsubscribes itself before reporting, so each started check yields a single
		// result.
		if (setDel)
		{
			Services.ThreadSync.OnUpdate -= OnlineStatusWorker;
			if (OnlineStatusResault!= null)
				OnlineStatusResault(result);
		}
	}

	/// <summary>
	/// True only between CreateMatch and LeaveMatch, and only while the plugin's room exists and
	/// reports data.
	/// </summary>
	public bool IsMatchActive
		{
			get {
				if (!m_matchCreated){
					return false;
				}
				GPGRoom room = GPGMultiplayer.getRoom();
				return room != null && room.hasData;
			}
		}

	/// <summary>
	/// Resets every per-match flag and queued message so events from a previous match are not
	/// delivered. Player counts are passed minus one because the local player is not counted,
	/// matching GetPeerCount's +1. For example, minPlayer 2 and maxPlayer 4 request 1 to 3 others,
	/// and gameModeId 0 is sent as 1.
	/// </summary>
	public void CreateMatch(int minPlayer,int maxPlayer,int gameModeId){
		DebugUtil.Log("GPGPRovider:CreateMatch(minPlayer:"+minPlayer+", maxPlayer:"+maxPlayer+", gameModeId:"+gameModeId+")");
		m_minPlayer = minPlayer;
		m_sendMatchReady = false;
		m_sendMatchDroped = false;
		m_matchCreated = true;
		m_matchActive = false;
		m_checkMatchCanceled = false;
		m_messageQueue.Clear();
			GPGMultiplayer.startQuickMatch(minPlayer-1, maxPlayer-1, 0, gameModeId+1); // we are conding our gamemode modes zero based
	}

	void GPGMultiplayerManager_onRoomCreatedEvent (GPGRoom room, GPGRoomUpdateStatus status)
	{
		DebugUtil.Log("GPGMultiplayerManager_onRoomCreatedEvent: status:"+status); 
		// Only a successful room creation opens the waiting room, which waits for m_minPlayer;
		// other statuses raise no event here.
		if (status == GPGRoomUpdateStatus.Ok){
			GPGMultiplayer.showWaitingRoom (m_minPlayer);
		}
	}

		void GPGMultiplayerManager_onWaitingRoomCompletedEvent (bool sucess)
	{	
		DebugUtil.Log("GPGMultiplayerManager_onWaitingRoomCompletedEvent: sucess:"+sucess); 
		if (sucess){
			m_sendMatchReady = true;
			m_matchActive = true;
		}else{
			m_sendMatchDroped = true;
			m_matchActive = false;
		}
	}

	void GPGMultiplayerManager_onRealTimeMessageReceivedEvent (string sender, byte[] data)
	{
		lock(m_messageQueue)
		{
			m_messageQueue.Enqueue(data);	
		}

	}

	/// <summary>
	/// If the match was created but never became active, leaving also flags a drop. m_matchCreated
	/// is cleared before leaving, so IsMatchActive is false afterwards.
	/// </summary>
	public void LeaveMatch()
	{
		if (m_matchCreated && !m_matchActive){
			m_sendMatchDroped = true;
			m_matchActive = false;
		}
		m_matchCreated = false;
		DebugUtil.Log("GPGMultiplayerManager_LeaveMatch"); 
		GPGMultiplayer.leaveRoom();
	}
	void GPGMultiplayerManager_onLeftRoomEvent ()
	{	

		DebugUtil.Log("GPGMultiplayerManager_onLeftRoomEvent");
		// A drop is reported only if the plugin still has a room object when this callback
		// arrives.
		if (GPGMultiplayer.getRoom() != null)
		{
			m_sendMatchDroped = true;
		}
	}

	void GPGMultiplayerManager_onDisconnectedFromRoomEvent ()
	{
		DebugUtil.Log("GPGMultiplayerManager_onDisconnectedFromRoomEvent");
		// On disconnection or a peer leaving while a room exists, the match is flagged as dropped
		// and the local player leaves too; m_matchCreated stays set on this path.
		if (GPGMultiplayer.getRoom()!= null){
			m_sendMatchDroped = true;
			GPGMultiplayer.leaveRoom();
		}
		
	}

	void GPGMultiplayerManager_onPeerLeftEvent (string obj)
	{
		DebugUtil.Log ("GPGMultiplayerManager_onPeerLeftEvent");
		if (GPGMultiplayer.getRoom()!= null){
			m_sendMatchDroped = true;
			GPGMultiplayer.leaveRoom();
		}
	}
	


	public void SendMessageToPeer(string peerId, byte[] message)
	{
		GPGMultiplayer.sendReliableRealtimeMessage(peerId, message);
	}
	public void SendMessageToPeers(string[] peerIds, byte[] message)
	{
		foreach(string id in peerIds){
			GPGMultiplayer.sendReliableRealtimeMessage(id, message);
		}
	}
	public void SendMessageToAllPeers(byte[] message)
	{
		GPGMultiplayer.sendReliableRealtimeMessageToAll(message);
	}

	public string GetMyPeerId()
	{
		return GPGMultiplayer.getCurrentPlayerParticipantId();
	}
	public int GetPeerCount()
	{
		// Adds one for the local player, whose ID GetPeers appends after the listed participants,
		// giving Count+1 entries.
		return GPGMultiplayer.getParticipants().Count+1;
	}
	public string[] GetPeers()
	{
		var participants = GPGMultiplayer.getParticipants();
		string[] peers = new string[participants.Count+1];
		int i =0;
		foreach(GPGMultiplayerParticipant participant in participants){
			peers[i] = participant.participantId;
			i++;
		}
		peers[i] = GPGMultiplayer.getCurrentPlayerParticipantId();
		return peers;
	}

	public string GetPeerName(string peerId)
	{
		// Resolves the local ID to the account name and a listed participant to its display name.
		// Otherwise it falls back to the localized label plus at most four ID characters: "abcdef"
		// gives label + " : abcd", and an empty ID gives only the label.
		if (peerId == GPGMultiplayer.getCurrentPlayerParticipantId())
		{
			return AccountName;
		}

		foreach(GPGMultiplayerParticipant participant in GPGMultiplayer.getParticipants())
		{
			if (participant.participantId == peerId)
			{
				return participant.displayName;
			}
		}
		if (peerId.Length == 0){
			return Services.Localization.Translate("TEXT_Player");
		}
		
		int endIdx = (peerId.Length> 4)?4:peerId.Length;

		return Services.Localization.Translate("TEXT_Player")+" : "+peerId.Substring(0, endIdx);
	}

	public void ReportAchievement(string achievementId, double value)
	{

		Debug.Log ("GoogleplayMultiplayerServiceProvider.ReportAchievement(achievementId:"+achievementId+", value:"+value);
		// Only values of at least 1.0 unlock the achievement; partial progress is not reported.
		if (value >= 1.0)
			PlayGameServices.unlockAchievement (achievementId, true);

	}
	
	public void ReportScore(string leaderboardId, long score)
	{
		Debug.Log ("GoogleplayMultiplayerServiceProvider.ReportAchievement(leaderboardId:"+leaderboardId+", score:"+score);
		PlayGameServices.submitScore (leaderboardId, score);
	}

	public void ShowAchievementUI()
	{
		Debug.Log ("GoogleplayMultiplayerServiceProvider.ShowAchievementUI()");
		PlayGameServices.showAchievements ();
	}

	public void ShowScoreUI()
	{
		Debug.Log ("GoogleplayMultiplayerServiceProvider.ShowScoreUI()");
		PlayGameServices.showLeaderboards ();
	}
	public void ShowScoreUI(string leaderboard)
	{	
		Debug.Log ("GoogleplayMultiplayerServiceProvider.ShowScoreUI("+leaderboard+")");
		PlayGameServices.showLeaderboard (leaderboard, GPGLeaderboardTimeScope.AllTime);
	}
}
