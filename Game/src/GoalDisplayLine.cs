/*
 * Shows line goals by first hiding every line object, then activating the one that each goal
 * indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalDisplayLine : MonoBehaviour
{
	[SerializeField] private GameObject[] m_lines;

	public void SetLines(List<SolveLineGoal> lines)
	{
		foreach(GameObject goGoalline in m_lines)
		{
			goGoalline.SetActive(false);
		}

		foreach(SolveLineGoal line in lines)
		{
			// Each axis has five slots, so Axial 2 with LineId 3 gives index 13.
			int id = (int)line.Axial*5 + line.LineId;
			m_lines[id].SetActive(true);
		}
	}
}
