/*
 * Reached once the count the analyser reports for one tile value meets the target. Value and
 * target are serialized, and the current count is refreshed on each IsSolved call. The count is
 * shown as "current/target", with the value itself as the icon text.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SolveValueCountGoal : PuzzleGoal
{
	#region Properties

	[ProtoMember(1)]
	public int m_value;

	[ProtoMember(2)]
	public int m_targetCount;

	#endregion

	/// <summary>
	/// Left at 0 by Clone and by deserialization, so Progress reads 0 until the goal is checked.
	/// </summary>
	int m_currentCount = 0;
	

	public SolveValueCountGoal()
	{

	}

	public SolveValueCountGoal(int value, int count)
	{
		m_value = value;
		m_targetCount = count;
	}

	public int Value {get {return m_value;}}

	public override bool IsSolved(FieldAnalyser analyser, float time, float timeLimit)
	{
		m_currentCount = analyser.GetSolvedValueCount (m_value);
		
		DebugUtil.WatchValue("SolveValueCountGoal:" + m_value + ":" + m_targetCount, m_currentCount);

		return m_currentCount >= m_targetCount;
	}

	public override string ProgressText { get { return string.Format("{0}/{1}", m_currentCount, m_targetCount); }}

	public override string IconText { get { return m_value.ToString(); } }

	/// <summary>
	/// Example: 2 of 4 gives 0.5; the result is not clamped above 1.
	/// </summary>
	public override float Progress { get { return Convert.ToSingle(m_currentCount) / Convert.ToSingle(m_targetCount); } }

	public override PuzzleGoal Clone ()
	{
		return new SolveValueCountGoal(m_value, m_targetCount);
	}
	
	public override bool Equals (object obj)
	{
		if (obj is SolveValueCountGoal)
		{
			var goal = (SolveValueCountGoal)obj;
			return this.m_targetCount == goal.m_targetCount
				&& this.m_currentCount == goal.m_currentCount
				&& this.m_value == goal.m_value; 
		}
				
		return base.Equals (obj);
	}
}
