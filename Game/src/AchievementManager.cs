/*
 * Turns tracked game progress into achievement reports, leaderboard scores and mode unlocks. The
 * constructor takes the savegame's tracker, sets up its tracks, adds rules and score reports to
 * five TrackingObserver instances that share that tracker, and fills twelve static ID tables. Each
 * public Check method runs one or more of those observers, which hold ReportAchievement,
 * ReportProgress, ReportUnlock and ReportHighScore as callbacks. Those callbacks look up IDs
 * through GetAchivementId or GetScoreTableId and pass them to Services.GameRecords. The static
 * tables are shared by every instance, so the static lookups need at least one instance to have
 * been built first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instance state is the savegame, its tracker and the five observers. The twelve ID tables are
/// static, so building a second instance overwrites the tables from the first with new arrays
/// holding the same literal values.
/// </summary>
public class AchievementManager  {
	/// <summary>
	/// Shared by all five observers and by OnRateApp, so one track can feed several observers.
	/// HighScoreClassic, for example, is used by nine round-end rules, two high-score reports and
	/// one unlock rule.
	/// </summary>
	Tracker m_tracker;
	/// <summary>
	/// Used by Save and by the stage defaults in Init. ReportUnlock and ReportHighScore read and
	/// write Services.Savegame instead of this field.
	/// </summary>
	Savegame m_savegame;
	/// <summary>
	/// Each observer gets its own group of rules in IntiObservers, so the caller picks which group
	/// runs by choosing which Check method to call.
	/// </summary>
	TrackingObserver m_tilePlaceObserver;
	TrackingObserver m_roundEndObserver;
	/// <summary>
	/// Holds only AddReport entries and no AddRule entries, so checking it can reach
	/// ReportHighScore but never ReportAchievement or ReportUnlock.
	/// </summary>
	TrackingObserver m_highScoreObserver;
	/// <summary>
	/// Holds the only three rules whose completion callback is ReportUnlock. They are kept apart
	/// from the round-end rules that report the same AchievementType values to
	/// Services.GameRecords, so popups appear only when this observer is checked.
	/// </summary>
	TrackingObserver m_unlockObserver;
	/// <summary>
	/// Holds a single rule on the RateApp track. OnRateApp and CheckAppObserver both check it, and
	/// CheckAllObservers checks it last.
	/// </summary>
	TrackingObserver m_rateAppObserver;
	
    //LeaderBoards
    //GP
    static string[] s_leaderboardWlpAndroidGoogle;
    /// <summary>
    /// The six leaderboard tables have 7 slots each and the six achievement tables have 66. Of the
    /// twelve, the lookups in this class read only s_leaderboardGalvelioAndroidGoogle and
    /// s_achievementGalvelioAndroidGoogle.
    /// </summary>
    static string[] s_leaderboardWlpAndroidAmazon;
    static string[] s_leaderboardWlpIPhone;

    //GALVELIO
    static string[] s_leaderboardGalvelioAndroidGoogle;
    static string[] s_leaderboardGalvelioAndroidAmazon;
    static string[] s_leaderboardGalvelioIPhone;

    //Achievements
    //GP
    static string[] s_achievementWlpAndroidGoogle;
    static string[] s_achievementWlpAndroidAmazon;
    static string[] s_achievementWlpIPhone;

    //GALVELIO
    static string[] s_achievementGalvelioAndroidGoogle;
    static string[] s_achievementGalvelioAndroidAmazon;
    static string[] s_achievementGalvelioIPhone;


	/// <summary>
	/// The tracker comes from the savegame, so tracked progress is saved and loaded together with
	/// the savegame.
	/// </summary>
	public AchievementManager(Savegame savegame)
	{
		// Nothing checks the argument for null. A null savegame throws NullReferenceException on
		// the next line, when AchievementTracker is read.
		m_savegame = savegame;
		m_tracker = savegame.AchievementTracker;
		// Init runs inside the constructor, so the static ID tables are filled and every observer
		// is wired before the constructor returns. Callers never need a separate setup call.
		Init();
	}
	
	/// <summary>
	/// CheckEndRound and ReportAchievement call this. ReportProgress and the single-observer Check
	/// methods do not, so any state they change reaches disk only through one of those two paths or
	/// a direct Save call.
	/// </summary>
	public void Save()
	{
		m_savegame.Save();
	}
	
	/// <summary>
	/// The round-end rules run before the high-score reports, so an unlock that sets
	/// ProgressiveFinished in the same round is already in effect when the progressive score is
	/// considered. The final save then stores the whole round.
	/// </summary>
	public void CheckEndRound()
	{
		m_roundEndObserver.Check();
		m_highScoreObserver.Check();
		// This save runs even when no rule fired. Every round end therefore writes the savegame
		// once more, after any saves that ReportAchievement made during the two checks above.
		Save();
	}
	
	public void CheckTilePlace()
	{
		// Only the tile rules run here, and nothing is saved directly. A tile rule that completes
		// still saves through ReportAchievement, but progress sent through ReportProgress does not
		// trigger a save.
		m_tilePlaceObserver.Check();
	}
	
	public void CheckUnlocked()
	{
		// This method and CheckAllObservers are the only ones in this class that check the unlock
		// observer. They are therefore the only way popups from ReportUnlock, and the
		// ProgressiveFinished flag, can be reached.
		m_unlockObserver.Check();
	}
	
	public void CheckAppObserver()
	{
		// Unlike OnRateApp, this tracks nothing first. It checks whatever RateApp value the
		// tracker already holds.
		m_rateAppObserver.Check();
	}
	
	/// <summary>
	/// No save happens here, unlike CheckEndRound, so callers need to call Save themselves if any
	/// rule fires and changes state.
	/// </summary>
	public void CheckAllObservers()
	{
		// Round-end rules run first and unlock rules fourth. If both fire in this call for a
		// HighScoreClassic best of 75, ReportAchievement reports UnlockPuzzle to the store before
		// ReportUnlock shows the popup for it.
		m_roundEndObserver.Check();
		m_highScoreObserver.Check();
		m_tilePlaceObserver.Check();
		m_unlockObserver.Check();
		m_rateAppObserver.Check();
	}
	
	public void Init()
	{
		// The name solver is set before any track is created, so track and rule listings, such as
		// those in Dump, can show TrackNames members instead of raw numbers.
		m_tracker.NameSolver = new EnumNameSolver<TrackNames>();
		// Five new observers over one tracker. A second call to Init replaces the earlier
		// observers, which drops the rules the first call added and builds them again from
		// scratch.
		m_roundEndObserver = new TrackingObserver(m_tracker);
		m_tilePlaceObserver = new TrackingObserver(m_tracker);
		m_highScoreObserver = new TrackingObserver(m_tracker);
		m_unlockObserver = new TrackingObserver(m_tracker);
		m_rateAppObserver = new TrackingObserver(m_tracker);
				
		// Tracks
		m_tracker.SetupTrack((uint)TrackNames.Letters1, Tracker.TrackMode.Highest);
		// Of the 24 tracks set up in Init, 20 use TrackMode.Highest and 4 use TrackMode.Increment.
		// The nine letter tracks here are all Highest.
		m_tracker.SetupTrack((uint)TrackNames.Letters2, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters3, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters4, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters5, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters6, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters7, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters8, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.Letters9, Tracker.TrackMode.Highest);

		// These seven feed two observers. HighScoreClassic, ProgressiveStage, PuzzlesByTotal and
		// PuzzlesByCurrentLevel drive round-end rules, and MaxVertical, MaxTopLeft and MaxTopRight
		// drive tile rules.
		m_tracker.SetupTrack((uint)TrackNames.HighScoreClassic, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.ProgressiveStage, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.PuzzlesByTotal, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.PuzzlesByCurrentLevel, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.MaxVertical, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.MaxTopLeft, Tracker.TrackMode.Highest);		
		m_tracker.SetupTrack((uint)TrackNames.MaxTopRight, Tracker.TrackMode.Highest);
		
		// These three count up with each event instead of keeping a maximum, and a rule with a
		// threshold of 1 fires on the first occurrence.
		m_tracker.SetupTrack((uint)TrackNames.DoubleHorisontalAmount, Tracker.TrackMode.Increment);		
		m_tracker.SetupTrack((uint)TrackNames.DoubleVerticalAmount, Tracker.TrackMode.Increment);		
		m_tracker.SetupTrack((uint)TrackNames.DoubleOtherAmount, Tracker.TrackMode.Increment);		
		
		// HighScoreProgressive has no rule on any observer and is read only by the two progressive
		// leaderboard reports. The other three tracks here drive round-end rules, and
		// HighScoreVersus also feeds the Versus report.
		m_tracker.SetupTrack((uint)TrackNames.HighScoreProgressive, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.HighScoreVersus, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.MultiplayerClassicWins, Tracker.TrackMode.Highest);
		m_tracker.SetupTrack((uint)TrackNames.MultiplayerPuzzleWins, Tracker.TrackMode.Highest);
		// RateApp counts the calls to OnRateApp. HappyTimes needs 1, so only the first rating
		// reaches the threshold.
		m_tracker.SetupTrack((uint)TrackNames.RateApp, Tracker.TrackMode.Increment);		
		
		// When a save has no stage yet, or has zero or a negative stage, both the stage and the
		// puzzle page start at 1. A save that already has stage 1 or higher is left as it is.
		if (m_savegame.ProgressiveStage <= 0)
		{
			m_savegame.ProgressiveStage = 1;
			// The puzzle page is reset only together with the stage. A save with a stage of 1 or
			// more keeps its page as it is, even if the page itself is zero.
			m_savegame.PuzzlePage = 1;
		}
	
		// This runs after the stage default is applied, so the summed progressive score is worked
		// out on a save whose stage is at least 1.
		m_savegame.SumProgressiveScore();		
		
		// Every track has to be set up before a rule or report refers to it, which is why the
		// observers are wired only after SetupTrack. InitIds runs on every construction and
		// replaces the static tables each time.
		IntiObservers();
        // InitIds fills the tables that GetAchivementId and GetScoreTableId read. Until the first
        // construction reaches this call, those static lookups find null arrays.
        InitIds();
	}
	
	/// <summary>
	/// Each AddRule call passes a track id, a float threshold, an AchievementType value cast to
	/// int, a callback taking that int, and a callback taking the int and a float. Each AddReport
	/// call passes a track id, a ScoreTable value cast to int, and ReportHighScore. In total, the
	/// round-end observer gets 50 rules, the tile observer 15, the unlock observer 3 and the
	/// rate-app observer 1, and the high-score observer gets 7 reports.
	/// </summary>
	private void IntiObservers()
	{
		// High Score
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 75f,
							(int)AchievementType.UnlockPuzzle,
							ReportAchievement, ReportProgress);
		// HighScoreClassic has nine round-end rules, from 75 to 300, and the one at 75 reports
		// UnlockPuzzle rather than a ReachScore type. A classic best of 180, for example, is at or
		// above four of the thresholds (75, 100, 150 and 175) and below the other five.
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 100f,
							(int)AchievementType.ReachScore100,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 150f,
							(int)AchievementType.ReachScore150,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 175f,
							(int)AchievementType.ReachScore175,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 200f,
							(int)AchievementType.ReachScore200,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 225f,
							(int)AchievementType.ReachScore225,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 250f,
							(int)AchievementType.ReachScore250,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 275f,
							(int)AchievementType.ReachScore275,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreClassic, 300f,
							(int)AchievementType.ReachScore300,
							ReportAchievement, ReportProgress);
		// Solved puzzles
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 25f,
							(int)AchievementType.UnlockProgressive,
							ReportAchievement, ReportProgress);
		// PuzzlesByTotal has six rules at 25, 50, 75, 90, 100 and 140. As with score 75, the
		// lowest one reports an unlock type, UnlockProgressive at 25, and the unlock observer has
		// a rule at that same threshold.
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 50f,
							(int)AchievementType.Puzzles50,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 75f,
							(int)AchievementType.Puzzles75,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 90f,
							(int)AchievementType.Puzzles90,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 100f,
							(int)AchievementType.Puzzles100,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 140f,
							(int)AchievementType.Puzzles140,
							ReportAchievement, ReportProgress);
		// Stages
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 6f,
							(int)AchievementType.ProgressiveStage6,
							ReportAchievement, ReportProgress);
		// ProgressiveStage rules sit at 6, 12, 18, 24, 29, 30, 40 and 50, with two rules at 50. A
		// stage that goes from 28 to 30 in one round therefore passes both 29 and 30 at once.
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 12f,
							(int)AchievementType.ProgressiveStage12,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 18f,
							(int)AchievementType.ProgressiveStage18,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 24f,
							(int)AchievementType.ProgressiveStage24,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 29f,
							(int)AchievementType.ProgressiveStage29,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 30f,
							(int)AchievementType.ProgressiveStage30,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 40f,
							(int)AchievementType.ProgressiveStage40,
							ReportAchievement, ReportProgress);
		// Two rules share the threshold of 50 on ProgressiveStage, so reaching stage 50 awards
		// both UnlockVersus and ProgressiveStage50.
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 50f,
							(int)AchievementType.UnlockVersus,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.ProgressiveStage, 50f,
							(int)AchievementType.ProgressiveStage50,
							ReportAchievement, ReportProgress);
		// Reached Levels
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 2f,
							(int)AchievementType.PuzzleLevel2,
							ReportAchievement, ReportProgress);
		// PuzzlesByCurrentLevel has 13 rules, one for each level from 2 to 14. Each threshold
		// equals the number in its PuzzleLevel type name.
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 3f,
							(int)AchievementType.PuzzleLevel3,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 4f,
							(int)AchievementType.PuzzleLevel4,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 5f,
							(int)AchievementType.PuzzleLevel5,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 6f,
							(int)AchievementType.PuzzleLevel6,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 7f,
							(int)AchievementType.PuzzleLevel7,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 8f,
							(int)AchievementType.PuzzleLevel8,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 9f,
							(int)AchievementType.PuzzleLevel9,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 10f,
							(int)AchievementType.PuzzleLevel10,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 11f,
							(int)AchievementType.PuzzleLevel11,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 12f,
							(int)AchievementType.PuzzleLevel12,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 13f,
							(int)AchievementType.PuzzleLevel13,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.PuzzlesByCurrentLevel, 14f,
							(int)AchievementType.PuzzleLevel14,
							ReportAchievement, ReportProgress);
		// Versus Wins          																	  
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreVersus, 50f,
							(int)AchievementType.WinVersus50,
							ReportAchievement, ReportProgress);
		// HighScoreVersus has thresholds of 50, 100 and 150 for WinVersus50, WinVersus100 and
		// WinVersus150. The same track also feeds the Versus leaderboard report.
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreVersus, 100f,
							(int)AchievementType.WinVersus100,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.HighScoreVersus, 150f,
							(int)AchievementType.WinVersus150,
							ReportAchievement, ReportProgress);
		// MultiplayerClassicWins and MultiplayerPuzzleWins each have five rules, at 1, 10, 25, 50
		// and 100. Both tracks use TrackMode.Highest, not Increment.
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerClassicWins, 1f,
							(int)AchievementType.WinMClassic1,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerClassicWins, 10f,
							(int)AchievementType.WinMClassic10,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerClassicWins, 25f,
							(int)AchievementType.WinMClassic25,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerClassicWins, 50f,
							(int)AchievementType.WinMClassic50,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerClassicWins, 100f,
							(int)AchievementType.WinMClassic100,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerPuzzleWins, 1f,
							(int)AchievementType.WinMPuzzle1,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerPuzzleWins, 10f,
							(int)AchievementType.WinMPuzzle10,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerPuzzleWins, 25f,
							(int)AchievementType.WinMPuzzle25,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerPuzzleWins, 50f,
							(int)AchievementType.WinMPuzzle50,
							ReportAchievement, ReportProgress);
		m_roundEndObserver.AddRule((uint)TrackNames.MultiplayerPuzzleWins, 100f,
							(int)AchievementType.WinMPuzzle100,
							ReportAchievement, ReportProgress);
		
		// Tile place observer																																													
		m_tilePlaceObserver.AddRule((uint)TrackNames.MaxVertical, 5f,
							(int)AchievementType.ComboVertical,
							ReportAchievement, ReportProgress);		
		// Each of the three Max tracks has one rule at 5, paired by name with its Combo type. The
		// rules sit on the tile observer, so they are checked by CheckTilePlace and not by
		// CheckEndRound.
		m_tilePlaceObserver.AddRule((uint)TrackNames.MaxTopRight, 5f,
							(int)AchievementType.ComboTopRight,
							ReportAchievement, ReportProgress);		
		m_tilePlaceObserver.AddRule((uint)TrackNames.MaxTopLeft, 5f,
							(int)AchievementType.ComboTopLeft,
							ReportAchievement, ReportProgress);		
		// The three Double...Amount tracks are Increment tracks, each paired with one strip type.
		// DoubleHorisontalAmount pairs with LongHorizontalStrip3, DoubleVerticalAmount with
		// LongVericalStrip3, and DoubleOtherAmount with LongDiagonalStrip3.
		m_tilePlaceObserver.AddRule((uint)TrackNames.DoubleHorisontalAmount, 1f,
							(int)AchievementType.LongHorizontalStrip3,
							ReportAchievement, ReportProgress);	
		m_tilePlaceObserver.AddRule((uint)TrackNames.DoubleVerticalAmount, 1f,
							(int)AchievementType.LongVericalStrip3,
							ReportAchievement, ReportProgress);	
		m_tilePlaceObserver.AddRule((uint)TrackNames.DoubleOtherAmount, 1f,
							(int)AchievementType.LongDiagonalStrip3,
							ReportAchievement, ReportProgress);	
									
		// 8 Letters													          																	  
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters1, 8f,
							(int)AchievementType.Letters1Amount,
							ReportAchievement, ReportProgress);
		// All nine letter tracks share the threshold of 8. With the six rules above, the tile
		// observer carries 15 rules in all.
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters2, 8f,
							(int)AchievementType.Letters2Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters3, 8f,
							(int)AchievementType.Letters3Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters4, 8f,
							(int)AchievementType.Letters4Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters5, 8f,
							(int)AchievementType.Letters5Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters6, 8f,
							(int)AchievementType.Letters6Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters7, 8f,
							(int)AchievementType.Letters7Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters8, 8f,
							(int)AchievementType.Letters8Amount,
							ReportAchievement, ReportProgress);
		m_tilePlaceObserver.AddRule((uint)TrackNames.Letters9, 8f,
							(int)AchievementType.Letters9Amount,
							ReportAchievement, ReportProgress);
				
		// Best Score
		m_highScoreObserver.AddReport((uint)TrackNames.HighScoreClassic, (int)ScoreTable.Classic, ReportHighScore);
		// Classic, Progressive and Puzzle each report to two tables, a plain one and a Master one,
		// while Versus has only one. ReportHighScore limits only the plain tables, so a classic
		// best of 260 is held back from Classic but still sent to ClassicMaster.
		m_highScoreObserver.AddReport((uint)TrackNames.HighScoreClassic, (int)ScoreTable.ClassicMaster, ReportHighScore);
		// HighScoreProgressive feeds the Progressive board, which ReportHighScore stops once
		// ProgressiveFinished is set. It also feeds the ProgressiveMaster board, which keeps
		// receiving scores.
		m_highScoreObserver.AddReport((uint)TrackNames.HighScoreProgressive, (int)ScoreTable.Progressive, ReportHighScore);
		m_highScoreObserver.AddReport((uint)TrackNames.HighScoreProgressive, (int)ScoreTable.ProgressiveMaster, ReportHighScore);
		// Both puzzle boards use PuzzlesByTotal, the same track as the six solved-puzzle rules.
		// The value sent is that track's value rather than one from a separate score track.
		m_highScoreObserver.AddReport((uint)TrackNames.PuzzlesByTotal, (int)ScoreTable.Puzzle, ReportHighScore);
		m_highScoreObserver.AddReport((uint)TrackNames.PuzzlesByTotal, (int)ScoreTable.PuzzleMaster, ReportHighScore);
		// Versus has a single report, and ReportHighScore applies no threshold to it.
		m_highScoreObserver.AddReport((uint)TrackNames.HighScoreVersus, (int)ScoreTable.Versus, ReportHighScore);
		
		// Unlocks
		m_unlockObserver.AddRule((uint)TrackNames.HighScoreClassic, 75f,
							(int)AchievementType.UnlockPuzzle,
							ReportUnlock, null);				
		// The three unlock rules reuse thresholds and types already on the round-end observer: 75
		// on HighScoreClassic, 25 on PuzzlesByTotal and 50 on ProgressiveStage. Their callback is
		// ReportUnlock, which takes only the int, and null stands where the other rules pass
		// ReportProgress.
		m_unlockObserver.AddRule((uint)TrackNames.PuzzlesByTotal, 25f,
							(int)AchievementType.UnlockProgressive,
							ReportUnlock, null);				
		m_unlockObserver.AddRule((uint)TrackNames.ProgressiveStage, 50f,
							(int)AchievementType.UnlockVersus,
							ReportUnlock, null);					
		// HappyTimes is wired with no progress callback, so it is only reported once the rating
		// count reaches 1.
		m_rateAppObserver.AddRule((uint)TrackNames.RateApp, 1f,
							(int)AchievementType.HappyTimes,
							ReportAchievement, null);				
	}

    /// <summary>
    /// Fills the twelve static tables with fixed literals each time it runs. The arrays are new
    /// objects on every run, so any reference taken to an earlier array keeps the old one.
    /// </summary>
    private void InitIds()
    {
        //LeaderBoards
        //GP
        s_leaderboardWlpAndroidGoogle = new string[7];
        s_leaderboardWlpAndroidAmazon = new string[7];
        s_leaderboardWlpIPhone = new string[7];

        //GALVELIO
        s_leaderboardGalvelioAndroidGoogle = new string[7];
        s_leaderboardGalvelioAndroidAmazon = new string[7];
        s_leaderboardGalvelioIPhone = new string[7];

        //Achievements
        //GP
        s_achievementWlpAndroidGoogle = new string[66];
        // Every achievement table has slots 0 to 65, and all six tables assign every one of those
        // 66 slots below, some of them an empty string.
        s_achievementWlpAndroidAmazon = new string[66];
        s_achievementWlpIPhone = new string[66];

        //GALVELIO
        s_achievementGalvelioAndroidGoogle = new string[66];
        s_achievementGalvelioAndroidAmazon = new string[66];
        s_achievementGalvelioIPhone = new string[66];

        //WL Puzzle GP
        s_leaderboardWlpAndroidGoogle[0] = "WLP_GPGS_LEADERBOARD_0"; //HighScoreClassic
        // Slot numbers in the leaderboard tables are the ScoreTable values that ReportHighScore
        // passes to GetScoreTableId. The trailing comments name the score that each slot stands
        // for.
        s_leaderboardWlpAndroidGoogle[1] = "WLP_GPGS_LEADERBOARD_1"; //HighScoreClassicMaster
        s_leaderboardWlpAndroidGoogle[2] = "WLP_GPGS_LEADERBOARD_2"; //HighScoreProgressive
        s_leaderboardWlpAndroidGoogle[3] = "WLP_GPGS_LEADERBOARD_3"; //HighScoreProgressiveMaster
        s_leaderboardWlpAndroidGoogle[4] = "WLP_GPGS_LEADERBOARD_4"; //HighScorePuzzle
        s_leaderboardWlpAndroidGoogle[5] = "WLP_GPGS_LEADERBOARD_5"; //HighScorePuzzleMaster
        // An empty entry here means no leaderboard is set up for Versus in this table.
        s_leaderboardWlpAndroidGoogle[6] = ""; //HighScoreVersus

        //WL Puzzle Amazon
        s_leaderboardWlpAndroidAmazon[0] = "Classic"; //HighScoreClassic
        // s_leaderboardWlpAndroidAmazon, s_leaderboardWlpIPhone and
        // s_leaderboardGalvelioAndroidAmazon all hold the same seven names in the same order.
        s_leaderboardWlpAndroidAmazon[1] = "ClassicMaster"; //HighScoreClassicMaster
        s_leaderboardWlpAndroidAmazon[2] = "Progressive"; //HighScoreProgressive
        s_leaderboardWlpAndroidAmazon[3] = "ProgressiveMaster"; //HighScoreProgressiveMaster
        s_leaderboardWlpAndroidAmazon[4] = "Puzzle"; //HighScorePuzzle
        s_leaderboardWlpAndroidAmazon[5] = "PuzzleMaster"; //HighScorePuzzleMaster
        s_leaderboardWlpAndroidAmazon[6] = "Versus"; //HighScoreVersus

        //WL Puzzle IPhone
        s_leaderboardWlpIPhone[0] = "Classic"; //HighScoreClassic
        s_leaderboardWlpIPhone[1] = "ClassicMaster"; //HighScoreClassicMaster
        s_leaderboardWlpIPhone[2] = "Progressive"; //HighScoreProgressive
        s_leaderboardWlpIPhone[3] = "ProgressiveMaster"; //HighScoreProgressiveMaster
        s_leaderboardWlpIPhone[4] = "Puzzle"; //HighScorePuzzle
        s_leaderboardWlpIPhone[5] = "PuzzleMaster"; //HighScorePuzzleMaster
        // This slot has no trailing comment, but its value matches slot 6 of the other two tables
        // that use the same names.
        s_leaderboardWlpIPhone[6] = "Versus";

        //GALVELIO Crossword GP
        s_leaderboardGalvelioAndroidGoogle[0] = "GALVELIO_GPGS_LEADERBOARD_0"; //HighScoreClassic
        // Unlike s_leaderboardWlpAndroidGoogle, this table has an ID in slot 6. As a result, all
        // seven slots are filled in the one leaderboard table that GetScoreTableId reads.
        s_leaderboardGalvelioAndroidGoogle[1] = "GALVELIO_GPGS_LEADERBOARD_1"; //HighScoreClassicMaster
        s_leaderboardGalvelioAndroidGoogle[2] = "GALVELIO_GPGS_LEADERBOARD_2"; //HighScoreProgressive
        s_leaderboardGalvelioAndroidGoogle[3] = "GALVELIO_GPGS_LEADERBOARD_3"; //HighScoreProgressiveMaster
        s_leaderboardGalvelioAndroidGoogle[4] = "GALVELIO_GPGS_LEADERBOARD_4"; //HighScorePuzzle
        s_leaderboardGalvelioAndroidGoogle[5] = "GALVELIO_GPGS_LEADERBOARD_5"; //HighScorePuzzleMaster
        s_leaderboardGalvelioAndroidGoogle[6] = "GALVELIO_GPGS_LEADERBOARD_6"; //HighScoreVersus

        //GALVELIO Crossword Amazon
        s_leaderboardGalvelioAndroidAmazon[0] = "Classic"; //HighScoreClassic
        s_leaderboardGalvelioAndroidAmazon[1] = "ClassicMaster"; //HighScoreClassicMaster
        s_leaderboardGalvelioAndroidAmazon[2] = "Progressive"; //HighScoreProgressive
        s_leaderboardGalvelioAndroidAmazon[3] = "ProgressiveMaster"; //HighScoreProgressiveMaster
        s_leaderboardGalvelioAndroidAmazon[4] = "Puzzle"; //HighScorePuzzle
        s_leaderboardGalvelioAndroidAmazon[5] = "PuzzleMaster"; //HighScorePuzzleMaster
        s_leaderboardGalvelioAndroidAmazon[6] = "Versus"; //HighScoreVersus

        //GALVELIO Crossword IPhone
        s_leaderboardGalvelioIPhone[0] = "classic"; //HighScoreClassic
        // This table uses lower-case names, and its slot 1 is tie_master, where the other name
        // tables use ClassicMaster.
        s_leaderboardGalvelioIPhone[1] = "tie_master"; //HighScoreClassicMaster
        s_leaderboardGalvelioIPhone[2] = "progressive"; //HighScoreProgressive
        s_leaderboardGalvelioIPhone[3] = "progressive_master"; //HighScoreProgressiveMaster
        s_leaderboardGalvelioIPhone[4] = "puzzle"; //HighScorePuzzle
        s_leaderboardGalvelioIPhone[5] = "puzzle_master"; //HighScorePuzzleMaster
        s_leaderboardGalvelioIPhone[6] = "versus"; //HighScoreVersus

        //WL Puzzle GP
        s_achievementWlpAndroidGoogle[0] = "WLP_GPGS_ACHIEVEMENT_0";
        // Slot 0 is the HappyTimes award in every table that uses readable names. In this table,
        // 22 of the 66 slots are empty strings.
        s_achievementWlpAndroidGoogle[1] = "WLP_GPGS_ACHIEVEMENT_1";
        s_achievementWlpAndroidGoogle[2] = "";
        s_achievementWlpAndroidGoogle[3] = "WLP_GPGS_ACHIEVEMENT_3";
        // Slot 5 is set before slot 4, and the Amazon names show slot 5 as the 90-puzzle award and
        // slot 4 as the 100-puzzle award. The ID is taken from the index, so the order of the
        // lines does not matter.
        s_achievementWlpAndroidGoogle[5] = "WLP_GPGS_ACHIEVEMENT_5";
        s_achievementWlpAndroidGoogle[4] = "WLP_GPGS_ACHIEVEMENT_4";
        s_achievementWlpAndroidGoogle[6] = "";
        s_achievementWlpAndroidGoogle[7] = "WLP_GPGS_ACHIEVEMENT_7";
        s_achievementWlpAndroidGoogle[8] = "WLP_GPGS_ACHIEVEMENT_8";
        s_achievementWlpAndroidGoogle[9] = "WLP_GPGS_ACHIEVEMENT_9";
        s_achievementWlpAndroidGoogle[10] = "WLP_GPGS_ACHIEVEMENT_10";
        s_achievementWlpAndroidGoogle[11] = "WLP_GPGS_ACHIEVEMENT_11";
        s_achievementWlpAndroidGoogle[12] = "WLP_GPGS_ACHIEVEMENT_12";
        s_achievementWlpAndroidGoogle[13] = "WLP_GPGS_ACHIEVEMENT_13";
        s_achievementWlpAndroidGoogle[14] = "WLP_GPGS_ACHIEVEMENT_14";
        s_achievementWlpAndroidGoogle[15] = "WLP_GPGS_ACHIEVEMENT_15";
        // Slots 16 to 19 hold the level 11 to 14 awards in the tables with readable names, and all
        // four are empty in this table.
        s_achievementWlpAndroidGoogle[16] = "";
        s_achievementWlpAndroidGoogle[17] = "";
        s_achievementWlpAndroidGoogle[18] = "";
        s_achievementWlpAndroidGoogle[19] = "";
        s_achievementWlpAndroidGoogle[20] = "WLP_GPGS_ACHIEVEMENT_20";
        s_achievementWlpAndroidGoogle[21] = "WLP_GPGS_ACHIEVEMENT_21";
        s_achievementWlpAndroidGoogle[22] = "WLP_GPGS_ACHIEVEMENT_22";
        s_achievementWlpAndroidGoogle[23] = "WLP_GPGS_ACHIEVEMENT_23";
        s_achievementWlpAndroidGoogle[24] = "WLP_GPGS_ACHIEVEMENT_24";
        s_achievementWlpAndroidGoogle[25] = "WLP_GPGS_ACHIEVEMENT_25";
        s_achievementWlpAndroidGoogle[26] = "WLP_GPGS_ACHIEVEMENT_26";
        s_achievementWlpAndroidGoogle[27] = "WLP_GPGS_ACHIEVEMENT_27";
        s_achievementWlpAndroidGoogle[28] = "WLP_GPGS_ACHIEVEMENT_28";
        s_achievementWlpAndroidGoogle[29] = "WLP_GPGS_ACHIEVEMENT_29";
        s_achievementWlpAndroidGoogle[30] = "WLP_GPGS_ACHIEVEMENT_30";
        s_achievementWlpAndroidGoogle[31] = "WLP_GPGS_ACHIEVEMENT_31";
        // Slots 61 to 64 hold the stage 6 to 24 awards, listed here between 31 and 33. Slots 33 to
        // 36 carry on with stages 29 to 50.
        s_achievementWlpAndroidGoogle[61] = "WLP_GPGS_ACHIEVEMENT_61";
        s_achievementWlpAndroidGoogle[62] = "WLP_GPGS_ACHIEVEMENT_62";
        s_achievementWlpAndroidGoogle[63] = "WLP_GPGS_ACHIEVEMENT_63";
        s_achievementWlpAndroidGoogle[64] = "WLP_GPGS_ACHIEVEMENT_64";
        s_achievementWlpAndroidGoogle[33] = "WLP_GPGS_ACHIEVEMENT_33";
        s_achievementWlpAndroidGoogle[34] = "WLP_GPGS_ACHIEVEMENT_34";
        // Slots 35 and 36 hold the stage 40 and 50 awards in the tables with readable names, and
        // both are empty here.
        s_achievementWlpAndroidGoogle[35] = "";
        s_achievementWlpAndroidGoogle[36] = "";
        s_achievementWlpAndroidGoogle[37] = "WLP_GPGS_ACHIEVEMENT_37";
        s_achievementWlpAndroidGoogle[38] = "WLP_GPGS_ACHIEVEMENT_38";
        s_achievementWlpAndroidGoogle[39] = "WLP_GPGS_ACHIEVEMENT_39";
        s_achievementWlpAndroidGoogle[40] = "WLP_GPGS_ACHIEVEMENT_40";
        s_achievementWlpAndroidGoogle[41] = "WLP_GPGS_ACHIEVEMENT_41";
        s_achievementWlpAndroidGoogle[42] = "WLP_GPGS_ACHIEVEMENT_42";
        s_achievementWlpAndroidGoogle[43] = "WLP_GPGS_ACHIEVEMENT_43";
        s_achievementWlpAndroidGoogle[44] = "WLP_GPGS_ACHIEVEMENT_44";
        s_achievementWlpAndroidGoogle[45] = "WLP_GPGS_ACHIEVEMENT_45";
        s_achievementWlpAndroidGoogle[46] = "WLP_GPGS_ACHIEVEMENT_46"; //vertical
        s_achievementWlpAndroidGoogle[47] = "WLP_GPGS_ACHIEVEMENT_47"; //topleft
        s_achievementWlpAndroidGoogle[48] = "WLP_GPGS_ACHIEVEMENT_48"; //topright
        // From here on the trailing comments label slots 49 to 60, 32 and 65, and every one of
        // them is empty in this table.
        s_achievementWlpAndroidGoogle[49] = ""; //Win50
        s_achievementWlpAndroidGoogle[50] = ""; //Win100
        s_achievementWlpAndroidGoogle[51] = ""; //Win150
        s_achievementWlpAndroidGoogle[52] = ""; //WP1
        s_achievementWlpAndroidGoogle[53] = ""; //WP10
        s_achievementWlpAndroidGoogle[54] = ""; //WP25
        s_achievementWlpAndroidGoogle[55] = ""; //WP50
        // Slot 32 is filled here, between 55 and 56, although its number falls between 31 and 33.
        // The tables with readable names call it WinMultiplayerPuzzle100.
        s_achievementWlpAndroidGoogle[32] = ""; //WP100
        s_achievementWlpAndroidGoogle[56] = ""; //WV1
        s_achievementWlpAndroidGoogle[57] = ""; //WV10
        s_achievementWlpAndroidGoogle[58] = ""; //WV25
        s_achievementWlpAndroidGoogle[59] = ""; //WV50
        s_achievementWlpAndroidGoogle[60] = ""; //WV100
        s_achievementWlpAndroidGoogle[65] = ""; //Unlock versus

        //WL Puzzle Amazon
        s_achievementWlpAndroidAmazon[0] = "HappyTimes";
        // This table and s_achievementWlpIPhone hold the same 66 names in the same slots, so
        // either one can be used to read what a slot number stands for.
        s_achievementWlpAndroidAmazon[1] = "Puzzles_25";
        s_achievementWlpAndroidAmazon[2] = "Puzzles_50";
        s_achievementWlpAndroidAmazon[3] = "Puzzles_75";
        s_achievementWlpAndroidAmazon[5] = "Puzzles_90";
        s_achievementWlpAndroidAmazon[4] = "Puzzles_100";
        s_achievementWlpAndroidAmazon[6] = "Puzzles_140";
        s_achievementWlpAndroidAmazon[7] = "Puzzlelevel_2";
        s_achievementWlpAndroidAmazon[8] = "Puzzlelevel_3";
        s_achievementWlpAndroidAmazon[9] = "Puzzlelevel_4";
        s_achievementWlpAndroidAmazon[10] = "Puzzlelevel_5";
        s_achievementWlpAndroidAmazon[11] = "Puzzlelevel_6";
        s_achievementWlpAndroidAmazon[12] = "Puzzlelevel_7";
        s_achievementWlpAndroidAmazon[13] = "Puzzlelevel_8";
        s_achievementWlpAndroidAmazon[14] = "Puzzlelevel_9";
        s_achievementWlpAndroidAmazon[15] = "Puzzlelevel_10";
        s_achievementWlpAndroidAmazon[16] = "Puzzlelevel_11";
        s_achievementWlpAndroidAmazon[17] = "Puzzlelevel_12";
        s_achievementWlpAndroidAmazon[18] = "Puzzlelevel_13";
        s_achievementWlpAndroidAmazon[19] = "Puzzlelevel_14";
        s_achievementWlpAndroidAmazon[20] = "Score_75";
        s_achievementWlpAndroidAmazon[21] = "Score_100";
        s_achievementWlpAndroidAmazon[22] = "Score_150";
        s_achievementWlpAndroidAmazon[23] = "Score_175";
        s_achievementWlpAndroidAmazon[24] = "Score_200";
        s_achievementWlpAndroidAmazon[25] = "Score_225";
        s_achievementWlpAndroidAmazon[26] = "Score_250";
        s_achievementWlpAndroidAmazon[27] = "Score_275";
        s_achievementWlpAndroidAmazon[28] = "Score_300";
        s_achievementWlpAndroidAmazon[29] = "LongStripes_123";
        s_achievementWlpAndroidAmazon[30] = "LongStripes_456";
        s_achievementWlpAndroidAmazon[31] = "LongStripes_789";
        s_achievementWlpAndroidAmazon[61] = "ProgressiveStage_6";
        s_achievementWlpAndroidAmazon[62] = "ProgressiveStage_12";
        s_achievementWlpAndroidAmazon[63] = "ProgressiveStage_18";
        s_achievementWlpAndroidAmazon[64] = "ProgressiveStage_24";
        s_achievementWlpAndroidAmazon[33] = "ProgressiveStage_29";
        s_achievementWlpAndroidAmazon[34] = "ProgressiveStage_30";
        s_achievementWlpAndroidAmazon[35] = "ProgressiveStage_40";
        s_achievementWlpAndroidAmazon[36] = "ProgressiveStage_50";
        s_achievementWlpAndroidAmazon[37] = "Eight_1s";
        s_achievementWlpAndroidAmazon[38] = "Eight_2s";
        s_achievementWlpAndroidAmazon[39] = "Eight_3s";
        s_achievementWlpAndroidAmazon[40] = "Eight_4s";
        s_achievementWlpAndroidAmazon[41] = "Eight_5s";
        s_achievementWlpAndroidAmazon[42] = "Eight_6s";
        s_achievementWlpAndroidAmazon[43] = "Eight_7s";
        s_achievementWlpAndroidAmazon[44] = "Eight_8s";
        s_achievementWlpAndroidAmazon[45] = "Eight_9s";
        s_achievementWlpAndroidAmazon[46] = "Stripes_vertical";
        s_achievementWlpAndroidAmazon[47] = "Stripes_topleft";
        s_achievementWlpAndroidAmazon[48] = "Stripes_topright";
        s_achievementWlpAndroidAmazon[49] = "WinVersus50";
        s_achievementWlpAndroidAmazon[50] = "WinVersus100";
        s_achievementWlpAndroidAmazon[51] = "WinVersus150";
        s_achievementWlpAndroidAmazon[52] = "WinMultiplayerPuzzle1";
        s_achievementWlpAndroidAmazon[53] = "WinMultiplayerPuzzle10";
        s_achievementWlpAndroidAmazon[54] = "WinMultiplayerPuzzle25";
        s_achievementWlpAndroidAmazon[55] = "WinMultiplayerPuzzle50";
        s_achievementWlpAndroidAmazon[32] = "WinMultiplayerPuzzle100";
        s_achievementWlpAndroidAmazon[56] = "WinMultiplayerClassic1";
        s_achievementWlpAndroidAmazon[57] = "WinMultiplayerClassic10";
        s_achievementWlpAndroidAmazon[58] = "WinMultiplayerClassic25";
        s_achievementWlpAndroidAmazon[59] = "WinMultiplayerClassic50";
        s_achievementWlpAndroidAmazon[60] = "WinMultiplayerClassic100";
        s_achievementWlpAndroidAmazon[65] = "UnlockVersusMode";

        //WL Puzzle IPhone
        s_achievementWlpIPhone[0] = "HappyTimes";
        s_achievementWlpIPhone[1] = "Puzzles_25";
        s_achievementWlpIPhone[2] = "Puzzles_50";
        s_achievementWlpIPhone[3] = "Puzzles_75";
        s_achievementWlpIPhone[5] = "Puzzles_90";
        s_achievementWlpIPhone[4] = "Puzzles_100";
        s_achievementWlpIPhone[6] = "Puzzles_140";
        s_achievementWlpIPhone[7] = "Puzzlelevel_2";
        s_achievementWlpIPhone[8] = "Puzzlelevel_3";
        s_achievementWlpIPhone[9] = "Puzzlelevel_4";
        s_achievementWlpIPhone[10] = "Puzzlelevel_5";
        s_achievementWlpIPhone[11] = "Puzzlelevel_6";
        s_achievementWlpIPhone[12] = "Puzzlelevel_7";
        s_achievementWlpIPhone[13] = "Puzzlelevel_8";
        s_achievementWlpIPhone[14] = "Puzzlelevel_9";
        s_achievementWlpIPhone[15] = "Puzzlelevel_10";
        s_achievementWlpIPhone[16] = "Puzzlelevel_11";
        s_achievementWlpIPhone[17] = "Puzzlelevel_12";
        s_achievementWlpIPhone[18] = "Puzzlelevel_13";
        s_achievementWlpIPhone[19] = "Puzzlelevel_14";
        s_achievementWlpIPhone[20] = "Score_75";
        s_achievementWlpIPhone[21] = "Score_100";
        s_achievementWlpIPhone[22] = "Score_150";
        s_achievementWlpIPhone[23] = "Score_175";
        s_achievementWlpIPhone[24] = "Score_200";
        s_achievementWlpIPhone[25] = "Score_225";
        s_achievementWlpIPhone[26] = "Score_250";
        s_achievementWlpIPhone[27] = "Score_275";
        s_achievementWlpIPhone[28] = "Score_300";
        s_achievementWlpIPhone[29] = "LongStripes_123";
        s_achievementWlpIPhone[30] = "LongStripes_456";
        s_achievementWlpIPhone[31] = "LongStripes_789";
        s_achievementWlpIPhone[61] = "ProgressiveStage_6";
        s_achievementWlpIPhone[62] = "ProgressiveStage_12";
        s_achievementWlpIPhone[63] = "ProgressiveStage_18";
        s_achievementWlpIPhone[64] = "ProgressiveStage_24";
        s_achievementWlpIPhone[33] = "ProgressiveStage_29";
        s_achievementWlpIPhone[34] = "ProgressiveStage_30";
        s_achievementWlpIPhone[35] = "ProgressiveStage_40";
        s_achievementWlpIPhone[36] = "ProgressiveStage_50";
        s_achievementWlpIPhone[37] = "Eight_1s";
        s_achievementWlpIPhone[38] = "Eight_2s";
        s_achievementWlpIPhone[39] = "Eight_3s";
        s_achievementWlpIPhone[40] = "Eight_4s";
        s_achievementWlpIPhone[41] = "Eight_5s";
        s_achievementWlpIPhone[42] = "Eight_6s";
        s_achievementWlpIPhone[43] = "Eight_7s";
        s_achievementWlpIPhone[44] = "Eight_8s";
        s_achievementWlpIPhone[45] = "Eight_9s";
        s_achievementWlpIPhone[46] = "Stripes_vertical";
        s_achievementWlpIPhone[47] = "Stripes_topleft";
        s_achievementWlpIPhone[48] = "Stripes_topright";
        s_achievementWlpIPhone[49] = "WinVersus50";
        s_achievementWlpIPhone[50] = "WinVersus100";
        s_achievementWlpIPhone[51] = "WinVersus150";
        s_achievementWlpIPhone[52] = "WinMultiplayerPuzzle1";
        s_achievementWlpIPhone[53] = "WinMultiplayerPuzzle10";
        s_achievementWlpIPhone[54] = "WinMultiplayerPuzzle25";
        s_achievementWlpIPhone[55] = "WinMultiplayerPuzzle50";
        s_achievementWlpIPhone[32] = "WinMultiplayerPuzzle100";
        s_achievementWlpIPhone[56] = "WinMultiplayerClassic1";
        s_achievementWlpIPhone[57] = "WinMultiplayerClassic10";
        s_achievementWlpIPhone[58] = "WinMultiplayerClassic25";
        s_achievementWlpIPhone[59] = "WinMultiplayerClassic50";
        s_achievementWlpIPhone[60] = "WinMultiplayerClassic100";
        s_achievementWlpIPhone[65] = "UnlockVersusMode";

        //GALVELIO Crossword GP
        s_achievementGalvelioAndroidGoogle[0] = "GALVELIO_GPGS_ACHIEVEMENT_0";
        // This is the table GetAchivementId reads. Of its 66 slots, 53 hold an ID and 13 are empty
        // strings.
        s_achievementGalvelioAndroidGoogle[1] = "GALVELIO_GPGS_ACHIEVEMENT_1";
        // Slot 2 is named Puzzles_50 in s_achievementWlpAndroidAmazon and has no ID here, so
        // achievement value 2 resolves to an empty string through GetAchivementId.
        s_achievementGalvelioAndroidGoogle[2] = "";
        s_achievementGalvelioAndroidGoogle[3] = "GALVELIO_GPGS_ACHIEVEMENT_3";
        s_achievementGalvelioAndroidGoogle[5] = "GALVELIO_GPGS_ACHIEVEMENT_5";
        s_achievementGalvelioAndroidGoogle[4] = "GALVELIO_GPGS_ACHIEVEMENT_4";
        s_achievementGalvelioAndroidGoogle[6] = "GALVELIO_GPGS_ACHIEVEMENT_6";
        s_achievementGalvelioAndroidGoogle[7] = "GALVELIO_GPGS_ACHIEVEMENT_7";
        s_achievementGalvelioAndroidGoogle[8] = "GALVELIO_GPGS_ACHIEVEMENT_8";
        s_achievementGalvelioAndroidGoogle[9] = "GALVELIO_GPGS_ACHIEVEMENT_9";
        s_achievementGalvelioAndroidGoogle[10] = "GALVELIO_GPGS_ACHIEVEMENT_10";
        s_achievementGalvelioAndroidGoogle[11] = "GALVELIO_GPGS_ACHIEVEMENT_11";
        s_achievementGalvelioAndroidGoogle[12] = "GALVELIO_GPGS_ACHIEVEMENT_12";
        s_achievementGalvelioAndroidGoogle[13] = "GALVELIO_GPGS_ACHIEVEMENT_13";
        s_achievementGalvelioAndroidGoogle[14] = "GALVELIO_GPGS_ACHIEVEMENT_14";
        s_achievementGalvelioAndroidGoogle[15] = "GALVELIO_GPGS_ACHIEVEMENT_15";
        s_achievementGalvelioAndroidGoogle[16] = "GALVELIO_GPGS_ACHIEVEMENT_16";
        s_achievementGalvelioAndroidGoogle[17] = "GALVELIO_GPGS_ACHIEVEMENT_17";
        s_achievementGalvelioAndroidGoogle[18] = "GALVELIO_GPGS_ACHIEVEMENT_18";
        s_achievementGalvelioAndroidGoogle[19] = "GALVELIO_GPGS_ACHIEVEMENT_19";
        s_achievementGalvelioAndroidGoogle[20] = "GALVELIO_GPGS_ACHIEVEMENT_20";
        s_achievementGalvelioAndroidGoogle[21] = "GALVELIO_GPGS_ACHIEVEMENT_21";
        s_achievementGalvelioAndroidGoogle[22] = "GALVELIO_GPGS_ACHIEVEMENT_22";
        s_achievementGalvelioAndroidGoogle[23] = "GALVELIO_GPGS_ACHIEVEMENT_23";
        s_achievementGalvelioAndroidGoogle[24] = "GALVELIO_GPGS_ACHIEVEMENT_24";
        s_achievementGalvelioAndroidGoogle[25] = "GALVELIO_GPGS_ACHIEVEMENT_25";
        s_achievementGalvelioAndroidGoogle[26] = "GALVELIO_GPGS_ACHIEVEMENT_26";
        s_achievementGalvelioAndroidGoogle[27] = "GALVELIO_GPGS_ACHIEVEMENT_27";
        s_achievementGalvelioAndroidGoogle[28] = "GALVELIO_GPGS_ACHIEVEMENT_28";
        s_achievementGalvelioAndroidGoogle[29] = "GALVELIO_GPGS_ACHIEVEMENT_29";
        s_achievementGalvelioAndroidGoogle[30] = "GALVELIO_GPGS_ACHIEVEMENT_30";
        s_achievementGalvelioAndroidGoogle[31] = "GALVELIO_GPGS_ACHIEVEMENT_31";
        s_achievementGalvelioAndroidGoogle[61] = "GALVELIO_GPGS_ACHIEVEMENT_61";
        s_achievementGalvelioAndroidGoogle[62] = "GALVELIO_GPGS_ACHIEVEMENT_62";
        s_achievementGalvelioAndroidGoogle[63] = "GALVELIO_GPGS_ACHIEVEMENT_63";
        s_achievementGalvelioAndroidGoogle[64] = "GALVELIO_GPGS_ACHIEVEMENT_64";
        s_achievementGalvelioAndroidGoogle[33] = "GALVELIO_GPGS_ACHIEVEMENT_33";
        s_achievementGalvelioAndroidGoogle[34] = "GALVELIO_GPGS_ACHIEVEMENT_34";
        s_achievementGalvelioAndroidGoogle[35] = "GALVELIO_GPGS_ACHIEVEMENT_35";
        s_achievementGalvelioAndroidGoogle[36] = "GALVELIO_GPGS_ACHIEVEMENT_36";
        s_achievementGalvelioAndroidGoogle[37] = "GALVELIO_GPGS_ACHIEVEMENT_37";
        s_achievementGalvelioAndroidGoogle[38] = "GALVELIO_GPGS_ACHIEVEMENT_38";
        s_achievementGalvelioAndroidGoogle[39] = "GALVELIO_GPGS_ACHIEVEMENT_39";
        s_achievementGalvelioAndroidGoogle[40] = "GALVELIO_GPGS_ACHIEVEMENT_40";
        s_achievementGalvelioAndroidGoogle[41] = "GALVELIO_GPGS_ACHIEVEMENT_41";
        s_achievementGalvelioAndroidGoogle[42] = "GALVELIO_GPGS_ACHIEVEMENT_42";
        s_achievementGalvelioAndroidGoogle[43] = "GALVELIO_GPGS_ACHIEVEMENT_43";
        s_achievementGalvelioAndroidGoogle[44] = "GALVELIO_GPGS_ACHIEVEMENT_44";
        s_achievementGalvelioAndroidGoogle[45] = "GALVELIO_GPGS_ACHIEVEMENT_45";
        s_achievementGalvelioAndroidGoogle[46] = "GALVELIO_GPGS_ACHIEVEMENT_46"; //vertical
        s_achievementGalvelioAndroidGoogle[47] = "GALVELIO_GPGS_ACHIEVEMENT_47"; //topleft
        s_achievementGalvelioAndroidGoogle[48] = "GALVELIO_GPGS_ACHIEVEMENT_48"; //topright
        s_achievementGalvelioAndroidGoogle[49] = "GALVELIO_GPGS_ACHIEVEMENT_49"; //Win50
        // Of the slots labelled for Versus and multiplayer wins, only 49 and 65 hold IDs in this
        // table. Slots 50 to 60 and 32 are empty.
        s_achievementGalvelioAndroidGoogle[50] = ""; //Win100
        s_achievementGalvelioAndroidGoogle[51] = ""; //Win150
        s_achievementGalvelioAndroidGoogle[52] = ""; //WP1
        s_achievementGalvelioAndroidGoogle[53] = ""; //WP10
        s_achievementGalvelioAndroidGoogle[54] = ""; //WP25
        s_achievementGalvelioAndroidGoogle[55] = ""; //WP50
        s_achievementGalvelioAndroidGoogle[32] = ""; //WP100
        s_achievementGalvelioAndroidGoogle[56] = ""; //WV1
        s_achievementGalvelioAndroidGoogle[57] = ""; //WV10
        s_achievementGalvelioAndroidGoogle[58] = ""; //WV25
        s_achievementGalvelioAndroidGoogle[59] = ""; //WV50
        s_achievementGalvelioAndroidGoogle[60] = ""; //WV100
        s_achievementGalvelioAndroidGoogle[65] = "GALVELIO_GPGS_ACHIEVEMENT_65"; //Unlock versus		

        //GALVELIO Crossword Amazon
        s_achievementGalvelioAndroidAmazon[0] = "53";
        // The values here are numeric strings. Neither lookup in this class reads them, and slot 2
        // is empty here as in the other GALVELIO tables.
        s_achievementGalvelioAndroidAmazon[1] = "49";
        s_achievementGalvelioAndroidAmazon[2] = "";
        s_achievementGalvelioAndroidAmazon[3] = "39";
        s_achievementGalvelioAndroidAmazon[5] = "40";
        s_achievementGalvelioAndroidAmazon[4] = "38";
        s_achievementGalvelioAndroidAmazon[6] = "24";
        s_achievementGalvelioAndroidAmazon[7] = "30";
        s_achievementGalvelioAndroidAmazon[8] = "31";
        s_achievementGalvelioAndroidAmazon[9] = "32";
        s_achievementGalvelioAndroidAmazon[10] = "33";
        s_achievementGalvelioAndroidAmazon[11] = "34";
        s_achievementGalvelioAndroidAmazon[12] = "35";
        s_achievementGalvelioAndroidAmazon[13] = "36";
        s_achievementGalvelioAndroidAmazon[14] = "37";
        s_achievementGalvelioAndroidAmazon[15] = "25";
        s_achievementGalvelioAndroidAmazon[16] = "26";
        s_achievementGalvelioAndroidAmazon[17] = "27";
        s_achievementGalvelioAndroidAmazon[18] = "28";
        s_achievementGalvelioAndroidAmazon[19] = "29";
        s_achievementGalvelioAndroidAmazon[20] = "50";
        s_achievementGalvelioAndroidAmazon[21] = "41";
        s_achievementGalvelioAndroidAmazon[22] = "42";
        s_achievementGalvelioAndroidAmazon[23] = "43";
        s_achievementGalvelioAndroidAmazon[24] = "44";
        s_achievementGalvelioAndroidAmazon[25] = "45";
        s_achievementGalvelioAndroidAmazon[26] = "46";
        s_achievementGalvelioAndroidAmazon[27] = "47";
        s_achievementGalvelioAndroidAmazon[28] = "48";
        s_achievementGalvelioAndroidAmazon[29] = "14";
        s_achievementGalvelioAndroidAmazon[30] = "15";
        s_achievementGalvelioAndroidAmazon[31] = "13";
        s_achievementGalvelioAndroidAmazon[61] = "16";
        s_achievementGalvelioAndroidAmazon[62] = "17";
        s_achievementGalvelioAndroidAmazon[63] = "18";
        s_achievementGalvelioAndroidAmazon[64] = "19";
        s_achievementGalvelioAndroidAmazon[33] = "20";
        s_achievementGalvelioAndroidAmazon[34] = "21";
        s_achievementGalvelioAndroidAmazon[35] = "22";
        s_achievementGalvelioAndroidAmazon[36] = "23";
        s_achievementGalvelioAndroidAmazon[37] = "4";
        s_achievementGalvelioAndroidAmazon[38] = "5";
        s_achievementGalvelioAndroidAmazon[39] = "6";
        s_achievementGalvelioAndroidAmazon[40] = "7";
        s_achievementGalvelioAndroidAmazon[41] = "8";
        s_achievementGalvelioAndroidAmazon[42] = "9";
        s_achievementGalvelioAndroidAmazon[43] = "10";
        s_achievementGalvelioAndroidAmazon[44] = "11";
        s_achievementGalvelioAndroidAmazon[45] = "12";
        s_achievementGalvelioAndroidAmazon[46] = "3";
        s_achievementGalvelioAndroidAmazon[47] = "1";
        s_achievementGalvelioAndroidAmazon[48] = "2";
        s_achievementGalvelioAndroidAmazon[49] = "52"; //Win50
        s_achievementGalvelioAndroidAmazon[50] = ""; //Win100
        s_achievementGalvelioAndroidAmazon[51] = ""; //Win150
        s_achievementGalvelioAndroidAmazon[52] = ""; //WP1
        s_achievementGalvelioAndroidAmazon[53] = ""; //WP10
        s_achievementGalvelioAndroidAmazon[54] = ""; //WP25
        s_achievementGalvelioAndroidAmazon[55] = ""; //WP50
        s_achievementGalvelioAndroidAmazon[32] = ""; //WP100
        s_achievementGalvelioAndroidAmazon[56] = ""; //WV1
        s_achievementGalvelioAndroidAmazon[57] = ""; //WV10
        s_achievementGalvelioAndroidAmazon[58] = ""; //WV25
        s_achievementGalvelioAndroidAmazon[59] = ""; //WV50
        s_achievementGalvelioAndroidAmazon[60] = ""; //WV100
        s_achievementGalvelioAndroidAmazon[65] = "51"; //versus

        //GALVELIO Crossword IPhone
        s_achievementGalvelioIPhone[0] = "HAPPY_TIMES";
        // On this table, slot 1 holds the progressive-mode unlock and slot 20 holds the
        // puzzle-mode unlock, in place of the 25-puzzle and score-75 names used by the other
        // tables.
        s_achievementGalvelioIPhone[1] = "UNLOCK_PROG_MODE";
        // Slot 2 is empty in all three GALVELIO achievement tables and in
        // s_achievementWlpAndroidGoogle, but it is filled in the two WLP tables with readable
        // names.
        s_achievementGalvelioIPhone[2] = "";
        s_achievementGalvelioIPhone[3] = "75_PUZZLES";
        s_achievementGalvelioIPhone[5] = "90_PUZZLES";
        s_achievementGalvelioIPhone[4] = "100_PUZZLES";
        s_achievementGalvelioIPhone[6] = "140_PUZZLES";
        s_achievementGalvelioIPhone[7] = "PUZZLE_LEVEL_2";
        s_achievementGalvelioIPhone[8] = "PUZZLE_LEVEL_3";
        s_achievementGalvelioIPhone[9] = "PUZZLE_LEVEL_4";
        s_achievementGalvelioIPhone[10] = "PUZZLE_LEVEL_5";
        s_achievementGalvelioIPhone[11] = "PUZZLE_LEVEL_6";
        s_achievementGalvelioIPhone[12] = "PUZZLE_LEVEL_7";
        s_achievementGalvelioIPhone[13] = "PUZZLE_LEVEL_8";
        s_achievementGalvelioIPhone[14] = "PUZZLE_LEVEL_9";
        s_achievementGalvelioIPhone[15] = "PUZZLE_LEVEL_10";
        s_achievementGalvelioIPhone[16] = "PUZZLE_LEVEL_11";
        s_achievementGalvelioIPhone[17] = "PUZZLE_LEVEL_12";
        s_achievementGalvelioIPhone[18] = "PUZZLE_LEVEL_13";
        s_achievementGalvelioIPhone[19] = "PUZZLE_LEVEL_14";
        s_achievementGalvelioIPhone[20] = "UNLOCK_PUZZLE_MODE";
        s_achievementGalvelioIPhone[21] = "SCORE_100";
        s_achievementGalvelioIPhone[22] = "SCORE_150";
        s_achievementGalvelioIPhone[23] = "SCORE_175";
        s_achievementGalvelioIPhone[24] = "SCORE_200";
        s_achievementGalvelioIPhone[25] = "SCORE_225";
        s_achievementGalvelioIPhone[26] = "SCORE_250";
        s_achievementGalvelioIPhone[27] = "SCORE_275";
        s_achievementGalvelioIPhone[28] = "SCORE_300";
        s_achievementGalvelioIPhone[29] = "LOW_5";
        s_achievementGalvelioIPhone[30] = "MID_5";
        s_achievementGalvelioIPhone[31] = "HIGH_5";
        s_achievementGalvelioIPhone[61] = "PROGRESSIVE_6";
        s_achievementGalvelioIPhone[62] = "PROGRESSIVE_12";
        s_achievementGalvelioIPhone[63] = "PROGRESSIVE_18";
        s_achievementGalvelioIPhone[64] = "PROGRESSIVE_24";
        s_achievementGalvelioIPhone[33] = "PROGRESSIVE_29";
        s_achievementGalvelioIPhone[34] = "PROGRESSIVE_30";
        s_achievementGalvelioIPhone[35] = "PROGRESSIVE_40";
        s_achievementGalvelioIPhone[36] = "PROGRESSIVE_50";
        s_achievementGalvelioIPhone[37] = "EIGHT_1";
        s_achievementGalvelioIPhone[38] = "EIGHT_2";
        s_achievementGalvelioIPhone[39] = "EIGHT_3";
        s_achievementGalvelioIPhone[40] = "EIGHT_4";
        s_achievementGalvelioIPhone[41] = "EIGHT_5";
        s_achievementGalvelioIPhone[42] = "EIGHT_6";
        s_achievementGalvelioIPhone[43] = "EIGHT_7";
        s_achievementGalvelioIPhone[44] = "EIGHT_8";
        s_achievementGalvelioIPhone[45] = "EIGHT_9";
        s_achievementGalvelioIPhone[46] = "ALL_VERTICALS";
        s_achievementGalvelioIPhone[47] = "ALL_LEFTS";
        s_achievementGalvelioIPhone[48] = "ALL_RIGHTS";
        s_achievementGalvelioIPhone[49] = "VERSUS_50";
        // As in the other two GALVELIO achievement tables, slots 49 and 65 are the only filled
        // slots among those labelled for Versus and multiplayer wins.
        s_achievementGalvelioIPhone[50] = ""; //Win100
        s_achievementGalvelioIPhone[51] = ""; //Win150
        s_achievementGalvelioIPhone[52] = ""; //WP1
        s_achievementGalvelioIPhone[53] = ""; //WP10
        s_achievementGalvelioIPhone[54] = ""; //WP25
        s_achievementGalvelioIPhone[55] = ""; //WP50
        s_achievementGalvelioIPhone[32] = ""; //WP100
        s_achievementGalvelioIPhone[56] = ""; //WV1
        s_achievementGalvelioIPhone[57] = ""; //WV10
        s_achievementGalvelioIPhone[58] = ""; //WV25
        s_achievementGalvelioIPhone[59] = ""; //WV50
        s_achievementGalvelioIPhone[60] = ""; //WV100
        s_achievementGalvelioIPhone[65] = "UNLOCK_VERSUS_MODE";
    }

	/// <summary>
	/// Until the first AchievementManager has been constructed, the array read here is null, so a
	/// call made before that throws NullReferenceException.
	/// </summary>
	public static string GetAchivementId(int achievement)
	{
        // Every achievement ID, whatever the platform, is read from the GALVELIO Android Google
        // table alone, so entries in the other five achievement tables are never used by this
        // lookup. An index at or above 66, or below zero, throws IndexOutOfRangeException, and an
        // entry never assigned in that table comes back as null rather than an empty string.
        return s_achievementGalvelioAndroidGoogle[achievement];
	}

    /// <summary>
    /// As with GetAchivementId, this throws NullReferenceException until a first instance has run
    /// InitIds.
    /// </summary>
    public static string GetScoreTableId(int scoreTable)
    {
        // Leaderboard IDs also come only from the GALVELIO Android Google table. The index is the
        // ScoreTable value passed through ReportHighScore, so that enum's values have to stay
        // within 0..6 to match this array of 7.
        return s_leaderboardGalvelioAndroidGoogle[scoreTable];
    }
	
	/// <summary>
	/// Completion callback for 66 of the 69 rules: all 50 round-end rules, all 15 tile rules and
	/// the rate-app rule. Because it saves on every call, several rules completing during one Check
	/// lead to several full saves.
	/// </summary>
	void ReportAchievement(int achievement)
	{
		// The int is cast back to AchievementType only to name it in the log. A value that matches
		// no member of the enum is logged as the bare number.
		Debug.Log("Achievement completed " + ((AchievementType)achievement).ToString());
		// The save comes before the store call, so if reporting fails or throws, the tracked state
		// that triggered the achievement is already on disk.
		Save();
        // An empty ID from the table is passed straight to the service, and so is a null one for
        // any slot never assigned. The value 1 marks the achievement as complete.
        Services.GameRecords.ReportAchievement(GetAchivementId(achievement), 1);
	}
	
	/// <summary>
	/// Progress callback for 65 rules, the round-end and tile ones. It neither saves nor checks the
	/// value, so whatever float arrives is sent to the service under the ID for that slot.
	/// </summary>
	void ReportProgress(int achievement, float progress)
	{
		// float.ToString uses the current culture, so the decimal separator in this log line can
		// differ between devices.
		Debug.Log("Achievement progress " + ((AchievementType)achievement).ToString() + ", " + progress.ToString());
        // The progress value comes straight from the observer, and its range is set by
        // TrackingObserver.
        Services.GameRecords.ReportAchievement(GetAchivementId(achievement), progress);
	}
	
	/// <summary>
	/// Receives one of the three unlock types from the unlock observer. Any other value fails all
	/// three tests and does nothing.
	/// </summary>
	void ReportUnlock(int achievement)
	{
		// A tracker Version of 1 suppresses the popups and analytics events for Puzzle and
		// Progressive. For Versus it only suppresses the popup and event, because
		// ProgressiveFinished is still set and saved.
		bool noTutorial = (m_tracker.Version != 1);		
		// The Puzzle and Progressive branches change nothing in the savegame. Only the Versus
		// branch below writes state.
		if (achievement == (int)AchievementType.UnlockPuzzle && noTutorial)
		{
			GenericPopUp.Show("TEXT_Congratulations", "TEXT_PuzzleModeUnlocked", "COMMON_OK", null);
            Services.Analythics.Event("UnlockPuzzle", new Dictionary<string, string>());
		}
		if (achievement == (int)AchievementType.UnlockProgressive && noTutorial)
		{
			GenericPopUp.Show("TEXT_Congratulations", "TEXT_ProgressiveModeUnlocked", "COMMON_OK", null);
            Services.Analythics.Event("UnlockProgressive", new Dictionary<string, string>());
		}
        if (achievement == (int)AchievementType.UnlockVersus)
        {
            // This flag has to be saved straight away. ReportHighScore checks it to hold back
            // progressive leaderboard reports, so losing it would restart those reports.
            Services.Savegame.ProgressiveFinished = true;
            Services.Savegame.Save();
			if (noTutorial)
			{
				GenericPopUp.Show("TEXT_Congratulations", "TEXT_VersusModeUnlocked", "COMMON_OK", null);
	            Services.Analythics.Event("UnlockVersus", new Dictionary<string, string>());
			}
        }
	}
	
	/// <summary>
	/// Called by the high-score observer with a ScoreTable value and the tracked float. The three
	/// early returns test only Classic, Progressive and Puzzle, so ClassicMaster,
	/// ProgressiveMaster, PuzzleMaster and Versus are never held back here.
	/// </summary>
	void ReportHighScore(int scoreTable, float score)
	{
        ScoreTable table = (ScoreTable)scoreTable;

        // Classic scores of 250 or more are never sent to the board. For example, a best of 260 is
        // tracked, and it still drives the ReachScore rules on the round-end observer, but it does
        // not reach the leaderboard.
        if (table == ScoreTable.Classic && score >= 250f)
        {
            return;
        }

        // Once UnlockVersus has fired, ReportUnlock sets ProgressiveFinished and saves it, and
        // from then on progressive scores stop going to the board. This flag is read from
        // Services.Savegame, not from m_savegame.
        if (table == ScoreTable.Progressive && Services.Savegame.ProgressiveFinished)
        {
            return;
        }

        // Puzzle totals of 100 or more are kept off the board, in the same way as the Classic
        // limit above.
        if ( table == ScoreTable.Puzzle && score >= 100f)
        {
            // A puzzle total of 99 is still sent, and 100 is the first value held back.
            // PuzzleMaster receives both.
            return;
        }

		// This casts the ScoreTable value to AchievementType only to get a name to log, so the
		// text printed is whatever AchievementType member shares that number.
		Debug.Log("Report HighScore " + ((AchievementType)scoreTable).ToString() + ", " + score.ToString());		
		// Convert.ToInt64 rounds a fractional score to the nearest whole number, with ties going
		// to even, so 150.5 becomes 150 and 151.5 becomes 152. It throws OverflowException for
		// NaN, or for values outside the range of long.
		long value = Convert.ToInt64(score);
        // Every slot in the leaderboard table this reads holds an ID, so the ID passed here is not
        // an empty string for any ScoreTable value from 0 to 6.
        Services.GameRecords.ReportScore(GetScoreTableId(scoreTable), value);

	}
	
	
	/// <summary>
	/// Each call tracks the value 1 on the Increment-mode RateApp track. Nothing is saved here
	/// directly, only through ReportAchievement if the HappyTimes rule completes.
	/// </summary>
	public void OnRateApp()
	{
		// The rating is tracked before the check, so the first rating reaches the threshold of 1
		// for HappyTimes during this same call.
		m_tracker.TrackValue((uint)TrackNames.RateApp, 1f);
		m_rateAppObserver.Check();
	}
	
	/// <summary>
	/// Logs a header, then the tracker's tracks, then the rules of each observer in the same order
	/// CheckAllObservers checks them.
	/// </summary>
	public void Dump()
	{
		Debug.Log("============== AchievementManager ======================");
		m_tracker.ListTracks();
		m_roundEndObserver.ListRules();
		m_highScoreObserver.ListRules();
		m_tilePlaceObserver.ListRules();
		m_unlockObserver.ListRules();
		m_rateAppObserver.ListRules();
	}
}
