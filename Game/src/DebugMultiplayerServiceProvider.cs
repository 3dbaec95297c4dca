using UnityEngine;
using System;

public class DebugMultiplayerServiceProvider
{
    public DebugMultiplayerServiceProvider()
    {
    }

    #region IMultiplayerServiceProvider Implementation

    /// <summary>
    /// Initiate an online game session with random players.
    /// </summary>
    public void StartQuickMatch(int totalPlayerCount, int gameModeId)
    {
        DebugUtil.Log("DebugMultiplayerServiceProvider.StartQuickMatch(totalPlayerCount = " + totalPlayerCount + " , gameModeId = " + gameModeId + ")");
    }

    /// <summary>
    /// Initiate an online game session with friends.
    /// </summary>
    public void StartInviteMatch(int totalPlayerCount, int gameModeId)
    {
        DebugUtil.Log("DebugMultiplayerServiceProvider.StartInviteMatch(totalPlayerCount = " + totalPlayerCount + " , gameModeId = " + gameModeId + ")");
    }

    /// <summary>
    /// Leaves a game.
    /// </summary>
    public void LeaveMatch()
    {
        DebugUtil.Log("DebugMultiplayerServiceProvider.LeaveMatch()");
    }

    /// <summary>
    /// Sends a message to a peer
    /// </summary>
    public void SendMessageToPeer(string peerId, byte[] message)
    {
        // The message is logged as hex bytes; a null message or peer list would throw here.
        DebugUtil.Log("DebugMultiplayerServiceProvider.SendMessageToPeer(peerId = " + peerId + " , message = " + BitConverter.ToString(message) + ")");
    }

    /// <summary>
    /// Sends a message to the specified targetParticipants.
    /// </summary>
    public void SendMessageToPeers(string[] peerIds, byte[] message)
    {
        DebugUtil.Log("DebugMultiplayerServiceProvider.SendMessageToPeers(peerIds = " + string.Join(";", peerIds) + " , message = " + BitConverter.ToString(message) + ")");
    }

    /// <summary>
    /// Sends a message to all peers.
    /// </summary>
    public void SendMessageToAllPeers(byte[] message)
    {
        DebugUtil.Log("DebugMultiplayerServiceProvider.SendMessageToAllPeers(message = " + BitConverter.ToString(message) + ")");
    }

    #endregion
}
