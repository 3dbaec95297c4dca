/*
 * Drives one player's field during a local match. A caller first uses SetupContainer for layout,
 * controls and achievement rights, then SetupRound for each round, which resets everything, hands
 * the round set to feed, field and analyser and switches on the mode's objects and texts.
 * ShowIntro, ShowOutro and ShowDone run coroutines that clear m_transitionDone and set it again
 * when finished; IsAnimationDone reports it and automatic placement waits for it. UpdateRound
 * receives the round time to refresh timer and scores, m_lastPlace holds the time of the latest
 * placement for the auto-place countdown, and the end-of-round methods store progress in the
 * savegame and pick the finish text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Local field, will create one field per player
/// with it, one row of tiles, to be used by the players.
/// This container will drive the entire local match.
/// </summary>
public class TieContainerLocal : TieContainerBase
{
    #region Inspector
    [SerializeField]
    HexFieldComponent m_field;

    [SerializeField]
    FieldAnalyserComponent m_analyzer;

    [SerializeField]
    TileFeed m_feed;

    [SerializeField]
    IntroDisplay m_introDisplay;

    [SerializeField]
    PauseDisplay m_pauseDisplay;

    [SerializeField]
    HelpDisplay m_helpDisplay;

    [SerializeField]
    ScoreDisplay m_scoreDisplay;

    [SerializeField]
    GoalDisplayManager m_goalDisplay;

    [SerializeField]
    UIDragSystem m_drag;

    [SerializeField]
    ProgressStageDisplay m_stageDisplay;

    [SerializeField]
    UIAnchor m_rightPanelAnchor;

    [SerializeField]
    GameObject m_fieldBlocker;

    [SerializeField]
    UILabel m_title;

    [SerializeField]
    UILabel m_titleValue;

    [SerializeField]
    UICountAnim m_scoreA;

    [SerializeField]
    UICountAnim m_scoreB;

    [SerializeField]
    UILabel m_scoreAHeadline;
    [SerializeField]
    UILabel m_scoreBHeadline;

    [SerializeField]
    UILabel m_highScore;

    [SerializeField]
    GameObject m_timeContainerSP;

    [SerializeField]
    GameObject m_timeContainerMP;

    [SerializeField]
    UILabel m_timeSP;

    [SerializeField]
    UILabel m_timeMP;
    /// <summary>
    /// Points at the single-player or the multiplayer time label, chosen in SetupRound; UpdateRound
    /// writes only through it.
    /// </summary>
    UILabel m_time;

    [SerializeField]
    Animator m_outOfTimeAnim;

    [SerializeField]
    Animator m_outOfTimeAnimMP;

    [SerializeField]
    GameObject[] m_playerControls;

    [SerializeField]
    GameObject[] m_normalMode = new GameObject[0];
    [SerializeField]
    GameObject[] m_puzzleMode = new GameObject[0];
    [SerializeField]
    GameObject[] m_progressMode = new GameObject[0];
    [SerializeField]
    GameObject[] m_versusMode = new GameObject[0];
    /// <summary>
    /// Every mode object without duplicates, filled in Start so Reset can switch all of them off
    /// before SetupRound switches on the current mode's set.
    /// </summary>
    List<GameObject> m_modeObject = new List<GameObject>();
    #endregion

    TieRoundSet m_roundSet;

    int m_playerCount;
    bool m_rewardAchievements;
    /// <summary>
    /// Game time of the latest placement or state change, the start of the countdown toward the
    /// next forced placement.
    /// </summary>
    float m_lastPlace;
    /// <summary>
    /// False while an intro, outro or finish animation runs; automatic placement holds until it is
    /// true.
    /// </summary>
    bool m_transitionDone;
    /// <summary>
    /// Seconds allowed between placements in Normal mode, taken from the round option; 0 means no
    /// forced placement and no countdown.
    /// </summary>
    float m_autoPlaceTime;
    /// <summary>
    /// -1 means no round has been set up since SetupContainer, so the next SetupRound picks the
    /// starting player at random.
    /// </summary>
    int m_startingPlayer = -1;

    public override bool RequestState { get { return true; } }

    protected override void SetColorId(int colorId, bool animate)
    {
        base.SetColorId(colorId, animate);
        // The feed takes the same colour id as the background.
        m_feed.SetColorId(colorId);
    }
    /// <summary>
    /// Determine if the field has been completed by playes
    /// </summary>
    public override bool Completed
    {
        get
        {
            // Normal and Versus end only when every cell is filled.
            if (FieldAnalyser.Mode == TakeItEasyMode.Normal || FieldAnalyser.Mode == TakeItEasyMode.Versus)
            {
                return m_analyzer.Analyser.IsFilled;
            }
            if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle)
            {
                if (m_analyzer.Analyser.IsSolved) Debug.Log(m_analyzer.Analyser.IsSolved);
                return m_analyzer.Analyser.IsSolved;
            }
            if (FieldAnalyser.Mode == TakeItEasyMode.Progress)
            {
                // Progress ends on a solved goal or, failing that, a full field.
                return m_analyzer.Analyser.IsSolved || m_analyzer.Analyser.IsFilled;
            }
            return base.Completed;
        }
    }

    public override bool Solved
    {
        get
        {
            if (FieldAnalyser.Mode == TakeItEasyMode.Normal)
            {
                return m_analyzer.Analyser.IsFilled;
            }
            else if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle || FieldAnalyser.Mode == TakeItEasyMode.Progress)
            {
                return m_analyzer.Analyser.IsSolved;
            }
            // Versus falls through to the base, which reports false.
            return base.Solved;
        }
    }

    /// <summary>
    /// Return the current score of player one
    /// </summary>
    public override FieldAnalyser.ScoreSet[] Score
    {
        // Index 0 is player one; UpdateRound and ShowPause also read index 1 for a second player.
        get { return m_analyzer.Analyser.Score; }
    }

    /// <summary>
    /// Return the current progress 0.0F - 1.0F
    /// </summary>
    public override float Progress
    {
        get { return m_analyzer.Analyser.Progress; }
    }

    void Start()
    {
        // Find all mode objects, so that they can be deactivated before the round validation
        // needs to be done after awake, since MonoBehaviour might get loaded first.

        foreach (var o in m_normalMode)
        {
            // The Contains check keeps an object listed in several mode arrays from being added
            // twice.
            if (!m_modeObject.Contains(o))
            {
                m_modeObject.Add(o);
            }
        }

        foreach (var o in m_puzzleMode)
        {
            if (!m_modeObject.Contains(o))
            {
                m_modeObject.Add(o);
            }
        }

        foreach (var o in m_progressMode)
        {
            if (!m_modeObject.Contains(o))
            {
                m_modeObject.Add(o);
            }
        }

        foreach (var o in m_versusMode)
        {
            if (!m_modeObject.Contains(o))
            {
                m_modeObject.Add(o);
            }
        }
    }

    /// <summary>
    /// Setup the container
    /// </summary>
    public override void SetupContainer(
        int players,
        int playerID,
        int fields,
        float width,
        float height,
        float scale,
        float angle,
        float x,
        float y,
        bool enableControls,
        int colorId
        )
    {
        // The base stores the player id, sets the background colour without fading and positions,
        // rotates, scales and sizes the field.
        base.SetupContainer(players, playerID, fields, width, height, scale, angle, x, y, enableControls, colorId);
        // Local variables
        bool twoPlayers = fields > 1;
        bool puzzleMode = FieldAnalyser.Mode == TakeItEasyMode.Puzzle;
        // UI
        m_drag.DragEnabled = enableControls;
        m_feed.EnablePickup = enableControls;

        // Variables
        m_playerCount = players;

        // Update Score Headlines
        m_scoreAHeadline.text = "dfjdfj22";

        // Show the player controls if needed
        if (m_playerControls != null)
        {
            foreach (var ctrl in m_playerControls)
            {
                ctrl.SetActive(enableControls);
            }
        }

        // HACK: only the first player will reward achievements
        m_startingPlayer = -1;
        // With more than one field outside Puzzle mode only a container with controls enabled
        // rewards achievements; a single field or Puzzle mode always rewards. Example: two fields
        // in Normal mode, the second set up with enableControls false, gets false.
        m_rewardAchievements = twoPlayers && !puzzleMode ? enableControls : true;
        m_analyzer.Setup(players, m_rewardAchievements); // HACK: only the first player will reward achievements
    }

    /// <summary>
    /// Setup a single round
    /// </summary>
    public override void SetupRound(TakeItEasyMode mode, TieRoundSet roundSet)
    {
        base.SetupRound(mode, roundSet);
        m_roundSet = roundSet;
        Debug.LogWarning("Setup Round mode:" + mode);
        FieldAnalyser.Mode = mode;
        GameObject[] modeObj = null;
        // The right panel sits 100 pixels lower, at -869, for a multiplayer puzzle; otherwise it
        // sits at -769.
        m_rightPanelAnchor.pixelOffset.y = m_playerCount > 1 && mode == TakeItEasyMode.Puzzle ? -869 : -769;
        // Reset runs before the new set is distributed, so the previous round's tiles, auto
        // placement and mode objects are cleared first.
        Reset();

        // Find random starting player
        if (m_startingPlayer == -1)
        {
            // Random.Range with int bounds excludes the upper one, so this gives 0 or 1; later
            // rounds then alternate 0, 1, 0 and so on, until SetupContainer sets -1 again.
            m_startingPlayer = Random.Range(0, 2);
        }
        else
        {
            m_startingPlayer = (m_startingPlayer + 1) % 2;
        }

        // Destribute Dataset to components
        m_feed.FillFromSet(m_roundSet, m_startingPlayer);
        // The field is filled after the feed and receives it, and the analyser analyses only once
        // it holds the set.
        m_field.FillFromSet(m_roundSet, m_feed);
        m_analyzer.FillFromSet(m_roundSet);
        m_analyzer.Analyser.Analyse();
        m_field.SetDropMode(m_roundSet.DropMode);

        // Timer, if activated
        m_timeContainerSP.SetActive(m_playerCount <= 1 && m_roundSet.TimeLimit > 0);
        // The timer is shown only when the round has a time limit, in the single-player or
        // multiplayer container depending on player count.
        m_timeContainerMP.SetActive(m_playerCount > 1 && m_roundSet.TimeLimit > 0);
        m_time = m_playerCount > 1 ? m_timeMP : m_timeSP;

        m_helpDisplay.Setup(m_roundSet);

        // Auto Place
        m_autoPlaceTime = 0;
        // mode sensitive behaviour
        if (mode == TakeItEasyMode.Normal)
        {
            modeObj = m_normalMode;
            m_title.text = "HighScore";
            m_titleValue.text = "0";

            int autoPlaceTime = 0;
            // In Normal mode the option is read as seconds between forced placements; for example
            // "8" starts AutoPlace(8), while a non-numeric option gives 0 and no auto placement.
            if (!int.TryParse(m_roundSet.Option, out autoPlaceTime))
            {
                Debug.Log("Unable to Parse:" + m_roundSet.Option);
                autoPlaceTime = 0;
            }

            if (autoPlaceTime > 0)
            {
                // Started by name so that Reset can stop it with StopCoroutine("AutoPlace").
                StartCoroutine("AutoPlace", autoPlaceTime);
            }
            m_autoPlaceTime = autoPlaceTime;
        }
        else if (mode == TakeItEasyMode.Puzzle)
        {
            m_goalDisplay.SpawnGoalDisplay();
            modeObj = m_puzzleMode;
            m_title.text = "Puzzle";
            // The option text is shown as the puzzle's title value; RewardAchievements later
            // converts it to the puzzle id.
            m_titleValue.text = m_roundSet.Option;
        }
        else if (mode == TakeItEasyMode.Progress)
        {
            m_goalDisplay.SpawnGoalDisplay();
            m_stageDisplay.DisplayProgress();

            modeObj = m_progressMode;
            m_title.text = "Progress";
            m_titleValue.text = m_roundSet.Option;
        }

        // A separate check, not part of the chain above; Versus passes the option to FieldAnalyser
        // and places the first tile at random once the intro has finished.
        if (mode == TakeItEasyMode.Versus)
        {
            modeObj = m_versusMode;
            m_title.text = "VS";
            m_titleValue.text = "0";
            FieldAnalyser.Option = m_roundSet.Option;
            AutoPlaceOneTile(false);
        }

        // For a mode outside these four, modeObj stays null and no mode object is switched on.
        if (modeObj != null)
        {
            foreach (var obj in modeObj)
            {
                obj.SetActive(true);
            }
        }

        // Update the Headlines
        if (mode == TakeItEasyMode.Versus && m_playerCount > 1)
        {
            m_scoreAHeadline.text = Services.Localization.Translate("PLAYER_1");
            m_scoreBHeadline.text = Services.Localization.Translate("PLAYER_2");
        }
        else
        {
            m_scoreAHeadline.text = Services.Localization.Translate("SCORE");
            m_scoreBHeadline.text = Services.Localization.Translate("PLAYER_AI");
        }
    }

    /// <summary>
    /// Reset the entire container
    /// </summary>
    public override void Reset()
    {
        // Stops the AutoPlace(time) loop SetupRound started by name.
        StopCoroutine("AutoPlace");
        // The UIPanel is invalidated one frame later, after the cleared components have changed.
        StartCoroutine(ResetWorker());

        // The drag ends before tiles are cleared so no tile is left held by the drag system.
        m_drag.ForceEndDrag();
        m_field.ClearTiles();
        m_analyzer.Reset();
        m_feed.Reset();
        m_goalDisplay.Reset();
        m_scoreDisplay.Reset();
        m_pauseDisplay.Reset();
        m_introDisplay.Reset();
        m_helpDisplay.Reset();
        // Blocks AutoPlaceOneTileWorker until the next intro finishes.
        m_transitionDone = false;

        foreach (var o in m_modeObject)
        {
            // The objects for the coming mode are switched on again by SetupRound after this call.
            o.SetActive(false);
        }

        m_timeContainerSP.SetActive(false);
        m_timeContainerMP.SetActive(false);
        m_title.text = string.Empty;
    }

    IEnumerator ResetWorker()
    {
        yield return 0;
        GetComponent<UIPanel>().Invalidate(true);
    }

    /// <summary>
    /// Show the intro animation
    /// </summary>
    public override void ShowIntro(float introTime)
    {
        // Started without a name, so Reset does not stop it.
        StartCoroutine(IntroWorker(introTime));
    }

    /// <summary>
    /// Show the outro animation
    /// </summary>
    public override void ShowOutro(float time)
    {
        StartCoroutine(OutorWorker(time));
    }

    /// <summary>
    /// Container intro routine
    /// </summary>
    public IEnumerator IntroWorker(float time)
    {
        m_lastPlace = GameTime.TimeSinceLevelLoad;
        m_transitionDone = false;
        // A lone player who has not seen the help gets it first: with time 2 the tiles animate in
        // over 1 second, the help waits 0.5 seconds in, and it is shown only if dragging is
        // enabled.
        if (m_playerCount == 1 && !m_helpDisplay.IsSeen())
        {
            float fieldAnimation = time * 0.5f;
            m_field.AnimateTiles(false, fieldAnimation, false);
            yield return new WaitForSeconds(fieldAnimation * 0.5f);
            if (m_drag.DragEnabled)
            {
                yield return StartCoroutine(m_helpDisplay.EnsureSeen());
            }
        }
        else
        {
            m_field.AnimateTiles(false, time, false);
        }
        // The intro display runs for the full time in both branches, and this coroutine waits for
        // it.
        yield return StartCoroutine(m_introDisplay.ShowIntro(time, m_drag.DragEnabled));

        m_transitionDone = true;

        // Only now is the field blocker removed, so input reaches the field after the intro.
        m_fieldBlocker.SetActive(false);

        // The countdown for forced placement starts at the end of the intro, not at its start.
        m_lastPlace = GameTime.TimeSinceLevelLoad;
    }

    /// <summary>
    /// Container outro routine
    /// </summary>
    public IEnumerator OutorWorker(float time)
    {
        // The blocker stops input while the tiles animate out; m_transitionDone turns true after
        // time seconds.
        m_fieldBlocker.SetActive(true);
        m_transitionDone = false;
        m_scoreDisplay.Hide();


        m_field.AnimateTiles(false, time, true);

        yield return new WaitForSeconds(time);
        m_transitionDone = true;
    }

    public override void ShowDone(float time, TieMatchResult result)
    {
        int round = result.LastValidRound;
        int myPlayerId = m_playerID;

        bool isWinner = result.GetIsRoundWinner(myPlayerId, round);
        int finalScore = result.GetRoundScore(myPlayerId, round);
        bool solved = result.GetSolved(myPlayerId, round);

        // Only the finish coroutine is started; the finish text is chosen inside it.
        StartCoroutine(DoneWorker(result, myPlayerId, time));
    }

    public IEnumerator DoneWorker(TieMatchResult result, int playerId, float time)
    {
        m_fieldBlocker.SetActive(true);
        SoundManager.PlaySoundEvent("GameFinished");
        m_transitionDone = false;
         
        string doneText = GetDoneText(result, playerId, FieldAnalyser.Mode);
        // GetDoneText selects the message from the match result and current mode before the
        // display shows it.
        yield return StartCoroutine(m_introDisplay.ShowDone(time, doneText));

        m_transitionDone = true;
    }


    /// <summary>
    /// Is the intro animation done
    /// </summary>
    public override bool IsAnimationDone()
    {
        return m_transitionDone;
    }

    /// <summary>
    /// Update the round with the current time
    /// </summary>
    public override void UpdateRound(float time)
    {
        // Without a limit the shown number is the elapsed time passed in; with a limit it is the
        // time left; auto placement overrides both with the seconds until the next forced tile.
        float countdownTimeleft = time;

        if (m_roundSet.TimeLimit > 0.0F)
        {
            countdownTimeleft = m_roundSet.TimeLimit - time;
        }

        if (m_autoPlaceTime > 0)
        {
            countdownTimeleft = m_autoPlaceTime - (GameTime.TimeSinceLevelLoad - m_lastPlace);
        }

        bool completed = Completed;
        if (completed) // does not work properly in normal mode with timed pace (no further display of timer)
        {
            countdownTimeleft = 0;
        }

        int timeliftShow = (int)countdownTimeleft;
        // Example: TimeLimit 60 and time 52.7 give 7.3, shown as 7; that counts as out of time in
        // Progress mode (threshold 10) but not in other modes (threshold 5). The cast truncates
        // toward zero, so -0.4 shows as 0.
        bool outOfTime = timeliftShow <= (FieldAnalyser.Mode == TakeItEasyMode.Progress ? 10 : 5);
        string newTime = timeliftShow.ToString();

        // A completed field shows 0 in black, never red.
        m_time.color = outOfTime && !completed ? Color.red : Color.black;
        
        // Comparing with the label text plays the out-of-time animations once per shown second,
        // not every frame.
        if(newTime != m_time.text)
        {
            m_time.text = newTime;

            if (outOfTime)
            {
                m_outOfTimeAnim.Play("OutOfTime");
                m_outOfTimeAnimMP.Play("OutOfTime");
            }
        }

        // The analyser gets the elapsed time and the limit, not the countdown shown.
        m_analyzer.Analyser.UpdateTime(time, m_roundSet.TimeLimit);

        // Update Scores
        m_scoreA.Text = m_analyzer.Analyser.Score[0].score.ToString();
        // Score[0] is read every update; the high score and the second score are written only
        // while their objects are active.
        if (m_highScore.gameObject.activeSelf)
        {
            m_highScore.text = Services.Savegame.ScoreClassic.ToString();
        }
        if (m_scoreB.gameObject.activeSelf)
        {
            m_scoreB.Text = m_analyzer.Analyser.Score[1].score.ToString();
        }
    }

    /// <summary>
    /// Worker that places tiles automatically
    /// </summary>
    IEnumerator AutoPlace(float time)
    {
        m_lastPlace = GameTime.TimeSinceLevelLoad;
        // The loop ends once the field counts as completed, or when Reset stops it by name.
        while (!Completed)
        {
            // A tile is forced once time seconds pass since m_lastPlace, and the loop waits for it.
            // OnCellBound moves m_lastPlace forward, so each placement restarts the countdown.
            if (m_lastPlace + time <= GameTime.TimeSinceLevelLoad)
            {
                yield return StartCoroutine(AutoPlaceOneTileWorker(false, 0));
            }
            yield return null;
        }
    }

    /// <summary>
    /// Auto place one tile
    /// </summary>
    /// <param name="ai">If set to <c>true</c> use the AI.</param>
    void AutoPlaceOneTile(bool ai, float delay = 0)
    {
        // Each call starts its own worker, so several calls queue placements that each wait for
        // the transition.
        StartCoroutine(AutoPlaceOneTileWorker(ai, delay));
    }
    IEnumerator AutoPlaceOneTileWorker(bool ai, float delay)
    {
        // Waits for any running intro or outro to finish.
        while (!m_transitionDone)
        {
            yield return 0;
        }
        // Drag stays off during the delay so the player cannot move the tile that is about to be
        // placed.
        m_drag.DragEnabled = false;
        yield return new WaitForSeconds(delay);
        m_drag.ForceEndDrag();

        var tile = m_feed.LastTile;
        // A tile already bound to a cell is unbound first so it can be placed again.
        if (tile && tile.IsBound)
        {
            tile.UnBind();
        }
        // With an empty feed nothing is placed, but dragging is still enabled again.
        if (tile)
        {
            if (ai)
            {
                // ai picks the analyser-guided placement; otherwise the tile goes to a random
                // cell.
                m_field.PlaceTileAI(tile, m_analyzer.Analyser);
            }
            else
            {
                m_field.PlaceTileRandom(tile);
            }
        }
        m_drag.DragEnabled = true;
    }

    void OnCellBound(HexCell cell)
    {
        if (cell != m_feed.GetComponent<HexCell>())
        { 
            // do not reset last place when bound cell is tile cell
            m_lastPlace = GameTime.TimeSinceLevelLoad;
        }
    }

    void OnTileSpawned(HexTile tile)
    {
        if (tile != null && FieldAnalyser.Mode == TakeItEasyMode.Versus)
        {
            // update background color with tile indicator
            int indicator = tile.TileData.Indicator;

            // -1 marks a tile without indicator, which keeps the background; any other value fades
            // it to that colour. In C#, -1 % 2 is -1, so such a tile never triggers the AI move
            // below.
            if(indicator > -1)
            {

                SetColorId(indicator, true);
            }
            // Automove the AI if one player is selected
            if (m_analyzer.Players == 1 && indicator % 2 == 1) // AI is over uneven tiles [TIEUI-758]
            {
                // Add small delay to make start more natural, but has no real meaning for gameplay
                // Prevents players from being too fast in the first round
                AutoPlaceOneTile(true, Random.Range(0.7f, 1.4f));
            }
        }
    }

    public override void ShowEndOfRound(TieMatchResult res, float timeLeft = 0)
    {
        // The classic score is read before rewarding, so a higher stored score afterwards is shown
        // as a new highscore.
        float highscoreBeforeRound = Services.Savegame.ScoreClassic;
        RewardAchievements(res);
        bool highscoreReached = (Services.Savegame.ScoreClassic > highscoreBeforeRound);
        string doneText = GetDoneText(res, m_playerID, FieldAnalyser.Mode);

        m_scoreDisplay.ShowEndOfRound(true, highscoreReached, res, timeLeft, m_roundSet.ScoreMulti, m_playerID, doneText);
        // CheckNextRound returns false until the score display sets this flag again.
        m_scoreDisplay.NextRoundChecked = false;
    }

    public override void ShowPause()
    {
        // TIEUI-746 If the user drags the field and a question is shown, the tile is lost
        m_drag.CancelDrag();

        // Achievements are offered by default, also before any round set exists.
        bool offerAchievments = true;

        if (m_roundSet != null)
        {
            // Disable if starbonus is set, only achievement hunter can be completed
            if (m_roundSet.HasBonusGoal() || m_playerCount >= 2)
            {
                offerAchievments = false;
            }
        }

        // Show zero score for player two if player is alone
        if (m_analyzer.Players == 1)
        {
            // With a single analyser player only Score[0] is read and player two shows 0.
            m_pauseDisplay.Show(m_playerCount, m_analyzer.Analyser.Score[0].score, 0, Progress, offerAchievments);
        }
        else
        {
            m_pauseDisplay.Show(m_playerCount, m_analyzer.Analyser.Score[0].score, m_analyzer.Analyser.Score[1].score, Progress, offerAchievments);
        }


        // HACK: in rare case drag can be comletly empty and triggers an exception when clicking near the controls
        m_drag.ForceEndDrag();
    }

    public override void ShowHelp()
    {
        // TIEUI-746 If the user drags the field and a question is shown, the tile is lost
        m_drag.CancelDrag();

        m_helpDisplay.Show();

        // HACK: in rare case drag can be comletly empty and triggers an exception when clicking near the controls
        m_drag.ForceEndDrag();
    }

    public override bool CheckNextRound()
    {
        // Stays false after ShowEndOfRound or ShowEndOfMatch until the score display marks it.
        return m_scoreDisplay.NextRoundChecked;
    }

    public override void ShowEndOfMatch(TieMatchResult res, float timeLeft = 0)
    {
        float highscoreBeforeRound = Services.Savegame.ScoreClassic;
        RewardAchievements(res);
        bool highscoreReached = (Services.Savegame.ScoreClassic > highscoreBeforeRound);
        string doneText = GetDoneText(res, m_playerID, FieldAnalyser.Mode);

        // Same as ShowEndOfRound, with false as first argument to mark the end of the match.
        m_scoreDisplay.ShowEndOfRound(false, highscoreReached, res, timeLeft, m_roundSet.ScoreMulti, m_playerID, doneText);
        m_scoreDisplay.NextRoundChecked = false;
    }

    void RewardAchievements(TieMatchResult res)
    {
        // Only containers granted the right in SetupContainer write the savegame and check
        // achievements.
        if (m_rewardAchievements)
        {
            int round = res.LastValidRound;
            Savegame save = Services.Savegame;

            TakeItEasyMode mode = FieldAnalyser.Mode;
            bool isWinner = res.GetIsRoundWinner(m_playerID, round);
            int finalScore = res.GetRoundScore(m_playerID, round);


            Debug.Log("Rewarding Achievements in round " + round);


            if (mode == TakeItEasyMode.Normal)
            {
                // Normal mode writes the round's final score to the classic score.
                save.ScoreClassic = finalScore;
                Debug.Log("Score :" + save.ScoreClassic  );
            }

            if (mode == TakeItEasyMode.Puzzle && finalScore > 0)
            {
                // In Puzzle mode the option must hold the puzzle id as an integer string, or
                // Convert.ToInt32 throws.
                int id = System.Convert.ToInt32(m_roundSet.Option);

                bool puzzleAlreadyInventory = save.PuzzleInventar.HasId(id);
                save.PuzzleInventar.EnsureId(id);

                // The solved count grows only the first time an id enters the inventory, so
                // replaying a puzzle does not count twice.
                if (puzzleAlreadyInventory == false) // not already solved
                {
                    save.SolvedPuzzleCount += 1;
                }

                Debug.Log("Puzzle :" + id);
            }

            // Solved reads the live analyser, not the result passed in.
            if (mode == TakeItEasyMode.Progress && Solved)
            {
                save.ProgressiveStage += 1;
                Debug.Log("New Progressive Stage :" + save.ProgressiveStage);
            }


            if (mode == TakeItEasyMode.Versus && isWinner)
            {
                save.ScoreVersus = finalScore;
                Debug.Log("Score VS: " + save.ScoreVersus);
            }

            // Multiplayer wins are counted separately for Normal and Puzzle.
            if (mode == TakeItEasyMode.Normal && res.PlayerMode == PlayerMode.Multiplayer && isWinner)
            {
                save.MPMatchesClassicWon++;
                Debug.Log("MP Classic Score +1 (" + save.MPMatchesClassicWon + ")");
            }

            if (mode == TakeItEasyMode.Puzzle && res.PlayerMode == PlayerMode.Multiplayer && isWinner)
            {
                save.MPMatchesPuzzleWon++;
                Debug.Log("MP Puzzle Score +1 (" + save.MPMatchesPuzzleWon + ")");
            }

            // Runs after the savegame changes so the check sees the new values.
            Services.AchievementManager.CheckEndRound();
        }
    }

    /// <summary>
    /// Updates the container state to the provided value
    /// </summary>
    public void UpdateContainerState(TieContainerState state)
    {
        m_feed.Reset();
        // The feed is reset before refilling so no tile from the local state stays behind; the
        // field is then filled from the state together with the feed.
        m_feed.FillFromContainerState(state,0);
        m_field.FillFromContainerState(state, m_feed, true);
        // A received state restarts the auto-place countdown, and the analyser recomputes
        // afterwards.
        m_lastPlace = GameTime.TimeSinceLevelLoad;
        m_analyzer.Analyser.Analyse();
    }

    /// <summary>
    /// Gets the container current state
    /// </summary>
    public TieContainerState GetContainerState()
    {
        TieContainerState state = new TieContainerState();

        // Feed and field each write their part into the same state object; TieContainerSync adds
        // the player id.
        m_feed.WriteToContainerState(state);
        m_field.WriteToContainerState(state);

        return state;
    }


    string GetDoneText(TieMatchResult result, int playerId, TakeItEasyMode mode)
    {
        int round = result.LastValidRound;
        bool isWinner = result.GetIsRoundWinner(playerId, round);
        int finalScore = result.GetRoundScore(playerId, round);
        bool solved = result.GetSolved(playerId, round);
        bool multiplayer = result.PlayerMode == PlayerMode.Multiplayer;
        bool roundTie = result.GetIsRoundTie(playerId, round);

        // Fallback key for any case below that picks nothing, such as an unsolved Progress stage
        // or a Normal score below 100.
        string done = "TEXT_GameOver";

        if (mode == TakeItEasyMode.Puzzle)
        {
            done = solved ? "TEXT_PuzzleCompleted" : "TEXT_PuzzleIncomplete";
        }
        else if (mode == TakeItEasyMode.Progress && solved)
        {
            done = "TEXT_StageCompleted";
        }
        else if (mode == TakeItEasyMode.Normal)
        {
            // Score based ending
            if (finalScore >= 300)
            {
                // Thresholds are checked from the top, so a score of 260 gives
                // FEEDBACK_ScoreOver250.
                done = "FEEDBACK_ScoreOver300";
            }
            else if (finalScore >= 250)
            {
                done = "FEEDBACK_ScoreOver250";
            }
            else if (finalScore >= 200)
            {
                done = "FEEDBACK_ScoreOver200";
            }
            else if (finalScore >= 175)
            {
                done = "FEEDBACK_ScoreOver175";
            }
            else if (finalScore >= 150)
            {
                done = "FEEDBACK_ScoreOver150";
            }
            else if (finalScore >= 125)
            {
                done = "FEEDBACK_ScoreOver125";
            }
            else if (finalScore >= 100)
            {
                done = "FEEDBACK_ScoreOver100";
            }
        } 
        else if (mode == TakeItEasyMode.Versus)
        {
            // A tie is checked before winning or losing.
            if (roundTie)
            {
                done = "TEXT_Tie";
            }
            else if (isWinner)
            {
                if (!multiplayer)
                {
                    done = "TEXT_YouWin";
                } 
                else
                {
                    // In multiplayer the winner is named by number, the id plus one, so id 0 shows
                    // as player 1.
                    return Services.Localization.Translate("TEXT_PlayerNWins", result.GetWinnerId(round)+1);
                }
            }
            else
            {
                if (!multiplayer)
                {
                    done = "TEXT_YouLose";
                } 
                else
                {
                    return Services.Localization.Translate("TEXT_PlayerNWins", result.GetWinnerId(round)+1);
                }
            }
        }

        return Services.Localization.Translate(done);
    }
}
