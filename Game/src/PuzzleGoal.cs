using System;
using ProtoBuf;

/// <summary>
/// The base goal is always solved and shows full progress. Subclasses override these.
/// </summary>
[ProtoContract]
public class PuzzleGoal : IEquatable<PuzzleGoal>
{
	public virtual string ProgressText { get { return string.Empty; } }

	public virtual string IconText { get { return string.Empty; } }

	public virtual float Progress { get { return 1; } }

	public virtual bool IsSolved(FieldAnalyser analyser, float time, float timeLimit)
	{
		return true;
	}

	public virtual PuzzleGoal Clone()
	{
		return new PuzzleGoal();	
	}

	#region IEquatable<PuzzleGoal> Members

	public override bool Equals(object obj)
	{
		if (obj is PuzzleGoal)
		{
			// The typed Equals below, so both overloads agree.
			return Equals((PuzzleGoal)obj);
		}

		return false;
	}

	// Equal goals are of one type; the values they compare can change as the goal is checked.
	public override int GetHashCode()
	{
		return GetType().GetHashCode();
	}

	public virtual bool Equals(PuzzleGoal obj)
	{
		if (obj == null || this.GetType() != obj.GetType())
		{
			return false;
		}
		 
		// Once types match, a subclass compares its values in its Equals(object); the plain goal
		// has none.
		if (obj is PuzzleGoal)
		{
			return this.GetType() == typeof(PuzzleGoal) || Equals((object)obj);
		}

		return false;
	}
	#endregion
}
