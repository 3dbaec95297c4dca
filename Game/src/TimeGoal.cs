/*
 * Reached once the elapsed time passed to IsSolved reaches the serialized target. The last time
 * seen is kept for the text and progress getters and is reset to 0 in a clone.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class TimeGoal : PuzzleGoal
{
	#region Properties

	[ProtoMember(1)]
	public float m_targetTime;

	#endregion

	float m_currentTime = 0;

	public TimeGoal()
	{

	}

	public TimeGoal(float time)
	{
		m_targetTime = time;
	}

	public override string ProgressText { get { return m_currentTime.ToString(); }}

	public override string IconText { get { return m_targetTime.ToString(); }}

	/// <summary>
	/// Example: 45 against a target of 60 gives 0.75, and clamping holds the value at 1 past the
	/// target.
	/// </summary>
	public override float Progress { get { return Mathf.Clamp01(m_currentTime / m_targetTime); }}

	public override bool IsSolved (FieldAnalyser analyser, float time, float timeLimit)
	{
		m_currentTime = time;
		return m_targetTime <= m_currentTime;
	}
	
	public override PuzzleGoal Clone ()
	{
		return new TimeGoal(this.m_targetTime);
	}

	public override bool Equals (object obj)
	{
		if (obj is TimeGoal)
		{
			var goal = (TimeGoal)obj;
			return this.m_targetTime == goal.m_targetTime
				&& this.m_currentTime == goal.m_currentTime; 
		}
				
		return base.Equals (obj);
	}
}
