/*
 * Reached once the analyser's first score entry meets the target. Only the target is serialized,
 * so the current score stays 0 until IsSolved runs; IsSolved also updates it for the text and
 * progress getters.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class ScoreGoal : PuzzleGoal
{
	[ProtoMember(1)]
	public int m_targetScore;

	int m_currentScore = 0;

	public ScoreGoal()
	{

	}

	public ScoreGoal(int score)
	{
		m_targetScore = score;
	}

	public override bool IsSolved(FieldAnalyser analyser, float time, float timeLimit)
	{
		m_currentScore = analyser.Score[0].score;
		
		DebugUtil.WatchValue("ScoreGoal:" + m_targetScore, m_currentScore);

		return m_currentScore >= m_targetScore;
	}

	public override string ProgressText { get { return m_currentScore.ToString(); }}

	public override string IconText { get { return m_targetScore.ToString(); }}

	/// <summary>
	/// Not clamped: a score of 150 against a target of 100 gives 1.5.
	/// </summary>
	public override float Progress { get { return Convert.ToSingle(m_currentScore) / Convert.ToSingle(m_targetScore); } }
	
	public override PuzzleGoal Clone ()
	{
		// The clone starts over with a current score of 0.
		return new ScoreGoal(this.m_targetScore);
	}

	public override bool Equals (object obj)
	{
		if (obj is ScoreGoal)
		{
			var goal = (ScoreGoal)obj;
			return this.m_targetScore == goal.m_targetScore
				&& this.m_currentScore == goal.m_currentScore;
		}
		 
		return false;
	}
}
