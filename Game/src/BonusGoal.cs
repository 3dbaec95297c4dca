/*
 * Tracks elapsed time as its progress and counts as reached once the field is full or the time
 * limit is hit; any two of these goals are equal.
 */
using UnityEngine;
using System;
using ProtoBuf;

[ProtoContract]
public class BonusGoal : PuzzleGoal
{
	float m_progress = 0;

	public override string ProgressText { get { return "Bonus"; } }

	public override string IconText { get { return "{Sprite:star_bonus}"; }}

	public override float Progress { get { return m_progress; } }

	#region implemented abstract members of PuzzleGoal

	public override bool IsSolved (FieldAnalyser analyser, float time, float timeLimit)
	{
		// Example: 30 of 60 seconds gives 0.5, and clamping holds the value at 1 past the limit.
		m_progress = Mathf.Clamp01(time / timeLimit);
		return analyser.IsFilled || time >= timeLimit;
	}

	public override PuzzleGoal Clone ()
	{
		return new BonusGoal();
	}

	public override bool Equals (object obj)
	{
		if (obj is BonusGoal)
		{
			return true;
		}
		 
		return base.Equals(obj);
	}

	#endregion
}
