/*
 * Fills in and shows the end-of-round result panel. ShowEndOfRound stores the round's multiplayer
 * flag, time left, multiplier and player id, and resets the highlights and the bonus box. It then
 * branches on FieldAnalyser.Mode into one of four Prepare*End methods, which set the caption,
 * score labels, highlights and a sound. After that it picks the visible boxes, chooses between the
 * next box and the game-menu box, stacks the widgets, fits the background and fires the Show
 * animation. Next and the NextRoundChecked setter read the stored multiplayer flag, so they rely
 * on ShowEndOfRound having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ScoreDisplay : MonoBehaviour {

	[SerializeField]
	private TakeItEasyStart m_start;

	/// <summary>
	/// Setting this shows the activator overlay only in a multiplayer round that is not yet
	/// checked; in single-player the overlay stays hidden whatever the value.
	/// </summary>
	public bool NextRoundChecked {
		get{ return m_nextRoundChecked; }
		set{
			m_nextRoundChecked = value;
			m_nextRoundActivatorOverlay.SetActive(m_multi && !m_nextRoundChecked);
		} 
	}
	[SerializeField]
	private GameObject m_fieldBlocker;
	[SerializeField]
	private FieldAnalyserComponent m_analyzer;
	

	[SerializeField]
	private UILabel m_scoreTopic;

	[SerializeField]
	private UILabel m_scoreSingle;

	[SerializeField]
	private UILabel m_scoreSingleLabel;

	[SerializeField]
	private UILabel m_scoreAI;

	[SerializeField]
	private GameObject m_scoreSingleHighlight;

	[SerializeField]
	private GameObject m_scoreSingleHighlightProgressive;

	[SerializeField]
	private GameObject m_scoreAIHighlight;

	[SerializeField]
	private UILabel m_scoreTotal;

    [SerializeField]
	private UISprite[] m_playerIndicators;

	[SerializeField]
	private UILabel m_scoreBonusTime;

	[SerializeField]
	private UILabel m_scoreBonusMulti;

	[SerializeField]
	private UILabel m_scoreBonusProduct;

	[SerializeField]
	private UILabel m_scoreBonusSumm;
	
	[SerializeField]
	private UISprite m_nextRound;

	[SerializeField]
	private GameObject m_nextRoundActivatorOverlay;


	[SerializeField]
	private UILabel m_nextRoundText;

	[SerializeField]
	private SessionResultDisplay m_sessionDisplay;


	[SerializeField]
	private UIWidget m_boxNext;

	[SerializeField]
	private UIWidget m_boxTotal;

	[SerializeField]
	private UIWidget m_boxScoreSingle;

	[SerializeField]
	private UIWidget m_boxPuzzleProgress;

	[SerializeField]
	private UIWidget m_boxScoreAI;

	[SerializeField]
	private UIWidget m_boxScoreBonus;

	[SerializeField]
	private GameObject m_boxScoreMulti;

	[SerializeField]
	private UIWidget m_boxGameMenu;

	[SerializeField]
	private WidgetStack m_widgetStack;

	[SerializeField]
	private UIWidget m_stretchedBackground;


	/// <summary>
	/// Round data kept from ShowEndOfRound: time left and multiplier feed the stage bonus in
	/// PrepareProgressEnd, and the player id selects the indicator and the caption.
	/// </summary>
	private float m_timeLeft;
	private float m_multiplier;
	private int m_playerID;

	private bool m_multi;
	private bool m_nextRoundChecked = false;

	public void ShowEndOfRound(bool showNextRound,
	                           bool newClassicHighscore,
	                           TieMatchResult res,
	                           float timeLeft,
	                           float multiplier,
	                           int playerID,
	                           string doneText){
		gameObject.SetActive(true);
		// m_multi is set before SetCaption and the Prepare methods run, because each of them
		// branches on it.
		m_multi = res.PlayerMode == PlayerMode.Multiplayer;
		m_timeLeft = timeLeft;
		m_multiplier = multiplier;
		m_playerID = playerID;

		// Called before the per-box SetActive calls below, so those calls decide the final
		// visibility that StackVertical lays out at the end.
		m_widgetStack.ActivateAll();
		SetPlayerIndicator(m_playerID);
		m_scoreSingleHighlightProgressive.SetActive(false);
		m_scoreSingleHighlight.SetActive(false);
		// Reset on every call because PrepareVersusEnd relabels this as the player's score.
		m_scoreSingleLabel.text = Services.Localization.Translate("SCORE");
		// Hidden by default; only PrepareProgressEnd shows it, and only for a cleared stage.
		m_boxScoreBonus.gameObject.SetActive(false);

		if (m_multi) {
			SetCaption(res);
		}

		// Score[0] feeds each branch that shows a score, and Versus also passes Score[1] for the
		// opponent label; a mode other than these four fills no score labels.
		if (FieldAnalyser.Mode == TakeItEasyMode.Normal) {
			PrepareClassicEnd (m_analyzer.Analyser.Score [0].score, res.PlayerMode == PlayerMode.Multiplayer, newClassicHighscore, doneText);
		} else if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle) {
			PreparePuzzleEnd (m_analyzer.Analyser.IsSolved);
		} else if (FieldAnalyser.Mode == TakeItEasyMode.Progress) {
			PrepareProgressEnd (m_analyzer.Analyser.Score [0].score, Services.Savegame.ProgressiveScoreOverall, m_analyzer.Analyser.IsSolved);
		} else if (FieldAnalyser.Mode == TakeItEasyMode.Versus) {
			PrepareVersusEnd (m_analyzer.Analyser.Score [0].score, m_analyzer.Analyser.Score [1].score, res.GetIsRoundWinner (playerID, res.LastValidRound), res.GetIsRoundTie (playerID, res.LastValidRound), res.GetWinnerId (res.LastValidRound));
		}

		// Single score box for single-player modes except Puzzle, puzzle progress box for
		// single-player Puzzle, opponent box for single-player Versus, multi box for any
		// multiplayer round, total box for Progress.
		m_boxScoreSingle.gameObject.SetActive(!m_multi && FieldAnalyser.Mode != TakeItEasyMode.Puzzle);
		m_boxPuzzleProgress.gameObject.SetActive(!m_multi && FieldAnalyser.Mode == TakeItEasyMode.Puzzle);
		m_boxScoreAI.gameObject.SetActive(!m_multi && FieldAnalyser.Mode == TakeItEasyMode.Versus);
		m_boxScoreMulti.SetActive(m_multi);
        m_sessionDisplay.ShowResult(res);
		m_boxTotal.gameObject.SetActive(FieldAnalyser.Mode == TakeItEasyMode.Progress);

		// In multiplayer the last level is when no next round follows. In single-player && binds
		// tighter than ||: it is true for Puzzle when Metadata is "140" or the puzzle after
		// PuzzleIdent is locked (PuzzleIdent "12" checks puzzle 13), or for Progress when
		// CheckLastStage holds; Normal and Versus are never last.
		bool lastLevel = false;
		if (m_multi) {
			lastLevel = !showNextRound;
		} else {
			lastLevel = (FieldAnalyser.Mode == TakeItEasyMode.Puzzle) && ((res.Metadata == "140")
						|| !Services.Savegame.CheckPuzzleUnlocked(
						int.Parse(m_start.PuzzleIdent)+1)) || ((FieldAnalyser.Mode == TakeItEasyMode.Progress) && (Services.Savegame.CheckLastStage()));
		}
		// Replaces the cleared or failed caption from PrepareProgressEnd when no further round
		// follows.
		if (FieldAnalyser.Mode == TakeItEasyMode.Progress && !showNextRound) {
			m_scoreTopic.text = Services.Localization.Translate("WARNING_ProgressiveCompleted");
		}

		// Exactly one of the two boxes shows: Next while more levels remain, the game menu on the
		// last one.
		m_boxNext.gameObject.SetActive(!lastLevel);
		m_boxGameMenu.gameObject.SetActive(lastLevel);
		
		m_widgetStack.StackVertical();
		// Keeps the background's width and sets its height to the stacked content height,
		// truncated to whole units, so this must follow StackVertical.
		m_stretchedBackground.SetDimensions(m_stretchedBackground.width, (int)m_widgetStack.ContentHeight);

		Animator anim = GetComponent<Animator>();
		if (anim != null) {
			anim.SetTrigger("Show");
		}
	}
	
	/// <summary>
	/// All indicators are hidden first so an earlier one does not stay lit; outside Versus the one
	/// at id is shown, so id must index into m_playerIndicators.
	/// </summary>
	private void SetPlayerIndicator(int id) {
		foreach (UISprite indicator in m_playerIndicators) {
			indicator.gameObject.SetActive(false);
		}
		if (FieldAnalyser.Mode != TakeItEasyMode.Versus) {
			m_playerIndicators [id].gameObject.SetActive (true);
		} 
	}

	/// <summary>
	/// A tie is reported only when this player is a round winner and at least one other player is
	/// too; a losing player always gets the lose caption.
	/// </summary>
	private void SetCaption(TieMatchResult res) {
		bool win = res.GetIsRoundWinner(m_playerID, res.LastValidRound);
		bool tie = false;
		if (win) {
			for(int i = 0; i < res.PlayerCount; i++) {
				if (i != m_playerID && res.GetIsRoundWinner(i, res.LastValidRound)) {
					tie = true;
					break;
				}
			}
		}
		if (tie) {
			m_scoreTopic.text = Services.Localization.Translate ("TEXT_Tie");
		} else if (win) {
			m_scoreTopic.text = Services.Localization.Translate ("TEXT_YouWin");
		} else {
			m_scoreTopic.text = Services.Localization.Translate ("TEXT_YouLose");
		}
	}

	/// <summary>
	/// isMultiRound picks the next-round text over retry; the highlight fires only for a new
	/// highscore outside multiplayer.
	/// </summary>
	private void PrepareClassicEnd(int score, bool isMultiRound, bool newHighscore, string doneText) {
		m_fieldBlocker.gameObject.SetActive(true);
		if (!m_multi) {
			m_scoreTopic.text = doneText;
		}
		m_scoreSingle.text = score.ToString();
		if (m_nextRoundText != null) {
			m_nextRoundText.text = Services.Localization.Translate((isMultiRound ? "TEXT_NextRound" : "COMMON_Retry"));
		}

		// fire highlighted score animation, if new highscore
		bool fireHighlight = !m_multi && newHighscore;
		m_scoreSingleHighlight.SetActive(fireHighlight);
		
		// Play Sound
		SoundManager.PlaySoundEvent ("OpenHelp");
	}

	/// <summary>
	/// The score label is emptied for puzzles, and solved decides both the caption and the sound.
	/// </summary>
	private void PreparePuzzleEnd(bool solved) {
		m_fieldBlocker.gameObject.SetActive(true);
		if (!m_multi) {
			m_scoreTopic.text = Services.Localization.Translate(solved ? "TEXT_PuzzleCompleted" : "TEXT_PuzzleIncomplete");
		}
		m_scoreSingle.text = string.Empty;
		if (m_nextRoundText != null) {
			m_nextRoundText.text = Services.Localization.Translate("TEXT_NextPuzzle");
		}
		// Play Sound
		if (solved) {
			SoundManager.PlaySoundEvent ("GameFinished");
		} else {
			SoundManager.PlaySoundEvent ("GameOver");
		}
	}

	private void PrepareProgressEnd(int score, int totalScore, bool done) {
		Debug.Log (score + "  " + m_timeLeft + " " + m_multiplier);
		m_fieldBlocker.gameObject.SetActive(true);
		m_scoreTopic.text = Services.Localization.Translate(done ? "TEXT_StageCleared" : "TEXT_StageFailed");
		m_boxScoreBonus.gameObject.SetActive(done);
		// Bonus is whole seconds times the whole part of the multiplier: 42.7 s left with
		// multiplier 2.5 gives 42 × 2 = 84, and a stage score of 300 makes a total of 384.
		int leveUpBonus = Mathf.FloorToInt(m_timeLeft) * Mathf.FloorToInt(m_multiplier);
		int total = Mathf.FloorToInt(score) + leveUpBonus;

		m_scoreBonusTime.text = Mathf.FloorToInt(m_timeLeft).ToString("f0");
		m_scoreBonusMulti.text = m_multiplier.ToString();
		m_scoreBonusProduct.text = leveUpBonus.ToString("f0");
		m_scoreBonusSumm.text = total.ToString("f0");
		m_scoreSingle.text = score.ToString();
		m_scoreTotal.text = totalScore.ToString();
		if (m_nextRoundText != null) {
			m_nextRoundText.text = Services.Localization.Translate(done ? "TEXT_NextRound" : "COMMON_Retry");
		}

		// RewardAchievements has already moved a cleared stage on, so its best is one stage back.
		int highscore = Services.Savegame.m_progressiveScoresMaximum[Services.Savegame.ProgressiveStage - (done ? 1 : 0)];
		// With >= a total equal to the stored best still lights the highlight; a zero total never
		// does.
		bool fireHighlight = (total >= highscore) && (total != 0);
		m_scoreSingleHighlightProgressive.SetActive(fireHighlight);
		// Sound
		if (done) {
			SoundManager.PlaySoundEvent ("TEXT_StageCompleted");
		} else {
			SoundManager.PlaySoundEvent ("TEXT_GameOver");
		}
	}

	/// <summary>
	/// score1 fills the player label and score2 the opponent label. In multiplayer, winner and
	/// loser cases both show the 1-based winner ("Player 1" for winnerId 0) and replace the caption
	/// SetCaption set.
	/// </summary>
	private void PrepareVersusEnd(int score1, int score2, bool isWinner, bool isTie, int winnerId) {
		m_fieldBlocker.gameObject.SetActive(true);
		m_scoreSingle.text = score1.ToString();
		m_scoreAI.text = score2.ToString();
        m_scoreSingleLabel.text = Services.Localization.Translate("COMMON_Player");
		if (isTie) {
			m_scoreTopic.text = Services.Localization.Translate("TEXT_Tie");
			m_scoreSingleHighlight.SetActive(false);
			m_scoreAIHighlight.SetActive(false);
		} else if (isWinner) {
			if (!m_multi) {
				m_scoreTopic.text = Services.Localization.Translate("TEXT_YouWin");
				m_scoreSingleHighlight.SetActive(true);
				m_scoreAIHighlight.SetActive(false);
			} else {
				m_scoreTopic.text = Services.Localization.Translate("TEXT_PlayerNWins", new object[]{winnerId+1});
			}
		} else if (!m_multi) {
			m_scoreTopic.text = Services.Localization.Translate("TEXT_YouLose");
			m_scoreSingleHighlight.SetActive(false);
			m_scoreAIHighlight.SetActive(true);
		} else {
			m_scoreTopic.text = Services.Localization.Translate("TEXT_PlayerNWins", new object[]{winnerId+1});
		}
		if (m_nextRoundText != null) {
			if (!m_multi) {
				m_nextRoundText.text = Services.Localization.Translate("TEXT_PlayAgain");
			} else {
				m_nextRoundText.text = Services.Localization.Translate("TEXT_NextRound");
			}
		}
		// Sound	
		SoundManager.PlaySoundEvent ("GameFinished");
	}

	/// <summary>
	/// Only deactivates the panel; labels and highlights keep their values until the next
	/// ShowEndOfRound.
	/// </summary>
	public void Reset() {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// In single-player, Normal and Versus replay the match, Puzzle starts the next puzzle and
	/// Progress moves to the next stage; in multiplayer only the checked flag is set, which hides
	/// the overlay.
	/// </summary>
	private void Next() {

		// An empty next-round text blocks the single-player actions (a panel without the label does
		// not); the round is still marked as checked.
		if (!m_multi && !(m_nextRoundText != null && m_nextRoundText.text == string.Empty)) {
			if (FieldAnalyser.Mode == TakeItEasyMode.Normal || FieldAnalyser.Mode == TakeItEasyMode.Versus) {
				m_start.ReplayMatch ();
			}
			if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle) {
				m_start.StartNextPuzzle ();
			}
			if (FieldAnalyser.Mode == TakeItEasyMode.Progress) {
				m_start.ProgressiveNext();
			}
		}
		NextRoundChecked = true;
	}

	/// <summary>
	/// With an Animator the Hide trigger plays and deactivation waits 0.3 seconds in DelayHide;
	/// without one the panel deactivates at once.
	/// </summary>
	public void Hide() {
		Animator anim = GetComponent<Animator>();
		if (anim != null) {
			anim.SetTrigger("Hide");
			StartCoroutine(DelayHide());
		} else {
			Reset();
		}
	}
	
	
	private IEnumerator DelayHide() {
		yield return new WaitForSeconds(0.3f);
		Reset();
	}
}
