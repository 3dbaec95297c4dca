/*
 * Builds one GoalDisplay for each non-line goal of the analyser, spaced out by m_offset, and
 * gathers all line goals into a single GoalDisplayLine placed after them. Update polls the
 * analyser's LastCheck counter and refreshes every display only when that counter changes. Reset
 * destroys the spawned displays and hides the line object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalDisplayManager : MonoBehaviour
{
	[SerializeField] private FieldAnalyserComponent m_analyser;
	[SerializeField] private GameObject m_blueprint;
	[SerializeField] private Vector3 m_offset;
	[SerializeField] private GoalDisplayLine m_displayLine;
	/// <summary>
	/// When true, non-line goals get no display, and the line object is left as it is when there
	/// are no line goals.
	/// </summary>
	[SerializeField] private bool onlyLineGoals = false;
	/// <summary>
	/// Starts at -1 so the first Update refreshes the displays, unless LastCheck is also -1.
	/// </summary>
	private int m_lastCheck = -1;

	List<GoalDisplay> m_displays = new List<GoalDisplay>();

	void Start () 
	{
		SpawnGoalDisplay();
	}

	public void SpawnGoalDisplay ()
	{
		if (m_analyser == null) return;
		int id = 0;
		
		List<SolveLineGoal> lineGoals = new List<SolveLineGoal>();
		foreach(PuzzleGoal goal in m_analyser.Analyser.Goals)
		{
			if(goal.GetType() == typeof(SolveLineGoal))
			{
				lineGoals.Add ((SolveLineGoal)goal);
			}
			else
			{	
				if(!onlyLineGoals)
				{
					CreateDisplay(goal, id);
					id++;
				}
			}
		}	
		if(lineGoals.Count > 0)
		{
			m_displayLine.gameObject.SetActive(true);	
			m_displayLine.SetLines(lineGoals);	
			// At this point id equals the number of spawned displays, so the line object sits in
			// the next free slot.
			m_displayLine.transform.localPosition = m_offset * id;
		}
		else
		{
			if(!onlyLineGoals) m_displayLine.gameObject.SetActive(false);	
		}
	}
	

	private void CreateDisplay(PuzzleGoal goal, int i)
	{
		Transform parent = transform;
		var go = (GameObject)GameObject.Instantiate(m_blueprint, parent.position, parent.rotation);
		go.layer = gameObject.layer;
		Services.Theme.ThemeTree(go);

		Transform goTransform = go.transform;
		goTransform.parent = parent;
		// The scale is reset after parenting, and the display is then placed at slot i, so slot 2
		// sits at twice m_offset.
		goTransform.localScale = Vector3.one;

		goTransform.localPosition = m_offset * i;

		GoalDisplay display = go.GetComponent<GoalDisplay>();
		if (display != null)
		{
			display.Goal = goal;
			m_displays.Add(display);
		}
	}
	
	void Update () 
	{
		if (m_analyser == null) return;
		int check = m_analyser.Analyser.LastCheck;
		if(check != m_lastCheck)
		{
			m_lastCheck = check;
			foreach(GoalDisplay gol in m_displays)
			{
				gol.UpdateProgress();
			}
		}
	}

	public void Reset() 
	{
		foreach (var item in m_displays) 
		{
			Destroy(item.gameObject);
		}

		m_displays.Clear();

		m_displayLine.gameObject.SetActive(false);
	}

}
