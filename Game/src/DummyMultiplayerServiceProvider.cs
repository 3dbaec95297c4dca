using UnityEngine;
using System;

public class DummyMultiplayerServiceProvider : IGameRecords, IAuthProvider, IMultiplayerServiceProvider
{
    bool m_signedIn;
    int m_playerCount;

    string m_myPeerId = string.Empty;
    string[] m_peerIds = new string[0];

    Ping m_ping = null;
    float m_pingStart;

    public DummyMultiplayerServiceProvider()
    {
    }

    #region IAuthProvider implementation

    public event Action<bool> AuthenticationEnd;

    public bool HasSignOut
    {
        get { return true; }
    }

    public bool IsSignedIn
    {
        get
        {
            return m_signedIn;
        }
    }

    public string AccountName
    {
        get
        {
            return (m_signedIn) ? "Editor" : string.Empty;
        }
    }

    public void Init()
    {
        m_signedIn = false;
    }

    /// <summary>
    /// Signs in at once and raises AuthenticationEnd synchronously.
    /// </summary>
    public void Authenticate()
    {
        m_signedIn = true;

        if (AuthenticationEnd != null)
        {
            AuthenticationEnd(m_signedIn);
        }
    }

    public void SignOut()
    {
        m_signedIn = false;
    }

    /// <summary>
    /// Starts one ping at a time; calls while a ping is running are ignored, and the result arrives
    /// later through OnlineStatusResault.
    /// </summary>
    public void CheckOnlineStatus()
    {
        if (m_ping == null)
        {
            m_ping = new Ping("8.8.8.8");
            m_pingStart = Time.time;
            Services.ThreadSync.OnUpdate += this.OnlineStatusWorker;
        }
    }

    /// <summary>
    /// Runs each update until the ping finishes or one second passes, then unsubscribes and reports
    /// once.
    /// </summary>
    void OnlineStatusWorker()
    {
        bool finish = false;
        bool online = false;

        if (m_ping == null)
        {
            Debug.Log("ping is null");
            finish = true;
            online = false;
        }
        else if (m_ping.isDone)
        {
            Debug.Log("Ping");
            finish = true;
            // A finished ping counts as online only if it reports a positive time.
            online = m_ping.time > 0;
            m_ping.DestroyPing();
            m_ping = null;
        }
        else if (Time.time - m_pingStart > 1.0f)
        {
            Debug.Log("Timout");
            finish = true;
            online = false;
            m_ping.DestroyPing();
            m_ping = null;
        }

        if (finish)
        {

            Services.ThreadSync.OnUpdate -= this.OnlineStatusWorker;

            if (OnlineStatusResault != null)
            {
                OnlineStatusResault(online);
            }
        }
    }

    #endregion IAuthProvider implementation

    #region IMultiplayerServiceProvider implementation

    /// <summary>
    /// Event is fired if an online session started.
    /// </summary>
    public event Action MatchReady;

    /// <summary>
    /// Event is fired if an online session has past.
    /// </summary>
    public event Action MatchDroped;

    /// <summary>
    /// Event is fired if a message received.
    /// </summary>
    public event Action<byte[]> MessageRecived;

    public event Action<bool> OnlineStatusResault;

    /// <summary>
    /// Checks if there is an active match.
    /// </summary>
    public bool IsMatchActive
    {
        get
        {
            return m_playerCount > 0;
        }
    }

    /// <summary>
    /// Creates maxPlayer random peer ids, minPlayer is unused; the first id is our own, and
    /// maxPlayer 0 makes that index throw.
    /// </summary>
    public void CreateMatch(int minPlayer, int maxPlayer, int gameModeId)
    {
        m_playerCount = maxPlayer;

        m_peerIds = new string[m_playerCount];

        for (int i = 0; i < m_playerCount; ++i)
        {
            string id = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
            m_peerIds[i] = id;
        }

        m_myPeerId = m_peerIds[0];
    }

    /// <summary>
    /// Leaves a game.
    /// </summary>
    public void LeaveMatch()
    {
        // Resets match state before raising MatchDroped, so handlers see no active match.
        m_playerCount = 0;

        m_myPeerId = string.Empty;
        m_peerIds = new string[0];

        if (MatchDroped != null)
        {
            MatchDroped();
        }
    }

    /// <summary>
    /// Sends a message to a peer
    /// </summary>
    public void SendMessageToPeer(string peerId, byte[] message)
    {
        // NO code to be executed. Fake player refuses to send a message
    }

    /// <summary>
    /// Sends a message to the specified targetParticipants.
    /// </summary>
    public void SendMessageToPeers(string[] peerIds, byte[] message)
    {
        // NO code to be executed. Fake player refuses to send a message
    }

    /// <summary>
    /// Sends a message to all peers.
    /// </summary>
    public void SendMessageToAllPeers(byte[] message)
    {
        // NO code to be executed. Fake player refuses to send a message
    }

    /// <summary>
    /// Gets your peer in this round.
    /// </summary>
    /// <returns>Your peer id.</returns>
    public string GetMyPeerId()
    {
        return m_myPeerId;
    }

    /// <summary>
    /// Gets the player count in this round.
    /// </summary>
    public int GetPeerCount()
    {
        return m_playerCount;
    }

    /// <summary>
    /// Gets the peers, except you peer.
    /// </summary>
    /// <returns>The peers.</returns>
    public string[] GetPeers()
    {
        // The returned array includes our own id at index 0 and is the internal array, not a copy.
        return m_peerIds;
    }

    /// <summary>
    /// Gets the peers name.
    /// </summary>
    /// <returns>The peer name.</returns>
    /// <param name="peerId">Peer identifier.</param>
    public string GetPeerName(string peerId)
    {
        // This will return the peer id as name for debugging purpose
        return "Player " + peerId;
    }

    #endregion IMultiplayerServiceProvider implementation

    #region IGameRecords implemenation
    /// <summary>
    /// Reports the achievement.
    /// </summary>
    public void ReportAchievement(string achievementId, double value)
    {
        Debug.Log("DummyMultiplayerServiceProvider.ReportAchievement(achievementId:" + achievementId + ", value:" + value);
    }

    /// <summary>
    /// Reports the score.
    /// </summary>
    public void ReportScore(string leaderboardId, long score)
    {
        // The log text names ReportAchievement although this reports a score.
        Debug.Log("DummyMultiplayerServiceProvider.ReportAchievement(leaderboardId:" + leaderboardId + ", score:" + score);
    }

    /// <summary>
    /// Shows the achievement UI.
    /// </summary>
    public void ShowAchievementUI()
    {
        Debug.Log("DummyMultiplayerServiceProvider.ShowAchievementUI()");
    }

    /// <summary>
    /// Shows the score UI.
    /// </summary>
    public void ShowScoreUI()
    {
        Debug.Log("DummyMultiplayerServiceProvider.ShowScoreUI()");
    }

    /// <summary>
    /// Shows the score UI.
    /// </summary>
    public void ShowScoreUI(string leaderboard)
    {
        Debug.Log("DummyMultiplayerServiceProvider.ShowScoreUI(" + leaderboard + ")");
    }

    #endregion IGameRecords implemenation
}
