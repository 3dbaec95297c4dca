/*
 * Counts how many lines along one hex axis the analyser reports as solved, and is reached at the
 * target count. Axis and target are serialized, while the current count is refreshed by each
 * IsSolved call and feeds the text and progress getters.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SolveAxialCountGoal : PuzzleGoal
{
	[ProtoMember(1)]
	public HexAxial m_axial;

	[ProtoMember(2)]
	public int m_targetCount;

	int m_currentCount;

	public SolveAxialCountGoal()
	{

	}

	public SolveAxialCountGoal(HexAxial axial, int count)
	{
		m_axial = axial;
		m_targetCount = count;
	}

	public override bool IsSolved(FieldAnalyser analyser, float time, float timeLimit)
	{
		m_currentCount = analyser.GetSolvedAxialCount (m_axial);
		
		DebugUtil.WatchValue("SolveAxialCountGoal:" + m_axial + ":" + m_targetCount, m_currentCount);
		
		return m_currentCount >= m_targetCount;
	}

	/// <summary>
	/// Shows for example "3/5" for three of five lines.
	/// </summary>
	public override string ProgressText { get { return string.Format("{0}/{1}", m_currentCount, m_targetCount); }}

	public override string IconText { get { return "{Sprite:icon_line_" + m_axial.ToString() + "}"; }}

	public override float Progress { get { return Convert.ToSingle(m_currentCount) / Convert.ToSingle(m_targetCount); } }

	public override PuzzleGoal Clone ()
	{
		return new SolveAxialCountGoal(m_axial, m_targetCount);
	}

	public override bool Equals (object obj)
	{
		if (obj is SolveAxialCountGoal)
		{
			var goal = (SolveAxialCountGoal)obj;
			return this.m_targetCount == goal.m_targetCount
				&& this.m_currentCount == goal.m_currentCount
				&& this.m_axial == goal.m_axial; 
		}
				
		// For any other type this ends in the base typed Equals, which returns false because the
		// types differ.
		return base.Equals (obj);
	}
}
