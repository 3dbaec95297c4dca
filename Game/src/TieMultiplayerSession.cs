/*
 * Runs one multiplayer session over a service provider. Start subscribes to the provider's events
 * and requests a match; when it is ready, the peer whose id sorts first picks a random host and
 * broadcasts it, and the other peers learn the host from that AnnounceHost message while still
 * LookingForMatch. After that, incoming data is decoded by the protocol object and raised as the
 * match events, and the Send methods broadcast the matching messages. A dropped match or Stop
 * removes the handlers; SessionEnd reports whether a drop was expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

// A TieMultiplayerSession is the host of a single multiplayer session, used to exchange match results
public class TieMultiplayerSession
{
    IMultiplayerServiceProvider m_msp;
    TieMultiplayerProtocoll m_protocoll;

    /// <summary>
    /// Selects how incoming messages are handled; only the host and client states accept match
    /// messages.
    /// </summary>
    private enum PeerState
    {
        Undifiend = 0,
        LookingForMatch,
        SessionHost,
        SessionClient,
        Disconnecting
    }

    PeerState m_state;

    public TakeItEasyMode GameMode { get; set; }
    public int PlayerCount
    {
        get { return m_msp.GetPeerCount(); }
    }
    public bool IsHost
    {
        get { return m_state == PeerState.SessionHost; }
    }

    public TieMultiplayerSession(TieMultiplayerProtocoll protocoll, IMultiplayerServiceProvider msp)
    {
        m_protocoll = protocoll;
        m_msp = msp;
    }
    public void Start(TakeItEasyMode mode, int maxPlayers)
    {
        Debug.Log("TieMultiplayerSession:Start(mode:" + mode + ", maxPlayers:" + maxPlayers + ")");
        // tries to connect to a random match of the same requirements.
        m_state = PeerState.LookingForMatch;
        GameMode = mode;

        m_msp.MatchReady += new Action(m_msp_MatchReady);
        m_msp.MatchDroped += new Action(m_msp_MatchDroped);
        m_msp.MessageRecived += new Action<byte[]>(m_msp_MessageRecived);

        m_msp.CreateMatch(maxPlayers, maxPlayers, (int)mode);
    }

    /// <summary>
    /// Sorting gives every peer the same order, so exactly one peer decides the host: ids b, a, c
    /// sort to a, b, c and only a picks.
    /// </summary>
    void m_msp_MatchReady()
    {
        DebugUtil.Log("MatchReady");
        try
        {
            // the first peer sorted by Id picks the session host, the others just wait for the "announce host" message
            string self = m_msp.GetMyPeerId();
            // The protocol gets this peer's id before the host message is built.
            m_protocoll.Init(self);

            var raw_peers = m_msp.GetPeers();
            List<string> peers = new List<string>(raw_peers);
            peers.Sort();
           
            DebugUtil.Log("Host Dessision peer is:" + peers[0]+", self:"+self);
            DebugUtil.Log(String.Join(",", peers.ToArray()));

            if (peers[0] == self)
            {
                // The host is drawn from all peers, the deciding peer included; Random.Range with
                // int arguments excludes the upper bound, so the index stays inside the list.
                string host = peers[UnityEngine.Random.Range(0, peers.Count)];

                DebugUtil.Log("Host is:" + host);

                DebugUtil.Log("AnnounceHost:"+host);
                m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgAnnounceHost(host));

                // The deciding peer sets its own state here rather than in HandleLookingForMatch,
                // and only if it chose itself does it raise SessionHost.
                m_state = (host == self ) ? PeerState.SessionHost : PeerState.SessionClient;
                if (SessionHost != null && m_state == PeerState.SessionHost)
                {
                    SessionHost();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors, such as peers[0] on an empty peer list, are logged and swallowed, and the
            // state stays LookingForMatch.
            DebugUtil.Log("m_msp_MatchReady:Exception " + ex.Message+"\n\r"+ex.StackTrace);
        }
    }

    void m_msp_MessageRecived(byte[] data)
    {
        try
        {
            object dto;
            string peerId;
            TieMessageType type;
            // Decoding yields the message type, a peer id and the payload object; the casts in the
            // handlers assume the protocol returns the right payload type for each message type.
            m_protocoll.Decode(data, out type, out peerId, out dto);
            switch (m_state)
            {
                case PeerState.LookingForMatch:
                    HandleLookingForMatch(type, peerId, dto);
                    break;
                case PeerState.SessionHost:
                case PeerState.SessionClient:
                    HandleMatch(type, peerId, dto);
                    break;
                // Messages arriving while Undifiend or Disconnecting are only logged.
                default:
                    DebugUtil.Log("Invalid State to recive messages");
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including a failed payload cast, is logged and that message is
            // dropped.
            Debug.LogException(ex);
        }
    }

    private void HandleLookingForMatch(TieMessageType type, string peerId, object dto)
    {
        // Only AnnounceHost is accepted before a host is known; its payload is the host's peer id,
        // which is compared with this peer's own id.
        switch (type)
        {
            case TieMessageType.AnnounceHost:
                string self = m_msp.GetMyPeerId();
                string host = (string)dto;
                m_state = (self == host) ? PeerState.SessionHost : PeerState.SessionClient;
                if (m_state == PeerState.SessionHost && SessionHost != null)
                {
                    SessionHost();
                }
                break;
            default:
                DebugUtil.Log("Unsupported Message Type:" + type.ToString() + " in state " + m_state.ToString());
                break;
        }
    }

    private void HandleMatch(TieMessageType type, string peerId, object dto)
    {
        // Each event is raised only when it has subscribers; RoundStart carries no payload and
        // ContainerStateUpdate also passes the peer id from decoding.
        switch (type)
        {
            case TieMessageType.MatchStart:
                if (MatchStart != null)
                {
                    MatchStart((TieMatchConfig)dto);
                }
                break;
            case TieMessageType.MatchEnd:
                if (MatchEnd != null)
                {
                    MatchEnd((TieMatchResult)dto);
                }
                break;
            case TieMessageType.RoundSetup:
                if (RoundSetup != null)
                {
                    RoundSetup((TieRoundSet)dto);
                }
                break;
            case TieMessageType.RoundStart:
                if (RoundStart != null)
                {
                    RoundStart();
                }
                break;
            case TieMessageType.RoundEnd:
                if (RoundEnd != null)
                {
                    RoundEnd((TieMatchResult)dto);
                }
                break;
            case TieMessageType.ContainerStateUpdate:
                if (ContainerStateUpdate != null)
                {
                    ContainerStateUpdate(peerId,(TieContainerState)dto);
                }
                break;
            default:
                DebugUtil.Log("Unsupported Message Type:" + type.ToString() + " in state " + m_state.ToString());
                break;
        }
    }

    void m_msp_MatchDroped()
	{
        Debug.Log("m_msp_MatchDroped");
        // A drop counts as expected in the Disconnecting or LookingForMatch states; a drop in the
        // host or client state is reported as false.
        bool legit_digsonnect = (m_state == PeerState.Disconnecting) || (m_state == PeerState.LookingForMatch);
        // Setting Undifiend here makes a later Stop do nothing.
        m_state = PeerState.Undifiend;
        // A new delegate for the same method and target removes the earlier subscription, since
        // delegates compare equal by method and target.
        m_msp.MatchReady -= new Action(m_msp_MatchReady);
        m_msp.MatchDroped -= new Action(m_msp_MatchDroped);
        m_msp.MessageRecived -= new Action<byte[]>(m_msp_MessageRecived);

        if (SessionEnd != null)
        {
            SessionEnd(legit_digsonnect);
        }
	}

    /// <summary>
    /// Removes the provider handlers without changing the state or leaving the match.
    /// </summary>
    void Destroy()
    {
        m_msp.MatchReady -= new Action(m_msp_MatchReady);
        m_msp.MatchDroped -= new Action(m_msp_MatchDroped);
        m_msp.MessageRecived -= new Action<byte[]>(m_msp_MessageRecived);
    }

    /// <summary>
    /// Raised from the provider callbacks above; SessionEnd's flag is true for an expected
    /// disconnect.
    /// </summary>
    public event Action SessionHost;
    public event Action<TieMatchConfig> MatchStart;
    public event Action<TieMatchResult> MatchEnd;
    public event Action<TieRoundSet> RoundSetup;
    public event Action RoundStart;
    public event Action<TieMatchResult> RoundEnd;
    public event Action<string,TieContainerState> ContainerStateUpdate;
    public event Action<bool> SessionEnd;

    // Send a match start message
    public void SendMatchStart(TieMatchConfig config)
    {
        DebugUtil.Log("SendMatchStart");
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgMatchStart(config));
    }

    // Send a round setup message to all peers
    public void SendRoundSetup(TieRoundSet set)
    {
        DebugUtil.Log("SendRoundSetup");
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgRoundSetup(set));
    }

    /// <summary>
    /// None of the Send methods checks IsHost or the state, so any peer can broadcast these
    /// messages.
    /// </summary>
    public void SendRoundStart()
    {
        DebugUtil.Log("SendRoundStart");
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgRoundStart());
    }

    public void SendContainerSync(TieContainerState state)
    {
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgContainerStateUpdate(state));
    }

    // Send intermediate round results
    public void SendRoundEnd(TieMatchResult result)
    {
        DebugUtil.Log("SendRoundEnd");
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgRoundEnd(result));
    }

    // Send the total match summary
    public void SendMatchEnd(TieMatchResult result)
    {
        DebugUtil.Log("SendMatchEnd");
        m_msp.SendMessageToAllPeers(m_protocoll.CreateMsgMatchEnd(result));
    }

    public void Stop()
    {
        // Does nothing once the state is Undifiend, for example after a drop has already cleaned
        // up. Handlers are removed before leaving, so a MatchDroped raised afterwards no longer
        // reaches this session and SessionEnd is not raised by it.
        Debug.Log("TieMultiplayerSession.Stop m_state:" + m_state + ", m_msp.IsMatchActive:" + m_msp.IsMatchActive);
        if (m_state != PeerState.Undifiend)
        {
            m_msp.MatchReady -= new Action(m_msp_MatchReady);
            m_msp.MatchDroped -= new Action(m_msp_MatchDroped);
            m_msp.MessageRecived -= new Action<byte[]>(m_msp_MessageRecived);
            // LeaveMatch is called only while the provider reports an active match; otherwise the
            // state is left as it was.
            if (m_msp.IsMatchActive)
            {
                m_state = PeerState.Disconnecting;
                m_msp.LeaveMatch();
            }
        }
    }
}
