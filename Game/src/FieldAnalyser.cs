/*
 * Scores a hexagonal board of 19 cells. Analyse walks the 15 lines of the field, five per axis I,
 * J and K, and checks whether each line is fully covered by tiles that agree on one value. For
 * each such line it adds the value times the tile count to a ScoreSet, one set per side. The sets
 * are then summed into a global set that GetSolvedLine reads, and the free-cell count is
 * refreshed. Puzzle goals are then checked against the time given to UpdateTime, and achievement
 * counters are written to the save game. Static Mode and Option pick the rules for every instance.
 * Until Reset or Analyse runs, CellsFree is 0, so IsFilled reports true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FieldAnalyser
{
	/// <summary>
	/// Tally for one side. scoredValues counts that side's tiles in scored lines per value 1..9, at
	/// index value-1. scoredAxials counts scored lines per axis. scoredLine holds each line's
	/// value, -1 when the line is unscored, and stays 0 where another set scored it.
	/// </summary>
	public class ScoreSet
	{
		public int score;
		public int[] scoredValues = new int[9];
		public int[] scoredAxials = new int[3];
		public int[] scoredLine = new int[15];

		public ScoreSet ()
		{
		}

		public void Reset(){
			score = 0;
			scoredValues = new int[9];
			scoredAxials = new int[3];
			scoredLine = new int[15];
		}

		/// <summary>
		/// Sums into a new set, so neither operand changes; loop lengths come from a, so both sets
		/// need arrays of the standard sizes.
		/// </summary>
		public static ScoreSet operator +(ScoreSet a, ScoreSet b) {
			var set  = new ScoreSet();
			set.score = a.score + b.score;
			for(int i = 0; i < a.scoredAxials.Length; i++) set.scoredAxials[i] = a.scoredAxials[i] + b.scoredAxials[i];
			for(int i = 0; i < a.scoredLine.Length; i++) set.scoredLine[i] = a.scoredLine[i] + b.scoredLine[i];
			for(int i = 0; i < a.scoredValues.Length; i++) set.scoredValues[i] = a.scoredValues[i] + b.scoredValues[i];
			return set;
		}
	}

	class Check {
		public HexAxial Axial {get;set;}
		public int StartQ {get;set;}
		public int StartR {get;set;}
		public int LineId {get;set;}
	}

	/// <summary>
	/// Static, so it is shared with FieldAnalyserAI; Puzzle makes Progress come from the goals, and
	/// Versus splits tiles between two sides by drop tick.
	/// </summary>
	public static TakeItEasyMode Mode {set; get;}

	/// <summary>
	/// Read by Analyse: "0" and "1" select multiplayer modes 0 and 1, and any other string,
	/// including this default, selects mode 2.
	/// </summary>
	private static string s_option = "none";
	public static string Option {
		get { return s_option; }
		set { s_option = value; }
	}

	/// <summary>
	/// Holds Time.frameCount of the last Analyse, and -1 after Reset.
	/// </summary>
	private int m_lastCheck = -1;
	public int LastCheck {
		get { return m_lastCheck; }
	}

	private ScoreSet[] m_scoreSets;
	private ScoreSet m_globalScoreSet = new ScoreSet();

 	public ScoreSet[] Score {
		get { return m_scoreSets; }
	}

	private int m_scoredLineCount = 0;

	public int ScoredLineCount {
		get { return m_scoredLineCount; } 
	}

	private bool m_solved = false;

	private List<PuzzleGoal> m_goals = new List<PuzzleGoal>();

	public IEnumerable<PuzzleGoal> Goals {
		get { return m_goals; }
	}

	public bool IsSolved {
		get { return m_solved; }
	} 

	private int m_cellsFree;
	public int CellsFree {
		get { return m_cellsFree; }
	}
	public bool IsFilled {
		get { return m_cellsFree <= 0; } 
	}

	private float m_solveProgress;
	/// <summary>
	/// Outside Puzzle mode this is the share of the 19 cells that are bound; for example, 7 free
	/// cells give 1 - 7/19 ≈ 0.63.
	/// </summary>
	public float Progress {
		get {
			if(Mode == TakeItEasyMode.Puzzle) return m_solveProgress;
			return 1.0f - Convert.ToSingle(m_cellsFree) / Convert.ToSingle(19);
		}
	}

	IHexField m_field;
	int m_playersOnField;
	bool m_rewardAchievements;

	/// <summary>
	/// Creates one ScoreSet per player; the first Analyse replaces this array with four sets
	/// whatever playersOnField is.
	/// </summary>
	public FieldAnalyser(IHexField field, int playersOnField, bool rewardAchievements){
		m_playersOnField = playersOnField;
		m_rewardAchievements = rewardAchievements;
		m_field = field;

		m_scoreSets = new ScoreSet[m_playersOnField];
		for(var i = 0; i < m_playersOnField; i++){
			m_scoreSets[i] = new ScoreSet();
		}
	}

	public void Reset(){
		m_lastCheck = -1;
		for(int i = 0; i < m_scoreSets.Length; i++){
			m_scoreSets[i].Reset();
		}
		m_globalScoreSet.Reset();
		m_scoredLineCount = 0;
		m_solved = false;
		m_cellsFree = 19;
		m_goals.Clear();
	}

	float m_time;
	float m_timeLimit;

	/// <summary>
	/// Stores the clock for the goal checks before re-analysing; calling Analyse directly reuses
	/// the last stored time and limit.
	/// </summary>
	public void UpdateTime(float time, float timeLimit){
		m_time = time;
		m_timeLimit = timeLimit;
		Analyse();
	}

	public void Analyse(){
		// Fresh sets on every pass, so nothing from earlier passes carries over; set 0 takes
		// non-Versus points and one Versus side, and set 1 takes the other side.
		var scoreSets = new ScoreSet[]{new ScoreSet(),new ScoreSet(),new ScoreSet(),new ScoreSet()}; 
		scoreSets[0].scoredLine = new int[15];

		var free = 0;
		var count = 0; 
		int fields = 0;
		int scoredLineId = 0;

		int multiplayerMode = Option == "0" ? 0 
			                : Option == "1" ? 1  :2;

		//first row: i  second row: j  third: k
		for(int aiA = 0; aiA < 3; aiA++){
			for(int row = 0; row < 5; row++){
				var curAxial = (HexAxial)aiA;
				// -1 means no value is fixed yet; CheckTile sets it from the first non-joker tile
				// of the line.
				int curValue = -1;
				// Only indexes 0 and 1 are used, as tile counts for the two sides.
				int[] curScore = new int[4];
				int curCoin = 0;
				// Set only by a tile that does not match, and passed on to the tile effects; an
				// empty cell leaves the line unscored but not locked.
				bool lineLocked = false;
				bool isLineScored = true;
				List<IHexTile> tempTiles = new List<IHexTile>();
				int lastDropTick = 0;
				bool curLastPlayerIsMine = false;

				foreach(var curCell in m_field.WalkAxial(curAxial,row)){
					fields++;
					if(curCell != null){
						var curTile = curCell.Tile;
						if(curTile != null){
							tempTiles.Add(curTile);
							if(CheckTile(curTile,curAxial,ref curValue)){
								if(Mode == TakeItEasyMode.Versus){
									int dropTick = curTile.DropTick;
									// Drop tick 1 counts as a coin paid to whichever side wins the
									// line; even ticks count for side 1 and odd ticks above 1 for
									// side 0. For example, ticks 1, 2 and 3 give one coin, one
									// side-1 tile and one side-0 tile.
									int valueType = dropTick == 1 ? 0 : dropTick%2 == 0 ? 2 : 1; 
									if(valueType != 0){
										if(valueType == 2) curScore[1]++;
										else curScore[0]++;
									}else {
										curCoin++;
									}

									if(multiplayerMode == 2)
									{
										if(curScore[1] > curScore[0]){
											curLastPlayerIsMine = true;
										}
									}

									// The latest drop tick decides the flag, overriding the mode 2
									// majority flag set just above whenever a later tile is seen.
									if(dropTick > lastDropTick){
										lastDropTick = dropTick;
										curLastPlayerIsMine = valueType == 2;
									}
								}else {
									curScore[0]++;
								}
							}
							else { 
								// A mismatch or blocker zeroes the counts and marks the line
								// unscored and locked; the walk goes on, so later tiles are still
								// collected for their effects.
								Array.Clear(curScore,0,curScore.Length);
								curCoin = 0;
								isLineScored = false;
								lineLocked = true;
							}
						}else {
							// An empty cell leaves the line open but unscored.
							Array.Clear(curScore,0,curScore.Length);
							curCoin = 0;
							isLineScored = false;
						}
					}else {
						// A null cell ends the walk of this line.
						Array.Clear(curScore,0,curScore.Length);
						curCoin = 0;
						isLineScored = false;
						break;
					}
				}

				// Scoring
				if(isLineScored)
				{
					if(Mode == TakeItEasyMode.Versus){
						// Side 1 takes the line in modes 0 and 1 when it placed the latest tile.
						// In mode 2 it needs more tiles, or an equal count plus the latest tile.
						// Otherwise side 0 takes it.
						if(multiplayerMode != 2 && curLastPlayerIsMine || (multiplayerMode == 2 && curScore[1] > curScore[0] || (multiplayerMode == 2 && curScore[1] == curScore[0] && curLastPlayerIsMine))){
							// Modes 0 and 2 pay for both sides' tiles, while mode 1 pays only the
							// winner's tiles, and coins always count. For example, value 5 with 2
							// winner tiles, 1 other tile and 1 coin gives 5*(2+1+1)=20 in mode 0
							// and 5*(2+1)=15 in mode 1.
							scoreSets[1].score += curValue * (curScore[1] + (multiplayerMode == 0 || multiplayerMode == 2 ?  curScore[0] : 0) + curCoin);
							scoreSets[1].scoredAxials[aiA]++;
							scoreSets[1].scoredValues[curValue-1] += curScore[1];
							scoreSets[1].scoredLine[scoredLineId] = curValue;
						}else {
							scoreSets[0].score += curValue * (curScore[0] + (multiplayerMode == 0 || multiplayerMode == 2 ?  curScore[1] : 0) + curCoin);
							scoreSets[0].scoredAxials[aiA]++;
							scoreSets[0].scoredValues[curValue-1] += curScore[0];
							scoreSets[0].scoredLine[scoredLineId] = curValue;
						}
					}else {
						// Value times tiles, plus coins; for example, three tiles of 9 on a
						// three-cell line give 27.
						scoreSets[0].score += curValue * (curScore[0] + curCoin);  
						scoreSets[0].scoredAxials[aiA]++;
						scoreSets[0].scoredValues[curValue-1] += curScore[0];
						scoreSets[0].scoredLine[scoredLineId] = curValue;
					}
					count++;
				}else{
					for(int i = 0; i < scoreSets.Length; i++)
					{
						// Every set marks an unscored line -1, so the global sum is -4 there.
						scoreSets[i].scoredLine[scoredLineId] = -1;
					}
				}

				foreach(var curTile in tempTiles){
					// Each collected tile gets the line's value, whether the line is still open
					// (not locked) and whether it scored.
					curTile.SetAxialEffect(curAxial,curValue,!lineLocked,isLineScored,true);
				}

				scoredLineId++;
			}
		}

		// Free means not bound; this count feeds CellsFree, IsFilled and Progress.
		foreach( IHexCell cell in m_field.WalkAll()){
			if(!cell.IsBound) ++free;
		}

		m_scoreSets = scoreSets;

		// The global set is rebuilt from scratch; a scored line holds its value there, because the
		// other sets hold 0 for it.
		m_globalScoreSet.Reset();
		for(int i = 0; i < m_scoreSets.Length; i++){
			m_globalScoreSet += m_scoreSets[i];
		}

		m_cellsFree = free;
		m_scoredLineCount = count;

		// Runs after the counts are stored, so goals that read this analyser see the current pass.
		CheckGoals(m_time,m_timeLimit);

		m_lastCheck = Time.frameCount;
		DebugUtil.WatchValue("ScoredLineCount",m_scoredLineCount);
		DebugUtil.WatchValue("Solved",IsSolved);

		CheckAchievementConditions();
	}

	void CheckAchievementConditions(){
		// Counters are written only for Progress mode or for Normal mode with a single player; the
		// manager check at the end runs in every mode.
		if(!m_rewardAchievements) return;

		var p1set = m_scoreSets[0];
		if(Mode == TakeItEasyMode.Progress || (Mode == TakeItEasyMode.Normal && m_playersOnField == 1)){
			
			for(int i = 1; i <= 9; i++){
				int count = p1set.scoredValues[i-1];
				Services.Savegame.SetNumberOfTiles(i,count);
			}

			Services.Savegame.StripesVertical = p1set.scoredAxials[0];
			Services.Savegame.StripesTopright = p1set.scoredAxials[1];
			Services.Savegame.StripesTopleft = p1set.scoredAxials[2];

			// Indexes 2, 7 and 12 are the middle lines of axes I, J and K; each flag needs that
			// exact value triple, for example 1, 2 and 3.
			int realStripesHorizontal = p1set.scoredLine[2] == 1 && p1set.scoredLine[7] == 2 && p1set.scoredLine[12] == 3 ? 1 : 0;
			int realStripesHorizontal2 = p1set.scoredLine[2] == 5 && p1set.scoredLine[7] == 6 && p1set.scoredLine[12] == 4 ? 1 : 0;
			int realStripesHorizontal3 = p1set.scoredLine[2] == 9 && p1set.scoredLine[7] == 7 && p1set.scoredLine[12] == 8 ? 1 : 0;

			Services.Savegame.LongestStripes123 = realStripesHorizontal;
			Services.Savegame.LongestStripes456 = realStripesHorizontal2;
			Services.Savegame.LongestStripes789 = realStripesHorizontal3;
		}

		Services.AchievementManager.CheckTilePlace();
	}

	/// <summary>
	/// Jokers match without fixing the value, and blockers never match; otherwise the first tile
	/// read fixes the value and each later tile must equal it. For example, 5, joker, 5 keeps value
	/// 5 and matches all three tiles.
	/// </summary>
	public bool CheckTile(IHexTile tile, HexAxial axial, ref int value) {
		int lineValue = -1;

		if(tile.Type == TieTileType.Joker) return true;
		if(tile.Type == TieTileType.Blocker) return false;

		switch(axial){
		case HexAxial.I: lineValue = tile.I; break;
		case HexAxial.J: lineValue = tile.J;break;
		case HexAxial.K: lineValue = tile.K; break;
		}

		if(value == -1){
			value = lineValue;
			return true;
		}
		return value == lineValue;
	}

	/// <summary>
	/// Solved only if every goal is solved; progress is the mean of the clamped goal progress, so
	/// goals at 1.0 and 0.4 give 0.7.
	/// </summary>
	public void CheckGoals(float time, float timeLimit){
		var solved = true;
		float length = 0;
		float progress = 0;

		foreach(var goal in m_goals){
			if(!goal.IsSolved(this,time,timeLimit)){
				solved = false;
			}
			progress += Mathf.Clamp01(goal.Progress);
			length++;
		}
		m_solveProgress = progress/length;

		m_solved = solved;
	}
	
	public void AddGoal(PuzzleGoal goal){
		m_goals.Add(goal);
	}

	/// <summary>
	/// Values 1..9 return set 0's tile count, and anything else returns 0.
	/// </summary>
	public int GetSolvedValueCount(int value){
		if(value >= 1 && value - 1 < m_scoreSets[0].scoredValues.Length){
			return m_scoreSets[0].scoredValues[value-1];
		}
		return 0;
	}

	public int GetSolvedAxialCount(HexAxial axial){
		return m_scoreSets[0].scoredAxials[(int)axial];
	}

	public bool GetSolvedLine(HexAxial axial, int lineId){
		int _;
		return GetSolvedLine(axial,lineId,out _);
	}

	public bool GetSolvedLine(HexAxial axial, int lineId, out int value){
		int index = lineId;
		switch(axial){
		case HexAxial.I:
			break;
		case HexAxial.J:
			index += 5;
			break;
		case HexAxial.K:
			index += 10 ;
			break;
		}

		if(m_globalScoreSet.scoredLine != null && index >= 0 && index < m_globalScoreSet.scoredLine.Length){
			value = m_globalScoreSet.scoredLine[index];
			return value > 0;
		}

		value = -1;
		return false;
	}
}
