/*
 * Mirrors a local container's state to a multiplayer session. SetupField attaches the component to
 * a container, or reuses one, and stores container, session and player id; DissableField destroys
 * it. Each cell binding schedules one send at the end of the frame, so several bindings in one
 * frame result in one state message. SetState applies a received state while m_setStateWorking is
 * set, so bindings it causes during that call do not send the state back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Container that pasives updates present container and sends it over network
/// </summary>
public class TieContainerSync : MonoBehaviour
{
    FieldAnalyser m_analyzer;
    TieContainerLocal m_container;
    TieMultiplayerSession m_session;
    string m_playerId;

    /// <summary>
    /// True only during SetState's synchronous call.
    /// </summary>
    bool m_setStateWorking;
    /// <summary>
    /// Set while a send waits for the end of the frame; further requests in that frame are dropped.
    /// </summary>
    bool m_endOfFrameUpdateWorking;

    void Start()
    {
        if (m_container == null)
        {
            m_container = GetComponent<TieContainerLocal>();
        }
    }

    void OnCellBound(HexCell cell)
    {
        if (!m_setStateWorking)
        {
            EndOfFrameUpdate();
        }
    }
    /// <summary>
    /// Setups the field and starts  
    /// </summary>
    public static TieContainerSync SetupField(TieContainerBase container, string playerId, TieMultiplayerSession session)
    {
        TieContainerSync sync = container.GetComponent<TieContainerSync>();
        
        if (sync == null)
        {
            sync = container.gameObject.AddComponent<TieContainerSync>();
        }

        // The cast throws when the container is not a TieContainerLocal.
        sync.m_container = (TieContainerLocal)container;
        sync.m_session = session;
        sync.m_playerId = playerId;

        return sync;
    }

    public static void DissableField(TieContainerBase container)
    {
        TieContainerSync sync = container.GetComponent<TieContainerSync>();

        if (sync != null)
        {
            Object.Destroy(sync);
        }
    }

    /// <summary>
    /// Set the container state using the downloaded value
    /// </summary>
    public void SetState(TieContainerState state)
    {
        m_setStateWorking = true;
        m_container.UpdateContainerState(state);
        m_setStateWorking = false;
    }

    TieContainerState GetState()
    {
        TieContainerState state = m_container.GetContainerState();
        // The state is tagged with the player id passed to SetupField.
        state.PlayerId = m_playerId;
        return state;
    }

    void SendState(TieContainerState state)
    {
        m_session.SendContainerSync(state);
    }

    void EndOfFrameUpdate()
    {
        if (!m_endOfFrameUpdateWorking)
        {
            StartCoroutine(EndOfFrameUpdateWorker());
        }
    }

    IEnumerator EndOfFrameUpdateWorker()
    {
        m_endOfFrameUpdateWorking = true;
        yield return new WaitForEndOfFrame();
        SendState(GetState());
        m_endOfFrameUpdateWorking = false;
    }
}
