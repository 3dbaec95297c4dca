/*
 * Reached when the analyser reports one particular line, given by axis and line id, as solved. The
 * result of the last IsSolved call is kept to drive Progress, which is then either 0 or 1.
 */
using System;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SolveLineGoal : PuzzleGoal
{
	#region Properties

	[ProtoMember(1)]
	public HexAxial m_axial;

	[ProtoMember(2)]
	public int m_lineId;

	#endregion

	/// <summary>
	/// Not serialized and false until IsSolved first runs. It takes part in Equals, so two goals
	/// for the same line differ once only one of them has been checked as solved.
	/// </summary>
	bool m_solved;

	#region Constructors

	public SolveLineGoal()
	{

	}
	public SolveLineGoal(HexAxial axial, int lineId)
	{
		m_axial = axial;
		m_lineId = lineId;
	}

	#endregion

	public HexAxial Axial
	{ get { return m_axial; } }

	public int LineId
	{ get { return m_lineId; } }

	public override bool IsSolved(FieldAnalyser analyser, float time, float timeLimit)
	{
		m_solved = analyser.GetSolvedLine(m_axial, m_lineId);
		
		DebugUtil.WatchValue("SolveLineGoal:" + m_axial + ":" + m_lineId, m_solved);

		return m_solved;
	}

	public override string ProgressText { get { return "Not Implemented"; }}

	public override string IconText { get { return "Not Implemented"; } }

	public override float Progress { get { return m_solved ? 1 : 0; } }

	public override PuzzleGoal Clone ()
	{
		return new SolveLineGoal(m_axial, m_lineId);
	}
	
	public override bool Equals (object obj)
	{
		if (obj is SolveLineGoal)
		{
			var goal = (SolveLineGoal)obj;
			return this.m_lineId == goal.m_lineId
				&& this.m_solved == goal.m_solved
				&& this.m_axial == goal.m_axial; 
		}
				
		return base.Equals (obj);
	}
}
