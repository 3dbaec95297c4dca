/*
 * Holds player progress. Most counters are not fields but views onto tracks in AchievementTracker,
 * so they are read, written and saved through the tracker. Protobuf members 1 to 7 form the saved
 * state; Save writes it as Base64 into PlayerPrefs, and Load reads it back or starts fresh.
 * Progressive mode keeps per-stage scores in arrays indexed by stage number.
 */
using ProtoBuf;
using System.Runtime.Serialization;
using UnityEngine;

[ProtoContract]
[DataContractAttribute]
public class Savegame : MonoBehaviour
{
	public const float PuzzlePageSize = 10;
	public const float PuzzlesNeededPerPage = 8;
	
	public int ScoreClassic
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.SCORE_CLASSIC).Value; }
		set { AchievementTracker.GetTrack((uint)Track.TrackId.SCORE_CLASSIC).TrackValue(value); }
	}	
	
	public int SolvedPuzzleCount
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.SOLVED_PUZZLES).Value; }
		set { 
			AchievementTracker.GetTrack((uint)Track.TrackId.SOLVED_PUZZLES).TrackValue(value); 
			// Float division avoids truncation: a value of 7 gives ceil(8/8)=1 and a value of 8
			// gives ceil(9/8)=2, and Max keeps the page at 1 or more.
			PuzzlePage = Mathf.Max(1, Mathf.CeilToInt((value+1) / PuzzlesNeededPerPage)); 
			Debug.Log("Puzzle page is "+PuzzlePage);
		}
	}
	
	public int PuzzlePage
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.PAGE_PUZZLES).Value; }
		set 
		{ 
			AchievementTracker.GetTrack((uint)Track.TrackId.PAGE_PUZZLES).TrackValue(value); 
		}
	}
	
	public int StripesVertical
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_VERTICAL).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_VERTICAL).TrackValue(value);}
	}
	
	public int StripesTopright
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_TOPRIGHT).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_TOPRIGHT).TrackValue(value);}
	}
	
	public int StripesTopleft
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_TOPLEFT).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_TOPLEFT).TrackValue(value);}
	}
	
	public int LongestStripes123
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_123).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_123).TrackValue(value);}
	}
	
	public int LongestStripes456
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_456).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_456).TrackValue(value);}
	}
	
	public int LongestStripes789
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_789).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STRIPES_LONGEST_789).TrackValue(value);}
	}
	
	public bool CheckPuzzleUnlocked(int puzzleId)
	{
		// Ids count from 1 in pages of ten: ids 1 to 10 are page 1, and id 11 is page 2, so it
		// unlocks once PuzzlePage reaches 2.
		int puzzlePage = ((puzzleId-1)/10)+1;
		return puzzlePage <= PuzzlePage;
	}
	
	public int ProgressiveStage
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.STAGE).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.STAGE).TrackValue(value);}
	}
	/// <summary>
	/// The score arrays have StageCount+1 slots, so stage numbers up to StageCount index them
	/// directly.
	/// </summary>
	public const int StageCount = 50;
	
	public bool CheckLastStage()
	{
		return ProgressiveStage >= StageCount;
	}
	
	public void SetNumberOfTiles(int tile, int number)
	{
		// The tile number is cast straight to a track id, so tiles share the id space of
		// Track.TrackId.
		AchievementTracker.GetTrack((uint)tile).TrackValue(number);
	}
	
	[ProtoMember(6), DataMember(Name = "6")]
	public bool AlreadySeenThemePopup = false;
	
	[ProtoMember(7), DataMember(Name = "7")]
	public bool ProgressiveFinished = false;
	

	public int ProgressiveScoreOverallMaximum
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.PSTAGE_MAXIMUM_SCORE).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.PSTAGE_MAXIMUM_SCORE).TrackValue(value);}
	}
	
	/// <summary>
	/// This field has no protobuf or data member attribute, so it is not saved; SumProgressiveScore
	/// rebuilds it.
	/// </summary>
	public int ProgressiveScoreOverall = 0;
	
	public int ProgressiveScoreCurrentStage
	{
		get { return this.m_progressiveScores[ProgressiveStage]; }
	}
	
	public int ProgressiveScoreCurrentStageMaximum
	{
		get { return this.m_progressiveScoresMaximum[ProgressiveStage]; }
	}
	
	[ProtoMember(1), DataMember(Name = "l")]
	public IdStorrage PuzzleInventar = new IdStorrage();

	[ProtoMember(2), DataMember(Name = "2")]
	public Tracker	AchievementTracker = new Tracker();
	
	/// <summary>
	/// OverwriteList makes deserialization replace the constructed array instead of appending the
	/// saved values after its zeros.
	/// </summary>
	[ProtoMember(3, OverwriteList=true), DataMember(Name = "3")]
    public int[] m_progressiveScores = new int[StageCount+1];
	
	[ProtoMember(4, OverwriteList=true), DataMember(Name = "4")]
	public int[] m_progressiveScoresMaximum = new int[StageCount+1];
	
	[ProtoMember(5), DataMember(Name = "5")]
	public StringStorrage AlreadyDisplayedHelptextsInventar = new StringStorrage();
	

	public Savegame()
	{
		this.AchievementTracker = new Tracker();
		this.PuzzleInventar = new IdStorrage();
		this.AlreadyDisplayedHelptextsInventar = new StringStorrage();
        this.m_progressiveScores = new int[StageCount+1];
        this.m_progressiveScoresMaximum = new int[StageCount+1];
	}
	
	public void SetProgressiveScore(int score)
	{
		// The steps run in order: store the stage score, re-sum, raise the stage's best, then
		// persist. For example, at stage 3 with 100 and 200 stored for stages 1 and 2, a score of
		// 150 gives an overall total of 450.
		int stage = ProgressiveStage;
		m_progressiveScores[stage] = score;
		SumProgressiveScore();
		if ( score > m_progressiveScoresMaximum[stage] )
			m_progressiveScoresMaximum[stage] = score;
		Save();
	}
	
	public int ScoreVersus
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.SCORE_VERSUS).Value; }
		set{ AchievementTracker.GetTrack((uint)Track.TrackId.SCORE_VERSUS).TrackValue(value);}
	}
	
	public int MPMatchesClassicWon
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.MP_WON_CLASSIC).Value; }
		set { AchievementTracker.GetTrack((uint)Track.TrackId.MP_WON_CLASSIC).TrackValue(value); }
	}
	
	public int MPMatchesPuzzleWon
	{
		get { return (int)AchievementTracker.GetTrack((uint)Track.TrackId.MP_WON_PUZZLE).Value; }
		set { AchievementTracker.GetTrack((uint)Track.TrackId.MP_WON_PUZZLE).TrackValue(value); }
	}
	
	public void Save()
	{
		// Within this class, only SetProgressiveScore and ResetProgressMode call Save; the tracker
		// setters do not persist by themselves.
		string savedata = Services.Serialization.SerializeString<Savegame>(this);
		PlayerPrefs.SetString("Savegame",savedata);
		PlayerPrefs.Save();
	}
	
	static public Savegame Load()
	{
		Savegame savegame;
		// "null" is the default for a missing key, so a missing or empty entry yields a new
		// Savegame; errors during deserialization are not caught here.
		string data = PlayerPrefs.GetString("Savegame","null");
		if ( data != "null" && data!=string.Empty )
		{
			// This goes through Services.Serialization, which the Services static constructor
			// assigns before calling Load.
			savegame = Services.Serialization.DeSerializeString<Savegame>(data);
		}
		else
		{
			savegame = new Savegame();
		}
		return savegame;
	}	
	public void SumProgressiveScore()
	{
		ProgressiveScoreOverall = 0;
		for ( int i=0; i<m_progressiveScores.Length; i++)
		{
			// Stages past the current one are zeroed, not just skipped. For example, at stage 2
			// the array [0,50,70,90] sums to 120 and the 90 is cleared.
			if ( i>ProgressiveStage )
			{
				m_progressiveScores[i]=0; //bugfix for recovering the savegame
			}
			else
			{
				int score = m_progressiveScores[i];
				ProgressiveScoreOverall += score;
			}
		}
		// The overall best becomes the larger of the new sum and the stored best.
		ProgressiveScoreOverallMaximum = Mathf.Max(ProgressiveScoreOverall, ProgressiveScoreOverallMaximum);
	}
	
	public void ResetProgressMode()
	{
		// Only the stage, the stage scores and the total are reset; the per-stage bests and the
		// overall best are kept.
		AchievementTracker.GetTrack((uint)Track.TrackId.STAGE).Reset();
		ProgressiveStage=1;
		m_progressiveScores = new int[StageCount+1];
		ProgressiveScoreOverall = 0;
		Save();
	}
}
