/*
 * Shows a debug GUI panel for the multiplayer service: it offers creating a match when none is
 * active, and otherwise offers leaving or sending a one-byte counter to all peers, alongside the
 * last received message, peers, own id and counter. The receive handler is attached once and
 * detached in OnDestroy.
 */
using System;
using System.Linq;

using UnityEngine;

public class TieMultiplayerTest : MonoBehaviour
{
    /// <summary>
    /// Holds the received bytes as dash-separated hex text.
    /// </summary>
    string m_lastMassage;
    /// <summary>
    /// OnDestroy detaches the handler only when this is true.
    /// </summary>
    bool m_isBound;
    byte m_byte;
    void OnGUI()
    {
        var msp = Services.MultiplayerServiceProvider;
        if (msp != null)
        {
            if (!msp.IsMatchActive)
            {
                if (GUILayout.Button("CreateMatch"))
                {
                    // m_isBound keeps the handler from being added again on each new match.
                    if (!m_isBound)
                    {
                        msp.MessageRecived += new Action<byte[]>(MultiplayerServiceProvider_MessageRecived);
                        m_isBound = true;
                    }
                    msp.CreateMatch(2, 2, 0);
                }
            }
            else
            {
                if (GUILayout.Button("LeaveMatch"))
                {
                    // Because of the else-if, the send button is not drawn in the event where
                    // LeaveMatch was clicked.
                    msp.LeaveMatch();
                }
                else if (GUILayout.Button("Send Time to All"))
                {
                    // The byte counter wraps from 255 back to 0.
                    m_byte++;
                    msp.SendMessageToAllPeers(new byte[] { m_byte });
                }
                GUILayout.Label("Last message:" + m_lastMassage);
                GUILayout.Label("Peers:" + String.Join(",", msp.GetPeers()));
                GUILayout.Label("Self:" + msp.GetMyPeerId());
                GUILayout.Label("m_byte:" + m_byte.ToString());
            }
        }
    }

    void OnDestroy()
    {
        if (m_isBound)
        {
            // A new delegate for the same method and instance compares equal, so this removes the
            // one added earlier.
            Services.MultiplayerServiceProvider.MessageRecived -= new Action<byte[]>(MultiplayerServiceProvider_MessageRecived);
        }
    }

    void MultiplayerServiceProvider_MessageRecived(byte[] data)
    {
        // For example, {1, 255} becomes "01-FF".
        m_lastMassage = BitConverter.ToString(data);
    }
}
