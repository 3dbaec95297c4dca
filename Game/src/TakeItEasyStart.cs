/*
 * Runs a match on one to four field containers, from the start request to the score screen, in
 * local single-player, local multiplayer, versus-AI and networked modes. Each Start entry point
 * locks the menu, drops any online session and launches MatchWorker. MatchWorker builds the fields
 * in SetupFieldWorker and then loops rounds through CreateRoundSet, SetupRoundWorker,
 * HandleLocalMultiplayer, UpdateResult and HandleEndOfRoundLocal. Online, the host runs that loop
 * and broadcasts each step, while other peers react to session events that start the same workers
 * one by one, ending in HandleEndOfRoundClient. The coroutines share state through fields
 * (containers, current round set, current result, busy flags), and analytics events bracket every
 * session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TakeItEasyStart : MonoBehaviour
{
    /// <summary>
    /// When PuzzleIdent equals this value, CreateRoundSet picks a random numbered puzzle instead of
    /// a fixed one: 10 to 69 for option 0, otherwise 71 to 139.
    /// </summary>
    private const string c_RandomPuzzleIdent = "random";

    private const bool c_SyncMultiplayerSpawn = true;

    /// <summary>
    /// Duration handed to each container's ShowIntro when a round is set up.
    /// </summary>
    [SerializeField]
    private float m_introTime = 2.0f;

    /// <summary>
    /// Duration handed to ShowOutro between rounds and before a restart from the score screen.
    /// </summary>
    [SerializeField]
    private float m_outroTime = 2.0f;

    /// <summary>
    /// Duration handed to ShowDone when a round finishes.
    /// </summary>
    [SerializeField]
    private float m_doneTime = 2.0f;

    /// <summary>
    /// Mode that QuickStart replays; each Start method overwrites it, so restarts repeat the most
    /// recent mode.
    /// </summary>
    [SerializeField]
    private TakeItEasyMode m_currentMode;

    /// <summary>
    /// When set, Start launches a match in m_currentMode straight away.
    /// </summary>
    [SerializeField]
    private bool m_autoStart = false;

    /// <summary>
    /// Puzzle ident that QuickStart passes to StartPuzzle; RestartMatch and StartNextPuzzle rewrite
    /// it before calling QuickStart.
    /// </summary>
    [SerializeField]
    private string m_startPuzzle;

    /// <summary>
    /// Per-player progress bars; SetupFieldWorker shows them only for puzzle matches with more than
    /// one player.
    /// </summary>
    [SerializeField]
    private ProgressDisplay m_progress;

    /// <summary>
    /// Scene object that becomes entry 0 of the local container pool; FillInstances clones it for
    /// further fields.
    /// </summary>
    [SerializeField]
    private GameObject m_localContainerBlueprint;

    /// <summary>
    /// Scene object that becomes entry 0 of the filler pool, used for the fourth slot when three
    /// fields are played.
    /// </summary>
    [SerializeField]
    private GameObject m_emptyContainerBlueprint;

    [SerializeField]
    private GameObject m_loadingScreen;

    /// <summary>
    /// Pool of local container objects; entry 0 is the blueprint itself and is only ever
    /// deactivated, never destroyed.
    /// </summary>
    private List<GameObject> m_containerLocalInstances = new List<GameObject>();

    private List<GameObject> m_containerEmptyInstances = new List<GameObject>();

    /// <summary>
    /// Containers of the current match in field order: all local containers first, then the filler.
    /// Index i is field i in ContainerStartup, peer i in the peer mapping and bar i in the progress
    /// display.
    /// </summary>
    private List<TieContainerBase> m_activeContainer = new List<TieContainerBase>();

    /// <summary>
    /// Network mirrors keyed by peer id, so incoming container states can be routed to the matching
    /// field.
    /// </summary>
    private Dictionary<string, TieContainerSync> m_sync = new Dictionary<string, TieContainerSync>();

    private string m_pulzzleIdent = null;

    /// <summary>
    /// Online match configuration; it stays null for local matches, and AnalythicsSessionEnd reads
    /// its player count.
    /// </summary>
    private TieMatchConfig m_config = null;

    /// <summary>
    /// Round set last passed to SetupRoundWorker; HandleLocalMultiplayer reads its time limit and
    /// score multiplier from here.
    /// </summary>
    private TieRoundSet m_currentSet = null;

    private TieMatchResult m_currentResult = null;

    /// <summary>
    /// Set by HandleEndOfRoundLocal when a progressive stage is not solved; MatchWorker then
    /// replays the same round index and clears the flag.
    /// </summary>
    private bool m_resetRound = false;

    /// <summary>
    /// Bonus points for remaining time, recomputed every frame of a timed round and added to each
    /// solved container's score in UpdateResult.
    /// </summary>
    private int m_timeScore = 0;

    /// <summary>
    /// Seconds left on the round timer, clamped at 0; stays 0 for untimed rounds.
    /// </summary>
    private float m_progressTime = 0;

    /// <summary>
    /// True once the final round of the match has ended; it chooses the reset path, the disconnect
    /// handling and the analytics end reason.
    /// </summary>
    private bool m_matchEnd = false;

    private bool m_matchWorkerActive = false;

    /// <summary>
    /// True while SetupFieldWorker rebuilds the containers; SetupRoundWorker waits on it.
    /// </summary>
    private bool m_setupFieldActive = false;

    /// <summary>
    /// True while SetupRoundWorker plays the intro animations.
    /// </summary>
    private bool m_setupRoundActive = false;

    private bool m_handleLocalMultiplayerActive = false;

    private bool m_handleEndOfRoundActive = false;

    /// <summary>
    /// Set by ResetMatchFromScoreWorker so the next SetupFieldWorker can skip the rebuild when
    /// every setup argument matches the saved context below.
    /// </summary>
    private bool m_trySkipSetup = false;

    // Last call to SetupFieldWorker Context
    private TakeItEasyMode m_setupMode;

    private int m_setupFieldCount;

    private int m_setupPlayerCount;

    private int m_setupOption;

    private string[] m_setupPeerMapping;

    private bool[] m_setupControlAllowed;

    private int[] m_setupColorIds;

    public string PuzzleIdent
    {
        get
        {
            return m_pulzzleIdent;
        }

        set
        {
            m_pulzzleIdent = value;
        }
    }

    /// <summary>
    /// Non-null only during an online session; MatchWorker checks IsHost on it to decide whether to
    /// broadcast round steps.
    /// </summary>
    private TieMultiplayerSession m_mpSession = null;

    public TieMultiplayerSession MultiplayerSession
    {
        get
        {
            return m_mpSession;
        }
    }

    /// <summary>
    /// Services.Init runs before QuickStart because every Start method reads Services.
    /// </summary>
    void Start()
    {
        Services.Init();
        // QuickStart only starts a coroutine, and SetupFieldWorker first waits 0.16 s, so the
        // blueprints below are in both pools before FillInstances reads them.
        if (m_autoStart)
        {
            QuickStart();
        }

        // The blueprints become entry 0 of their pools, which FillInstances keeps alive and only
        // deactivates.
        m_containerEmptyInstances.Add(m_emptyContainerBlueprint);
        m_containerLocalInstances.Add(m_localContainerBlueprint);
    }

    /// <summary>
    /// Replays the stored mode through the matching public Start method, so the same guards and
    /// setup apply; local multiplayer modes restart as their single-player variant.
    /// </summary>
    private void QuickStart()
    {
        switch (m_currentMode)
        {
            case TakeItEasyMode.Normal:
                StartClassic();
                break;

            case TakeItEasyMode.Puzzle:
                StartPuzzle(m_startPuzzle);
                break;

            case TakeItEasyMode.Progress:
                StartProgressive();
                break;

            case TakeItEasyMode.Versus:
                StartVersusAI();
                break;
        }
    }

    /// <summary>
    /// Like the other public Start methods, this does nothing while a screen transition or menu
    /// switch runs, which stops double starts; StartLocal itself sets the menu lock.
    /// </summary>
    public void StartClassic()
    {
        if (Services.ScreenTransition.TransitionActive || NestedMenuManager.Root.MenuShwitchActive)
        {
            return;
        }

        StartLocal(TakeItEasyMode.Normal, 1);
    }

    /// <summary>
    /// Starts at the saved stage and plays the remaining stages as rounds; each round loads
    /// stage_(start + round). If the save is already at or past StageCount, a pop-up offers to
    /// reset progress first.
    /// </summary>
    public void StartProgressive()
    {
        if (Services.ScreenTransition.TransitionActive || NestedMenuManager.Root.MenuShwitchActive)
        {
            return;
        }

        int startStage = Services.Savegame.ProgressiveStage;

        if (startStage >= Savegame.StageCount)
        {
            GenericPopUp.Show(
                 "WARNING_ProgressiveFinishedLabel",
                 "WARNING_ProgressiveFinishedText",
                 "COMMON_Reset",
                 "COMMON_Cancel",
                 OnStartProgressivePopUp);
        }
        else
        {
            // For example, with a saved stage of 5 and StageCount 20, this plays 15 rounds from
            // stage_5 to stage_19, with option 5 as the first stage number.
            StartLocal(TakeItEasyMode.Progress, Savegame.StageCount - startStage, startStage);
        }
    }

    /// <summary>
    /// Only the positive button resets progress and starts again from the new saved stage; any
    /// other answer just closes the pop-up.
    /// </summary>
    private void OnStartProgressivePopUp(PopUpStatus status)
    {
        if (status == PopUpStatus.Positive)
        {
            Services.Savegame.ResetProgressMode();

            int startStage = Services.Savegame.ProgressiveStage;
            StartLocal(TakeItEasyMode.Progress, Savegame.StageCount - startStage, startStage);
        }
    }

    public void StartPuzzle(string ident)
    {
        if (Services.ScreenTransition.TransitionActive || NestedMenuManager.Root.MenuShwitchActive)
        {
            return;
        }

        PuzzleIdent = ident;
        StartLocal(TakeItEasyMode.Puzzle, 1);
    }

    /// <summary>
    /// One field with one player; MatchWorker adds a second result slot for the AI because the mode
    /// is Versus.
    /// </summary>
    public void StartVersusAI()
    {
        if (Services.ScreenTransition.TransitionActive || NestedMenuManager.Root.MenuShwitchActive)
        {
            return;
        }

        StartLocalMultiplayer(TakeItEasyMode.Versus, 1, 1, 1, 0);
    }

    /// <summary>
    /// Lays out the containers for 1, 2 or 3-4 fields on a 1536-unit-high canvas that is as wide as
    /// the screen aspect allows. Two fields each take half the width and are rotated -90 and 90
    /// degrees with width and height swapped; four slots take one quadrant each at half scale, the
    /// upper pair rotated 180 degrees. On a 16:9 screen one field is about 2731 x 1536, and a
    /// quadrant is about 1365 x 768 with offsets of about 683 and 384.
    /// </summary>
    private void ContainerStartup(int fields, int players, bool[] elnabledFields, int[] colorIds, int[] playerIds)
    {
        float screenaspect = Screen.width / (float)Screen.height;

        int activeFields = 0;
        foreach (bool b in elnabledFields)
        {
            if (b)
            {
                activeFields++;
            }
        }

        if (fields <= 1)
        {
            float width = 1536 * screenaspect;
            float height = 1536;
            m_activeContainer[0].SetupContainer(players, playerIds[0], fields, width, height, 1f, 0f, 0f, 0f, elnabledFields[0], colorIds[0]);
        }
        else if (fields == 2)
        {
            float scale = 0.75f;
            float height = 1536;
            float width = 1536 * screenaspect * 0.5f;
            float offset = width * -0.5f;
            m_activeContainer[0].SetupContainer(players, playerIds[0], fields, height, width, scale, -90f, offset, 0f, elnabledFields[0], colorIds[0]);
            m_activeContainer[1].SetupContainer(players, playerIds[1], fields, height, width, scale, 90f, -offset, 0f, elnabledFields[1], colorIds[1]);
        }
        else if (fields <= 4)
        {
            float scale = 0.5f;
            float width = 1536 * screenaspect * 0.5f;
            float height = 1536 * 0.5f;
            float offsetX = width * -0.5f;
            float offsetY = height * -0.5f;

            m_activeContainer[0].SetupContainer(players, playerIds[0], fields, width, height, scale, 0f, offsetX, offsetY, elnabledFields[0], colorIds[0]);
            m_activeContainer[1].SetupContainer(players, playerIds[1], fields, width, height, scale, 0f, -offsetX, offsetY, elnabledFields[1], colorIds[1]);
            m_activeContainer[2].SetupContainer(players, playerIds[2], fields, width, height, scale, 180f, offsetX, -offsetY, elnabledFields[2], colorIds[2]);
            // Online three-player matches pass only three control flags, so the filler in slot 3
            // gets player id 3 and no control. Local three-field matches pass four entries and
            // take the else branch.
            if (elnabledFields.Length == 3 || playerIds.Length == 3)
            {
                m_activeContainer[3].SetupContainer(players, 3, fields, width, height, scale, 180f, -offsetX, -offsetY, false, colorIds[3]);
            }
            else
            {
                m_activeContainer[3].SetupContainer(players, playerIds[3], fields, width, height, scale, 180f, -offsetX, -offsetY, elnabledFields[3], colorIds[3]);
            }
        }
    }

    /// <summary>
    /// Single-field local match: one field and one player, with player and color ids 0-3 in order.
    /// MenuShwitchActive stays true until SetupFieldWorker clears it.
    /// </summary>
    public void StartLocal(TakeItEasyMode mode, int rounds = 1, int option = 0)
    {
        NestedMenuManager.Root.MenuShwitchActive = true;

        Debug.Log("StartLocal:" + mode);
        m_currentMode = mode;
        m_config = null;
        m_matchEnd = false;
        // Also stops every running coroutine, so a match or quit worker still in progress cannot
        // keep changing shared state.
        CleanUpMpSession();

        StopAllCoroutines();
        StartCoroutine(
              MatchWorker(
                 mode,
                 1,
                 1,
                 rounds,
                 option,
                 null,
                 CreateControlAllowedLocal(1),
                 new int[] { 0, 1, 2, 3 },
                 new int[] { 0, 1, 2, 3 }));

        AnalythicsSessionStart(mode, option, 1, false);
    }

    /// <summary>
    /// fieldCount containers share one device, each with control allowed; playerCount above 1 makes
    /// MatchWorker record a multiplayer result.
    /// </summary>
    public void StartLocalMultiplayer(TakeItEasyMode mode, int fieldCount, int playerCount, int rounds, int option)
    {
        NestedMenuManager.Root.MenuShwitchActive = true;

        Debug.Log("StartLocalMultiplayer:" + mode + ", playerCount:" + playerCount + ", rounds:" + rounds + ", option:" + option);
        m_currentMode = mode;
        m_config = null;
        m_matchEnd = false;
        CleanUpMpSession();
        // Multiplayer puzzles always draw a random numbered puzzle, and option picks the range.
        if (mode == TakeItEasyMode.Puzzle)
        {
            PuzzleIdent = c_RandomPuzzleIdent;
        }

        StopAllCoroutines();
        StartCoroutine(
            MatchWorker(
                mode,
                fieldCount,
                playerCount,
                rounds,
                option,
                null,
                CreateControlAllowedLocal(fieldCount),
                new int[] { 0, 1, 2, 3 },
                new int[] { 0, 1, 2, 3 }));

        AnalythicsSessionStart(mode, option, playerCount, false);
    }

    /// <summary>
    /// Creates the session and wires all eight events before Start, since the session reports the
    /// host role through SessionHost and joins through MatchStart. CleanUpMpSession removes the
    /// same eight handlers.
    /// </summary>
    public void StartOnlineMultiplayer(TakeItEasyMode mode, int maxPlayer)
    {
        NestedMenuManager.Root.MenuShwitchActive = true;

        Debug.Log("StartLocalMultiplayer:" + mode + ", maxPlayer:" + maxPlayer);
        m_currentMode = mode;
        m_config = null;
        m_matchEnd = false;
        CleanUpMpSession();
        if (mode == TakeItEasyMode.Puzzle)
        {
            PuzzleIdent = c_RandomPuzzleIdent;
        }

        m_mpSession = new TieMultiplayerSession(new TieMultiplayerProtocoll(Services.Serialization), Services.MultiplayerServiceProvider);
        m_mpSession.SessionHost += MultiplayerSession_SessionHost;
        m_mpSession.SessionEnd += MultiplayerSession_SessionEnd;
        m_mpSession.MatchStart += MultiplayerSession_MatchStart;
        m_mpSession.MatchEnd += MultiplayerSession_MatchEnd;
        m_mpSession.RoundSetup += MultiplayerSession_RoundSetup;
        m_mpSession.RoundStart += MultiplayerSession_RoundStart;
        m_mpSession.RoundEnd += MultiplayerSession_RoundEnd;
        m_mpSession.ContainerStateUpdate += MultiplayerSession_ContainerStateUpdate;
        m_mpSession.Start(mode, maxPlayer);

        AnalythicsSessionStart(mode, 0, maxPlayer, true);
    }

    private string[] CreatePeerMapping()
    {
        return Services.MultiplayerServiceProvider.GetPeers();
    }

    /// <summary>
    /// Host path: one field per connected player and one round. The config is patched so this
    /// peer's field comes first, sent to the peers, and then played locally through MatchWorker,
    /// which broadcasts the round steps.
    /// </summary>
    private void MultiplayerSession_SessionHost()
    {
        m_config = new TieMatchConfig();
        m_config.Mode = m_mpSession.GameMode;
        m_config.FieldCount = m_mpSession.PlayerCount;
        m_config.PlayerCount = m_mpSession.PlayerCount;
        m_config.Rounds = 1;
        m_config.TimeLimit = 0;
        m_config.Option = 0;
        m_config.PeerMapping = CreatePeerMapping();
        m_config.ColorMapping = new int[] { 0, 1, 2, 3 };

        // Patch Peer Mapping
        PatchPeerMapping(m_config, Services.MultiplayerServiceProvider.GetMyPeerId());

        // Same array as the config's color mapping, passed both as color ids and as player ids.
        // After patching, each container keeps reporting under its peer's original slot.
        int[] colorMapping = m_config.ColorMapping;

        m_mpSession.SendMatchStart(m_config);

        StopAllCoroutines();
        StartCoroutine(
              MatchWorker(
                 m_mpSession.GameMode,
                 m_mpSession.PlayerCount,
                 m_mpSession.PlayerCount,
                 1,
                 0,
                 m_config.PeerMapping,
                 CreateControlsAllowed(m_config.FieldCount, Services.MultiplayerServiceProvider.GetMyPeerId(), m_config.PeerMapping),
                 m_config.ColorMapping,
                 colorMapping));
    }

    /// <summary>
    /// Client path: only the fields are built here. The host's RoundSetup, RoundStart and RoundEnd
    /// messages drive the rest of the match.
    /// </summary>
    private void MultiplayerSession_MatchStart(TieMatchConfig config)
    {
        Debug.Log("MultiplayerSession_MatchStart config.Mode:" + config.Mode);
        m_config = config;
        m_mpSession.GameMode = config.Mode;

        PatchPeerMapping(config, Services.MultiplayerServiceProvider.GetMyPeerId());

        int[] colorMapping = config.ColorMapping;

        StartCoroutine(SetupFieldWorker(config.Mode, config.FieldCount, config.PlayerCount, config.Option, config.PeerMapping, CreateControlsAllowed(config.FieldCount, Services.MultiplayerServiceProvider.GetMyPeerId(), config.PeerMapping), config.ColorMapping, colorMapping));
    }

    /// <summary>
    /// Swaps this peer to index 0 in both the peer and color mappings so that the first container,
    /// which SetupFieldWorker gives to peer 0, is this device's field. Example: peers [A, B, C] and
    /// colors [0, 1, 2] with self C become [C, B, A] and [2, 1, 0]. If the peer already sits at
    /// index 0 or is missing, the arrays stay as they are and a message is logged.
    /// </summary>
    private void PatchPeerMapping(TieMatchConfig config, string playerId)
    {
        string[] peerMapping = config.PeerMapping;
        int[] colorMapping = config.ColorMapping;

         int index = Array.IndexOf(peerMapping, playerId);

         if (index > 0)
         {
             // move self to first spot
             Debug.Log("Patching Peer Mapping at Index:" + index);
             peerMapping[index] = peerMapping[0];
             peerMapping[0] = playerId;

             int tmpCol = colorMapping[index];
             colorMapping[index] = colorMapping[0];
             colorMapping[0] = tmpCol;

             config.PeerMapping = peerMapping;
         }
         else
         {
             Debug.Log("Unable to find playerId:" + playerId + ", in config.PeerMapping:" + string.Join(",", config.PeerMapping));
         }
    }

    /// <summary>
    /// SetupRoundWorker waits until field setup is done, so this message may arrive while
    /// SetupFieldWorker is still running.
    /// </summary>
    private void MultiplayerSession_RoundSetup(TieRoundSet set)
    {
        Debug.Log("MultiplayerSession_RoundSetup set.Mode:" + set.Mode);

        StartCoroutine(SetupRoundWorker(m_mpSession.GameMode, set));
    }

    /// <summary>
    /// Reads m_currentSet, so it relies on the RoundSetup for this round having reached
    /// SetupRoundWorker first.
    /// </summary>
    private void MultiplayerSession_RoundStart()
    {
        Debug.Log("MultiplayerSession_RoundStart");
        StartCoroutine(HandleLocalMultiplayer(m_mpSession.GameMode, m_currentSet.TimeLimit, m_currentSet.ScoreMulti));
    }

    /// <summary>
    /// States whose PlayerId has no mirror in m_sync are ignored.
    /// </summary>
    private void MultiplayerSession_ContainerStateUpdate(string sender, TieContainerState state)
    {
        TieContainerSync sync = null;
        if (m_sync.TryGetValue(state.PlayerId, out sync))
        {
            sync.SetState(state);
        }
    }

    private void MultiplayerSession_RoundEnd(TieMatchResult result)
    {
        Debug.Log("MultiplayerSession_RoundEnd");
        m_currentResult = result;
        // The round counts as the last one when LastValidRound differs from Rounds;
        // HandleEndOfRoundClient then shows the match end instead of the round end.
        StartCoroutine(HandleEndOfRoundClient(result, result.LastValidRound != result.Rounds));
        AnalythicsRoundResult(result, result.LastValidRound);
    }

    private void MultiplayerSession_MatchEnd(TieMatchResult result)
    {
        Debug.Log("MultiplayerSession_MatchEnd");
        m_currentResult = result;
        StartCoroutine(HandleEndOfRoundClient(result, true));
        AnalythicsRoundResult(result, result.LastValidRound);
    }

    /// <summary>
    /// Called when the session closes. Coroutines stop and the menu lock is lifted. A drop that was
    /// not expected before the match ended shows an error pop-up, and the menu goes back unless the
    /// match already ended and its score screen is showing.
    /// </summary>
    private void MultiplayerSession_SessionEnd(bool validDrop)
    {
        Debug.LogWarning("TakeItEasyStart.MultiplayerSession_SessionEnd validDrop:" + validDrop + ", m_matchEnd:" + m_matchEnd);

        NestedMenuManager.Root.MenuShwitchActive = false;
        StopAllCoroutines();

        if (!m_matchEnd && !validDrop)
        {
            GenericPopUp.Show(
                 "ERROR_PlayOnlineDisconnectTitle",
                 "ERROR_PlayOnlineDisconnectText",
                 "COMMON_OK",
                 DisconnectPopUpResult);
        }

        if (!m_matchEnd)
        {
            NestedMenuManager.Root.Back();
        }

        if (!validDrop)
        {
            AnalythicsSessionEnd(SessionEndReason.ConnectionError);
        }
        else
        {
            AnalythicsSessionEnd(m_matchEnd ? SessionEndReason.QuitAtRoundEnd : SessionEndReason.QuitToMenu);
        }
    }

    /// <summary>
    /// Runs after the disconnect pop-up is dismissed; it unlocks the menu and navigates back.
    /// </summary>
    private void DisconnectPopUpResult(PopUpStatus state)
    {
        NestedMenuManager.Root.MenuShwitchActive = false;
        NestedMenuManager.Root.Back();
    }

    /// <summary>
    /// Grows or shrinks a pool to targetCount active objects. Every entry is first activated,
    /// missing ones are cloned from the blueprint under parent at the origin, and extra ones are
    /// destroyed from the end. Entry 0 is only deactivated, so targetCount 0 on a pool of one keeps
    /// the blueprint but hides it. Example: four entries with target 2 destroys entries 3 and 2.
    /// </summary>
    private void FillInstances(List<GameObject> list, GameObject blueprint, int targetCount, Transform parent)
    {
        // Activate all
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(true);
        }

        for (int i = list.Count; i < targetCount; i++)
        {
            Debug.Log("Create i:" + i + " list.Count:" + list.Count + ", targetCount:" + targetCount + ", blueprint:" + blueprint.name);
            GameObject cont = Instantiate(blueprint, Vector3.zero, Quaternion.identity) as GameObject;
            cont.transform.parent = parent;
            cont.SetActive(true);
            list.Add(cont);
        }

        for (int i = list.Count - 1; i >= targetCount; i--)
        {
            GameObject remove = list[i];
            if (i != 0)
            {
                Debug.Log("Destroy i:" + i + " list.Count:" + list.Count + ", targetCount:" + targetCount + ", blueprint:" + blueprint.name);
                list.RemoveAt(i);
                Destroy(remove);
            }
            else
            {
                remove.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Owns a whole local or host match. It creates the result table, builds the fields, then runs
    /// each round through setup, play, scoring and end-of-round handling. A round index only
    /// advances when the round was not flagged for replay. Finally it marks the match as ended.
    /// </summary>
    private IEnumerator MatchWorker(
         TakeItEasyMode mode,
         int fieldCount,
         int playerCount,
         int rounds,
         int option,
         string[] peerMapping,
         bool[] controlAllowed,
         int[] colorIds,
         int[] playerIds)
    {
        m_matchWorkerActive = true;
        bool isMultiplayer = playerCount > 1;
        // Result slots: one per player in multiplayer, player plus AI in versus (slot 1 is the AI
        // in UpdateResult), otherwise one.
        if (isMultiplayer)
        {
            m_currentResult = new TieMatchResult(playerCount, rounds, colorIds, m_pulzzleIdent, PlayerMode.Multiplayer);
        }
        else if (mode == TakeItEasyMode.Versus)
        {
            m_currentResult = new TieMatchResult(playerCount + 1, rounds, colorIds, m_pulzzleIdent, PlayerMode.SinglePlayerVsAi);
        }
        else
        {
            m_currentResult = new TieMatchResult(playerCount, rounds, colorIds, m_pulzzleIdent, PlayerMode.SinglePlayer);
        }

        yield return StartCoroutine(
                 SetupFieldWorker(mode, fieldCount, playerCount, option, peerMapping, controlAllowed, colorIds, playerIds));

        int round = 0;
        while (round < rounds)
        {
            bool lastRound = false;
            // With rounds = 3, round indices 0 and 1 are normal rounds and index 2 is the last
            // one, which ends with ShowEndOfMatch and, online, SendMatchEnd instead of
            // SendRoundEnd.
            if (!m_resetRound && round + 1 >= rounds)
            {
                lastRound = true;
            }

            TieRoundSet set = CreateRoundSet(mode, playerCount, round, option);

            // The host sends the round set before building it locally, so clients can start their
            // intros at the same time; RoundStart follows only after the local intro animations
            // finish.
            if (m_mpSession != null && m_mpSession.IsHost)
            {
                m_mpSession.SendRoundSetup(set);
            }

            yield return StartCoroutine(SetupRoundWorker(mode, set));

            if (m_mpSession != null && m_mpSession.IsHost)
            {
                m_mpSession.SendRoundStart();
            }

            yield return StartCoroutine(HandleLocalMultiplayer(mode, m_currentSet.TimeLimit, m_currentSet.ScoreMulti));

            // Scores are written before they are broadcast and before the end-of-round screens
            // read m_currentResult.
            UpdateResult(mode, round);

            if (m_mpSession != null && m_mpSession.IsHost)
            {
                if (lastRound)
                {
                    m_mpSession.SendMatchEnd(m_currentResult);
                }
                else
                {
                    m_mpSession.SendRoundEnd(m_currentResult);
                }
            }

            AnalythicsRoundResult(m_currentResult, m_currentResult.LastValidRound);
            yield return StartCoroutine(HandleEndOfRoundLocal(mode, isMultiplayer, round, lastRound));

            // A replayed round keeps its index, so a failed progressive stage loads the same stage
            // again.
            if (!m_resetRound)
            {
                round++;
            }

            m_resetRound = false;
        }

        m_matchEnd = true;
        m_matchWorkerActive = false;
    }

    /// <summary>
    /// Builds the containers for a match under a screen transition. It saves the arguments as the
    /// setup context, resizes both pools, collects the containers in field order, links each field
    /// to its peer's network mirror when peers exist, lays them out and starts the mode's music.
    /// Game time stays paused until HandleLocalMultiplayer resumes it.
    /// </summary>
    private IEnumerator SetupFieldWorker(
                TakeItEasyMode mode,
                int fieldCount,
                int playerCount,
                int option,
                string[] peerMapping,
                bool[] controlAllowed,
                int[] colorIds,
                int[] playerIds)
    {
        // A restart from the score screen with identical arguments keeps the existing containers.
        // The skip request is used up here, and the menu lock is still released because the Start
        // method set it.
        if (m_trySkipSetup
            && m_setupMode == mode
            && fieldCount == m_setupFieldCount
            && playerCount == m_setupPlayerCount
            && option == m_setupOption
            && ArrayUtil.ElementWiseEqual(peerMapping, m_setupPeerMapping)
            && ArrayUtil.ElementWiseEqual(controlAllowed, m_setupControlAllowed)
            && ArrayUtil.ElementWiseEqual(colorIds, m_setupColorIds))
        {
            Debug.Log("Skipping SetupFieldWorker all options are the same as last time");
            m_trySkipSetup = false;
            NestedMenuManager.Root.MenuShwitchActive = false;
            yield break;
        }

        // Arrays are stored by reference and compared element by element on the next call.
        m_setupMode = mode;
        m_setupFieldCount = fieldCount;
        m_setupPlayerCount = playerCount;
        m_setupOption = option;
        m_setupPeerMapping = peerMapping;
        m_setupControlAllowed = controlAllowed;
        m_setupColorIds = colorIds;

        Services.ScreenTransition.StartTransition();
        // Lets the transition begin before the scene changes behind it.
        yield return new WaitForSeconds(0.16f);
        m_setupFieldActive = true;

        GameTime.Pause = true;
        bool hasPeers = peerMapping != null;

        DebugUtil.Log(
            "SetupFieldWorker mode:" + mode +
            ", fieldCount:" + fieldCount +
            ", playerCount:" + playerCount +
            ", options:" + option +
            ", hasPeers:" + hasPeers);

        // A three-field match adds one filler container to fill the fourth quadrant of the layout.
        int empty = fieldCount == 3 ? 1 : 0;

        NestedMenuManager.Root.MenuShwitchActive = false;

        NestedMenuManager.Root.EnqueueMenuSwitch("Fields/GameGUI", false, true, true);

        // Each yield return null moves the next step to a later frame, spreading the menu switch,
        // pool resizing and container collection over several frames.
        yield return null;
        (TieContainerBase.GetComponentInInChildren(m_localContainerBlueprint)).Reset();
        m_progress.gameObject.SetActive(mode == TakeItEasyMode.Puzzle && playerCount > 1);
        m_progress.SetPlayerCount(fieldCount, colorIds);

        yield return null;
        FillInstances(m_containerLocalInstances, m_localContainerBlueprint, fieldCount, m_localContainerBlueprint.transform.parent);
        FillInstances(m_containerEmptyInstances, m_emptyContainerBlueprint, empty, m_localContainerBlueprint.transform.parent);

        yield return null;
        m_activeContainer.Clear();
        foreach (GameObject instance in m_containerLocalInstances)
        {
            // Only pool objects that contain a container take part; the list order decides the
            // field index of each container.
            TieContainerBase container = TieContainerBase.GetComponentInInChildren(instance);
            if (container != null)
            {
                Debug.Log("Found Container : " + container.name + ", nr.:" + m_activeContainer.Count);
                m_activeContainer.Add(container);
                if (hasPeers)
                {
                    // The container's index picks its peer, so after PatchPeerMapping the first
                    // container belongs to this device and the others mirror remote peers. m_sync
                    // entries are overwritten per peer id and are not cleared between matches.
                    int id = m_activeContainer.Count - 1;
                    string peerId = peerMapping[id];
                    TieContainerSync sync = TieContainerSync.SetupField(container, peerId, m_mpSession);
                    m_sync[peerId] = sync;
                }
                else
                {
                    TieContainerSync.DissableField(container);
                }               
            }
        }

        // Fillers join after all local containers, so with three fields the filler is index 3 and
        // gets no network link.
        foreach (GameObject instance in m_containerEmptyInstances)
        {
            TieContainerBase container = TieContainerBase.GetComponentInInChildren(instance);
            if (container != null)
            {
                Debug.Log("Found Empty Container : " + container.name + ", nr.:" + m_activeContainer.Count);
                m_activeContainer.Add(container);
            }
        }

        ContainerStartup(fieldCount, playerCount, controlAllowed, colorIds, playerIds);

        m_setupFieldActive = false;

        // Background Music
        switch (mode)
        {
            case TakeItEasyMode.Normal:
                SoundManager.PlaySoundEvent("MusicClassic");
                break;

            case TakeItEasyMode.Progress:
                SoundManager.PlaySoundEvent("MusicProgressive");
                break;

            case TakeItEasyMode.Puzzle:
                SoundManager.PlaySoundEvent("MusicPuzzle");
                break;

            case TakeItEasyMode.Versus:
                SoundManager.PlaySoundEvent("MusicVersus");
                break;
        }

        yield return new WaitForSeconds(0.5f);
        Services.ScreenTransition.EndTransition();
    }

    /// <summary>
    /// Online, a field may be controlled only on the device whose peer id is mapped to it: with
    /// mapping [self, B] the result is [true, false]. Without a session every field is
    /// controllable.
    /// </summary>
    private bool[] CreateControlsAllowed(int fieldCount, string self, string[] peerMapping)
    {
        bool[] allowed = new bool[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            if (m_mpSession == null)
            {
                allowed[i] = true;
            }
            else
            {
                allowed[i] = peerMapping[i] == self;
            }
        }

        return allowed;
    }

    /// <summary>
    /// One flag per field, all true; three fields produce four flags so the filler slot has an
    /// entry in ContainerStartup.
    /// </summary>
    private bool[] CreateControlAllowedLocal(int fieldCount)
    {
        // if three field selelcted fill up the fourth one
        if (fieldCount == 3)
        {
            fieldCount = 4;
        }

        // Special Case, fill up last entry
        bool[] allowed = new bool[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            allowed[i] = true;
        }

        return allowed;
    }

    /// <summary>
    /// Builds the tile feed or loads the puzzle for one round. Option means the timer for Normal,
    /// the random range for random puzzles and the first stage for Progress, and it is stored as
    /// text in set.Option.
    /// </summary>
    private TieRoundSet CreateRoundSet(TakeItEasyMode mode, int playerCount, int round, int option)
    {
        TieRoundSet set = null;

        PuzzleLoader loader = null;

        switch (mode)
        {
            case TakeItEasyMode.Normal:
                // Random.Range with ints excludes the upper bound, so this picks 1 to 9 and gives
                // a joker first in the feed in about one round out of nine.
                bool joker = UnityEngine.Random.Range(1, 10) == 1;
                set = new TieRoundSet();
                if (joker)
                {
                    set.Feed.Add(new TieTile(TieTileType.Joker, 0, 0, 0));
                }

                TieRoundSet.FillFeed(set, TieRoundSet.FeedNormalSize);
                set.Option = option.ToString();
                set.Mode = TakeItEasyMode.Normal;
                // For Normal the option value is also the round time limit, although
                // HandleLocalMultiplayer only enforces limits in Progress mode.
                set.TimeLimit = option;
                break;

            case TakeItEasyMode.Versus:
                set = new TieRoundSet();
                TieRoundSet.FillFeed(set, TieRoundSet.FeedNormalSize);

                TieTile pick = new TieTile(TieTileType.Joker, 0, 0, 0);
                TieTile place = new TieTile(TieTileType.Joker, 0, 0, 0);

                int count = set.Feed.Count;
                // One joker replaces an even feed position and one an odd position, never
                // positions 0 or 1. With 20 tiles, Range(1, 10) gives 1 to 9, so the first joker
                // lands on 2 to 18 and the second on 3 to 19.
                int pickIndex = UnityEngine.Random.Range(1, count / 2) * 2;
                int placeIndex = UnityEngine.Random.Range(1, count / 2) * 2 + 1;

                set.Feed[pickIndex] = pick;
                set.Feed[placeIndex] = place;
                set.Option = option.ToString();
                set.Mode = TakeItEasyMode.Versus;

                break;

            case TakeItEasyMode.Puzzle:
                string ident = PuzzleIdent;
                if (PuzzleIdent == c_RandomPuzzleIdent)
                {
                    // Integer ranges exclude the upper bound: 10 to 69 for option 0, 71 to 139
                    // otherwise.
                    int index = option == 0 ? UnityEngine.Random.Range(10, 70) : UnityEngine.Random.Range(71, 140);
                    ident = index.ToString();
                }

                loader = new PuzzleLoader();
                set = loader.LoadPuzzle("puzzle_" + ident);
                set.Option = ident;
                set.Mode = mode;
                break;

            case TakeItEasyMode.Progress:
                int progressStage = option;
                // Round 3 of a run that started at stage 5 loads stage_8; a replayed round reloads
                // the same stage.
                int current = progressStage + round;

                loader = new PuzzleLoader();
                set = loader.LoadPuzzle("stage_" + current.ToString());
                set.Option = current.ToString();
                set.Mode = mode;
                break;
        }

        return set;
    }

    /// <summary>
    /// Waits until field setup ends, stores the round set, then starts the round and its intro on
    /// every container. It returns only after every container reports its animation done, and it
    /// always yields at least one frame.
    /// </summary>
    private IEnumerator SetupRoundWorker(TakeItEasyMode mode, TieRoundSet set)
    {
        while (m_setupFieldActive)
        {
            yield return null;
        }

        m_setupRoundActive = true;
        m_currentSet = set;

        Debug.Log("SetupRoundWorker m_activeContainer:" + m_activeContainer.Count);
        foreach (TieContainerBase cont in m_activeContainer)
        {
            Debug.Log("TieContainerBase.SetupRound cont.name:" + cont.name);
            cont.SetupRound(mode, set);
            cont.ShowIntro(m_introTime);
            cont.UpdateRound(0);
        }

        bool waitForIntroDone = true;

        while (waitForIntroDone)
        {
            bool allDone = true;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                if (!cont.IsAnimationDone())
                {
                    allDone = false;
                    break;
                }
            }

            waitForIntroDone = !allDone;
            yield return null;
        }

        m_setupRoundActive = false;
    }

    /// <summary>
    /// Plays one round. Each frame it advances every container with the elapsed game time, updates
    /// the progress bars and decides whether the round is over; for timed rounds it keeps the
    /// remaining time and time bonus current.
    /// </summary>
    private IEnumerator HandleLocalMultiplayer(TakeItEasyMode mode, float timeLimit, float timeScoreMulti)
    {
        if (m_setupFieldActive || m_setupRoundActive)
        {
            yield return null;
        }

        m_handleLocalMultiplayerActive = true;
        // Only Progress rounds with a positive limit are timed.
        bool hasTimeLimit = (mode == TakeItEasyMode.Progress && timeLimit > 0);

        float startTime = GameTime.Time;
        float roundTime = 0;

        // Setup paused game time; the round clock starts running here.
        GameTime.Pause = false;

        bool endOfRound = false;
        while (!endOfRound)
        {
            yield return null;

            bool invalid = false;
            bool oneValid = false;

            roundTime = GameTime.Time - startTime;

            int i = 0;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                cont.UpdateRound(roundTime);

                bool completed = cont.Completed;

                m_progress.SetPlayerProgress(i, cont.Progress);

                if (!completed)
                {
                    invalid = true;
                }

                if (completed && !oneValid)
                {
                    oneValid = true;
                }
                i++;
            }

            // Puzzle and Progress rounds end as soon as any container is completed; other modes
            // wait until every container is completed.
            if (mode == TakeItEasyMode.Puzzle || mode == TakeItEasyMode.Progress)
            {
                endOfRound = oneValid;
            }
            else
            {
                endOfRound = !invalid;
            }

            if (hasTimeLimit && roundTime > timeLimit)
            {
                endOfRound = true;
            }

            // Example: limit 60 s, 45 s played, multiplier 10 gives 15 s left and a bonus of 150.
            // After the limit runs out both values drop to 0.
            if (hasTimeLimit)
            {
                m_progressTime = timeLimit - roundTime;
                m_progressTime = Mathf.Max(m_progressTime, 0);
                m_timeScore = (int)(m_progressTime * timeScoreMulti);
            }
            else
            {
                m_progressTime = 0;
                m_timeScore = 0;
            }
        }

        m_handleLocalMultiplayerActive = false;
    }

    /// <summary>
    /// Computes each container's round score and the best score, then marks every score equal to
    /// the best as a win, so ties all win. Puzzle scores are 1 for solved and 0 otherwise; other
    /// modes take the first score entry, and solved containers also get the time bonus.
    /// </summary>
    private void UpdateResult(TakeItEasyMode mode, int round)
    {
        Debug.Log("UpdateResult");
        int maxScore = 0;
        int[] playerScore = new int[m_activeContainer.Count];

        int pi = 0;
        foreach (TieContainerBase cont in m_activeContainer)
        {
            int score = 0;
            if (mode == TakeItEasyMode.Puzzle)
            {
                score = cont.Solved ? 1 : 0;
            }
            else if (cont.Score != null)
            {
                score = cont.Score[0].score;
            }

            if (cont.Solved && m_timeScore > 0)
            {
                score += m_timeScore;
            }

            if (score > maxScore)
            {
                maxScore = score;
            }

            playerScore[pi] = score;

            // Versus keeps the AI's score in the container's second score entry and records it as
            // result slot 1. Example: player 30 and AI 40 raises the best score to 40, so the AI
            // wins and the player does not; at 40 each, both count as winners.
            if (mode == TakeItEasyMode.Versus)
            {
                int aiScore = cont.Score[1].score;

                if (aiScore > score)
                {
                    maxScore = aiScore;
                }

                bool aiWon = aiScore >= maxScore;
                m_currentResult.SetScore(1, round, aiScore, aiWon, cont.Solved);
            }

            pi++;
        }

        pi = 0;
        foreach (TieContainerBase cont in m_activeContainer)
        {
            int score = playerScore[pi];
            bool won = score >= maxScore;
            // Results are stored under the container's player id, not its list index.
            m_currentResult.SetScore(cont.PlayerId, round, score, won, cont.Solved);

            pi++;
        }
    }

    /// <summary>
    /// Ends a round on a local or host match. It plays the done animation, records progressive
    /// progress or flags the stage for replay, shows the round or match summary, then waits until
    /// every container agrees to continue. Before a following round it also plays the outro.
    /// </summary>
    private IEnumerator HandleEndOfRoundLocal(TakeItEasyMode mode, bool isMultiplayer, int round, bool lastRound)
    {
        m_handleEndOfRoundActive = true;

        m_matchEnd = lastRound;

        foreach (TieContainerBase cont in m_activeContainer)
        {
            cont.ShowDone(m_doneTime, m_currentResult);
        }

        bool waitForIntroDone = true;

        while (waitForIntroDone)
        {
            bool allDone = true;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                if (!cont.IsAnimationDone())
                {
                    allDone = false;
                    break;
                }
            }

            waitForIntroDone = !allDone;
            yield return null;
        }

        // Single-player progression: a solved stage saves player 0's score for this round, and an
        // unsolved one replays the stage.
        if (mode == TakeItEasyMode.Progress && !isMultiplayer)
        {
            TieContainerBase cont = m_activeContainer[0];
            if (cont.Solved)
            {
                Services.Savegame.SetProgressiveScore(m_currentResult.GetRoundScore(0, round));
            }
            else
            {
                m_resetRound = true;
            }
        }

        foreach (TieContainerBase cont in m_activeContainer)
        {
            // An unsolved final stage shows the round summary instead of the match summary,
            // because the stage will be replayed.
            if (lastRound && !m_resetRound)
            {
                cont.ShowEndOfMatch(m_currentResult, m_progressTime);
            }
            else
            {
                cont.ShowEndOfRound(m_currentResult, m_progressTime);
            }
        }

        bool nextRound = false;
        // Each container must report ready in the same frame; the check repeats every frame until
        // they do.
        while (!nextRound)
        {
            bool checkAll = true;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                bool check = cont.CheckNextRound();
                if (!check)
                {
                    checkAll = false;
                }
            }

            nextRound = checkAll;
            yield return null;
        }

        m_handleEndOfRoundActive = false;

        if (!lastRound)
        {
            // Outro
            foreach (TieContainerBase cont in m_activeContainer)
            {
                cont.ShowOutro(m_outroTime);
            }

            waitForIntroDone = true;

            while (waitForIntroDone)
            {
                bool allDone = true;
                foreach (TieContainerBase cont in m_activeContainer)
                {
                    if (!cont.IsAnimationDone())
                    {
                        allDone = false;
                        break;
                    }
                }

                waitForIntroDone = !allDone;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Client version of the end of round: done animation, then the round or match summary. It does
    /// not wait for confirmation or play the outro, since the host's next messages start the
    /// following round.
    /// </summary>
    private IEnumerator HandleEndOfRoundClient(TieMatchResult result, bool lastRound)
    {
        m_matchEnd = lastRound;
        m_handleEndOfRoundActive = true;
        foreach (TieContainerBase cont in m_activeContainer)
        {
            cont.ShowDone(m_doneTime, result);
        }

        bool waitForIntroDone = true;

        while (waitForIntroDone)
        {
            bool allDone = true;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                if (!cont.IsAnimationDone())
                {
                    allDone = false;
                    break;
                }
            }

            waitForIntroDone = !allDone;
            yield return null;
        }

        foreach (TieContainerBase cont in m_activeContainer)
        {
            if (lastRound)
            {
                cont.ShowEndOfMatch(result, 0);
            }
            else
            {
                cont.ShowEndOfRound(result, 0);
            }
        }

        m_handleEndOfRoundActive = false;
        yield break;
    }

    /// <summary>
    /// Only a single-field match stops game time; with several fields on one device the clocks keep
    /// running.
    /// </summary>
    private void PauseMatch()
    {
        Debug.Log("Match paused");
        if (m_setupFieldCount <= 1)
        {
            GameTime.Pause = true;
        }
    }

    private void UnPauseMatch()
    {
        Debug.Log("Match resumed");
        if (m_setupFieldCount <= 1)
        {
            GameTime.Pause = false;
        }
    }

    /// <summary>
    /// Quits the match.
    /// </summary>
    private void QuitMatch()
    {
        Debug.Log("TakeItEasyStart.QuitMatch");

        CleanUpMpSession();

        StartCoroutine(QuitMatchWorker());

        AnalythicsSessionEnd(m_matchEnd ? SessionEndReason.QuitAtRoundEnd : SessionEndReason.QuitToMenu);
    }

    /// <summary>
    /// Lifts the menu lock and navigates back while the transition covers the screen.
    /// </summary>
    private IEnumerator QuitMatchWorker()
    {
        Services.ScreenTransition.StartTransition();
        yield return new WaitForSeconds(0.2f);
        NestedMenuManager.Root.MenuShwitchActive = false;
        NestedMenuManager.Root.Back();
        yield return new WaitForSeconds(0.2f);

        Services.ScreenTransition.EndTransition();
    }

    /// <summary>
    /// Quits the match.
    /// </summary>
    private void QuitMatchToMain()
    {
        Debug.Log("TakeItEasyStart.QuitMatch");

        CleanUpMpSession();

        StartCoroutine(QuitMatchToMainWorker());

        AnalythicsSessionEnd(m_matchEnd ? SessionEndReason.QuitAtRoundEnd : SessionEndReason.QuitToMenu);
    }

    private IEnumerator QuitMatchToMainWorker()
    {
        Services.ScreenTransition.StartTransition();
        yield return new WaitForSeconds(0.2f);
        NestedMenuManager.Root.MenuShwitchActive = false;
        // Queues the main menu instead of stepping back one menu level.
        NestedMenuManager.Root.EnqueueMenuSwitch("Menus/MainMenu", false, true, true);
        yield return new WaitForSeconds(0.2f);

        Services.ScreenTransition.EndTransition();
    }

    /// <summary>
    /// Only moves the analytics session on to the next stage; Option holds the stage number written
    /// by CreateRoundSet, so stage 7 starts a session for stage 8.
    /// </summary>
    public void ProgressiveNext()
    {
        AnalythicsSessionEnd(SessionEndReason.NextStage);
        AnalythicsSessionStart(FieldAnalyser.Mode, int.Parse(m_currentSet.Option) + 1, 1, false);
    }

    public void ReplayMatch()
    {
        AnalythicsSessionEnd(SessionEndReason.TryAgain);
        RestartMatch();
    }

    public void ResetMatch()
    {
        AnalythicsSessionEnd(SessionEndReason.Restart);
        RestartMatch();
    }

    /// <summary>
    /// Replays the stored mode with the current puzzle. After the match has ended it plays the
    /// outro first and asks SetupFieldWorker to keep the existing fields; otherwise QuickStart
    /// restarts directly.
    /// </summary>
    private void RestartMatch()
    {
        Debug.Log("TakeItEasyStart.ResetMatch");

        m_startPuzzle = PuzzleIdent;

        if (m_matchEnd)
        {
            StartCoroutine(ResetMatchFromScoreWorker());
        }
        else
        {
            QuickStart();
        }
    }

    public void StartNextPuzzle()
    {
        Debug.Log("TakeItEasyStart.StartNextPuzzle");

        // PuzzleIdent must be a number here, since int.Parse throws a FormatException otherwise;
        // "12" becomes "13".
        m_startPuzzle = (int.Parse(PuzzleIdent) + 1).ToString();

        AnalythicsSessionEnd(SessionEndReason.NextPuzzle);

        if (m_matchEnd)
        {
            StartCoroutine(ResetMatchFromScoreWorker());
        }
        else
        {
            QuickStart();
        }
    }

    /// <summary>
    /// Plays the outro on every container, waits for all animations plus one frame, then restarts
    /// with the setup-skip request set.
    /// </summary>
    private IEnumerator ResetMatchFromScoreWorker()
    {
        foreach (TieContainerBase cont in m_activeContainer)
        {
            cont.ShowOutro(m_outroTime);
        }

        bool waitForIntroDone = true;

        while (waitForIntroDone)
        {
            bool allDone = true;
            foreach (TieContainerBase cont in m_activeContainer)
            {
                if (!cont.IsAnimationDone())
                {
                    allDone = false;
                    break;
                }
            }

            waitForIntroDone = !allDone;
            yield return null;
        }

        yield return null;
        m_trySkipSetup = true;
        QuickStart();
    }

    /// <summary>
    /// Always stops all coroutines, including a running match. With a session it also removes all
    /// eight handlers, stops the session and clears the field, so later IsHost checks treat the
    /// game as local.
    /// </summary>
    private void CleanUpMpSession()
    {
        Debug.Log("CleanUpMpSession m_mpSession:" + m_mpSession);
        StopAllCoroutines();
        if (m_mpSession != null)
        {
            Debug.Log("TakeItEasyStart.CleanUpMpSession");
            StopAllCoroutines();

            m_mpSession.SessionHost -= MultiplayerSession_SessionHost;
            m_mpSession.SessionEnd -= MultiplayerSession_SessionEnd;
            m_mpSession.MatchStart -= MultiplayerSession_MatchStart;
            m_mpSession.MatchEnd -= MultiplayerSession_MatchEnd;
            m_mpSession.RoundSetup -= MultiplayerSession_RoundSetup;
            m_mpSession.RoundStart -= MultiplayerSession_RoundStart;
            m_mpSession.RoundEnd -= MultiplayerSession_RoundEnd;
            m_mpSession.ContainerStateUpdate -= MultiplayerSession_ContainerStateUpdate;
            m_mpSession.Stop();
            m_mpSession = null;
        }
    }

    /// <summary>
    /// Multiplayer sessions report one event with mode and online flag; single-player ones report a
    /// mode-specific event, and puzzles report option + 1. The current theme is logged every time.
    /// </summary>
    private void AnalythicsSessionStart(TakeItEasyMode mode, int option, int playerCount, bool isOnline)
    {
        if (playerCount > 1)
        {
            Services.Analythics.BeginEvent("SessionMP", new Dictionary<string, string>() { { "Mode", mode.ToString() }, { "Online", isOnline.ToString() } });
        }
        else
        {
            if (mode == TakeItEasyMode.Normal)
            {
                Services.Analythics.BeginEvent("ClassicSessionSP", new Dictionary<string, string>());
            }

            if (mode == TakeItEasyMode.Puzzle)
            {
                Services.Analythics.BeginEvent("PuzzleSessionSP", new Dictionary<string, string> { { "Puzzle", (option + 1).ToString() } });
            }

            if (mode == TakeItEasyMode.Progress)
            {
                Services.Analythics.BeginEvent("ProgressiveSessionSP", new Dictionary<string, string> { { "Stage", option.ToString() } });
            }

            if (mode == TakeItEasyMode.Versus)
            {
                Services.Analythics.BeginEvent("VersusSessionSP", new Dictionary<string, string>());
            }
        }

        Services.Analythics.Event("ThemeSession", new Dictionary<string, string>() { { "Theme", Services.Theme.CurrentTheme.Ident } });
    }

    private void AnalythicsRoundResult(TieMatchResult matchResult, int round)
    {
    }

    /// <summary>
    /// Only online matches set m_config, so local sessions, multiplayer ones included, end through
    /// the single-player branch, which is chosen by FieldAnalyser.Mode. A versus end other than
    /// quitting to the menu also reports whether player 0 won the last valid round.
    /// </summary>
    private void AnalythicsSessionEnd(SessionEndReason reason)
    {
        Dictionary<string, string> reasonDic = new Dictionary<string, string> { { "SessionTerminateReason", reason.ToString() } };

        if (m_config != null && m_config.PlayerCount > 1)
        {
            Services.Analythics.EndEvent("SessionMP", reasonDic);
        }
        else // singelplayer session stop
        {
            if (FieldAnalyser.Mode == TakeItEasyMode.Normal)
            {
                Services.Analythics.EndEvent("ClassicSessionSP", reasonDic);
            }

            if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle)
            {
                Services.Analythics.EndEvent("PuzzleSessionSP", reasonDic);
            }

            if (FieldAnalyser.Mode == TakeItEasyMode.Progress)
            {
                Services.Analythics.EndEvent("ProgressiveSessionSP", reasonDic);
            }

            if (FieldAnalyser.Mode == TakeItEasyMode.Versus)
            {
                if (reason == SessionEndReason.QuitToMenu)
                {
                    Services.Analythics.EndEvent("VersusSessionSP", new Dictionary<string, string> { { "SessionTerminateReason", reason.ToString() } });
                }
                else
                {
                    Services.Analythics.EndEvent("VersusSessionSP", new Dictionary<string, string> { { "SessionTerminateReason", reason.ToString() }, { "Winner", m_currentResult.GetIsRoundWinner(0, m_currentResult.LastValidRound) ? "Yes" : "No" } });
                }
            }
        }
    }

    /// <summary>
    /// Names are sent as text through ToString, so renaming a value changes the reported reason.
    /// </summary>
    private enum SessionEndReason
    {
        QuitToMenu,
        Restart,
        TryAgain,
        QuitAtRoundEnd,
        ConnectionError,
        NextStage,
        NextPuzzle
    }
}
