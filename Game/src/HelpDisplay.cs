/*
 * Help overlay for the current round. Setup picks a help key from the round set or the game mode.
 * Show blocks the field and activates the matching screen and localized text, and Hide or Reset
 * closes the overlay. EnsureSeen is a coroutine that shows the help, records the key as seen in
 * the savegame and saves, then waits until Reset runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpDisplay : MonoBehaviour
{
	[SerializeField] private GameObject m_fieldBlocker;
	[SerializeField] private UILabel m_helpText;
	[SerializeField] private GoalDisplayManager m_goalManager;
	[SerializeField] private TileFeed m_feed;
	
	
	[SerializeField] private GameObject[] m_helpscreenObjects;
	Dictionary<string, GameObject> m_helpscreens = new Dictionary<string, GameObject>();
	/// <summary>
	/// Maps help keys to localization keys; a key that is not listed leaves the help text unchanged
	/// in Show.
	/// </summary>
	Dictionary<string, string>     m_helpLoca    = new Dictionary<string, string>()
	{
		{"help_classic_base","HELP_ClassicPlay"},
		{"help_progressive_base","HELP_ProgressivePlay"},
		{"help_progressive_adjacent","HELP_ProgressiveAdjacent"},
		{"help_progressive_bonus","HELP_ProgressiveBonus"},
		{"help_progressive_joker","HELP_ProgressiveJoker"},
		{"help_puzzle_base","HELP_PuzzlePlay"},
		{"help_puzzle_joker","HELP_PuzzleJoker"},
		{"help_puzzle_blocker","HELP_Puzzle_Blocker"},
		{"help_puzzle_locked","HELP_PuzzleLockedCells"},
		{"help_puzzle_lines","HELP_PuzzleLines"},
		{"help_puzzle_pattern","HELP_PuzzlePattern"},
		{"help_puzzle_color","HELP_PuzzleColors"},
		{"help_versus_base","HELP_Versus"},
	};
	
	/// <summary>
	/// Reset sets this flag, and EnsureSeen waits on it.
	/// </summary>
	bool m_confiremd = false;
	private string m_helpString;
	
	void Init()
	{
		// The name lookup is built only once, so repeated Setup calls add no duplicate keys, which
		// Dictionary.Add would reject.
		if(m_helpscreens.Count == 0)
		{
			foreach(var go in m_helpscreenObjects)
			{
				m_helpscreens.Add(go.name, go);
			}
		}
	}

	public void Show()
	{
		DeactivateAll();
		// Ensuring joker
		m_fieldBlocker.gameObject.SetActive(true);
		
		// A joker as the last tile overrides the round's help, except in Versus mode.
		if(m_feed.LastTile!= null && m_feed.LastTile.Type == TieTileType.Joker && FieldAnalyser.Mode != TakeItEasyMode.Versus)
		{			
			m_helpText.text = Services.Localization.Translate("HELP_ClassicJoker");
			activateHelpscreen("help_joker");
		}
		else
		{
			// Setup must run first, because a null key would make ContainsKey throw.
			if(m_helpLoca.ContainsKey(m_helpString))
				m_helpText.text = Services.Localization.Translate(m_helpLoca[m_helpString]);
			
			if(m_helpString == "help_puzzle_pattern")
			{
				m_goalManager.SpawnGoalDisplay();
			}
			activateHelpscreen(m_helpString);
		}
		
		
		
		gameObject.SetActive(true);
		
		var animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.SetTrigger("Show");
		}
	}

	public void Hide()
	{
		var animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.SetTrigger("Hide");
			// With an animator present, Reset is delayed by 0.3 seconds so the Hide animation can
			// play.
			StartCoroutine(DelayHide());
		}
		else
		{
			Reset();
		}
	}

	IEnumerator DelayHide ()
	{
		yield return new WaitForSeconds(0.3f);
		Reset();
	}

	void activateHelpscreen(string ident)
	{
		// Both joker keys share one screen object, named help_joker.
		if(ident == "help_puzzle_joker" || ident == "help_progressive_joker")
			ident = "help_joker";
		
		if(m_helpscreens.ContainsKey(ident))
		{
			m_helpscreens[ident].SetActive(true);
		}
	}
	
	public bool IsSeen()
	{
		return Services.Savegame.AlreadyDisplayedHelptextsInventar.HasId(m_helpString);
	}
	
	public IEnumerator EnsureSeen()
	{
		
		m_confiremd = false;
		Show();
		Services.Savegame.AlreadyDisplayedHelptextsInventar.EnsureString(m_helpString);
		Services.Savegame.Save();
		
		// Yields each frame until Reset sets the flag, so a caller that yields on this coroutine
		// stays blocked until the help is closed.
		while(m_confiremd == false)
		{
			yield return 0;
		}
	}

	public void Setup(TieRoundSet roundSet)
	{
		Init ();
		m_helpString = roundSet.HelpString;
		
		// Overwriting help for classic mode
		if (FieldAnalyser.Mode == TakeItEasyMode.Normal) 
		{
			// Normal and Versus modes ignore the key that comes from the round set.
			m_helpString = "help_classic_base";
		}
		
		if (FieldAnalyser.Mode == TakeItEasyMode.Versus) 
		{
			m_helpString = "help_versus_base";
		}
		
		Debug.Log ("helpString: " + m_helpString);
	}	

	private void DeactivateAll()
	{
		foreach(var ho in m_helpscreenObjects)
		{
			ho.SetActive(false);
		}
		m_goalManager.gameObject.SetActive(false);		
	}

	public void Reset()
	{
		m_confiremd = true;
		m_fieldBlocker.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
	
}
