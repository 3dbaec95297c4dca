/*
 * Shows and hides the in-game pause overlay, filling in the score, a title and one mode-specific
 * info panel. Show blocks the playfield, turns every info panel off and enables the one that
 * matches FieldAnalyser.Mode. It then stacks the widgets and resizes the background to the stacked
 * height before triggering the Show animation. Hide either plays the Hide animation and calls
 * Reset 0.3 seconds later, or calls Reset at once when no Animator is attached.
 */
using UnityEngine;
using System.Collections;

public class PauseDisplay : MonoBehaviour {
	
	[SerializeField] private UnityEngine.GameObject m_fieldBlocker;
	
	[SerializeField] private StageInfoDisplay 	m_stageInfoDisplayBig;
	
	[SerializeField] private UIWidget 			m_stageInfoDisplayNormal;
	[SerializeField] private UIWidget			m_stageInfoDisplayPuzzle;
	[SerializeField] private UIWidget 			m_stageInfoDisplayVS;
	
	[SerializeField] private UnityEngine.GameObject m_resetButton;
	
	
	[SerializeField] private UILabel m_stageScore;
	
	
	[SerializeField] private UILabel m_puzzleProgress;
	
	[SerializeField] private UILabel m_VSScore1;
	[SerializeField] private UILabel m_VSScore2;
	
	[SerializeField] private UILabel m_toppic;
	
	[SerializeField] private WidgetStack m_widgetStack;
	[SerializeField] private UIWidget m_stretchedBackground;
	
	
	private bool m_allowReset;

	public void Show(int playerCount, int currentScore, int versusOponentScore, float progress, bool allowReset)
	{
		Debug.Log("PauseDisplay.Show(" + playerCount + "," + currentScore + "," + allowReset + ")");
		
		m_allowReset = allowReset;
		m_widgetStack.ActivateAll();
		
		// Reset is offered only when the caller allows it; the same flag also keeps Versus from
		// getting its score panel below.
		m_resetButton.gameObject.SetActive(allowReset);
		
		this.gameObject.SetActive(true);
		m_fieldBlocker.gameObject.SetActive(true);
		
		m_stageScore.text = currentScore.ToString();
		
		bool multiplayer = playerCount > 1;
		// More than one player titles the overlay as a game menu instead of a pause screen.
		m_toppic.text = Services.Localization.Translate(
				multiplayer ? "TEXT_GameMenu" : "TEXT_Paused");
		
		// Clearing all panels before picking one keeps a panel from an earlier Show from staying
		// visible next to the new one.
		DeactivateAll();
		
		// The mode comes from FieldAnalyser, not from the arguments; Versus with allowReset set to
		// true falls through to the normal panel.
		if(FieldAnalyser.Mode == TakeItEasyMode.Progress)
		{
			ShowProgressPause(currentScore);
		}
		else if(FieldAnalyser.Mode == TakeItEasyMode.Puzzle)
		{
			ShowPuzzlePause (progress);
		}
		else if(FieldAnalyser.Mode == TakeItEasyMode.Versus 
				&& !allowReset)
		{
			ShowVersusPause (currentScore, versusOponentScore);
		}
		else
		{
			ShowNormalPause();
		}
		
		// Stacking runs after the panel has been chosen, and the background takes the stacked
		// content height while keeping its width; the float height is truncated to an int.
		m_widgetStack.StackVertical();
		m_stretchedBackground.SetDimensions(
				m_stretchedBackground.width,
				(int)m_widgetStack.ContentHeight
		);
		
		Animator anim = this.GetComponent<Animator>();
		if(anim != null)
		{
			anim.SetTrigger("Show");
		}
	}
	
	public void Hide()
	{
		Animator anim = this.GetComponent<Animator>();
		if(anim != null)
		{
			anim.SetTrigger("Hide");
			// Reset waits 0.3 seconds so the Hide animation can play before the object is
			// deactivated.
			StartCoroutine(DelayHide());
		}
		else
		{
			Reset();
		}
	}
	
	private IEnumerator DelayHide()
	{
		yield return new WaitForSeconds(0.3f);
		Reset();
	}
	
	private void ShowNormalPause()
	{
		m_stageInfoDisplayNormal.gameObject.SetActive(true);	
	}
	
	private void ShowPuzzlePause(float progress)
	{
		m_stageInfoDisplayPuzzle.gameObject.SetActive(true);
		// Progress is a fraction: 0.754 becomes 75.4 and prints as "75%".
		m_puzzleProgress.text = (progress * 100).ToString("f0")
				+ "%";
	}
	
	private void ShowProgressPause(int currentScore)
	{
		// This panel gets no SetActive call here; it is driven through ShowInfo with the score.
		m_stageInfoDisplayBig.ShowInfo(currentScore);
	}
	
	private void ShowVersusPause(int s1, int s2)
	{
		m_stageInfoDisplayVS.gameObject.SetActive(true);
		// "f0" on an int prints the plain number, so 42 becomes "42".
		m_VSScore1.text = s1.ToString("f0");
		m_VSScore2.text = s2.ToString("f0");
	}
	
	private void DeactivateAll()
	{
		m_stageInfoDisplayNormal.gameObject.SetActive(false);	
		m_stageInfoDisplayPuzzle.gameObject.SetActive(false);	
		m_stageInfoDisplayBig.gameObject.SetActive(false);
		m_stageInfoDisplayVS.gameObject.SetActive(false);
	}
	
	
	public void Reset()
	{
		// Called after Hide's delay or directly; it turns off the blocker and the listed panels,
		// and finally this object.
		m_fieldBlocker.gameObject.SetActive(false);
		m_stageInfoDisplayBig.gameObject.SetActive(false);
		m_stageInfoDisplayNormal.gameObject.SetActive(false);
		m_stageInfoDisplayPuzzle.gameObject.SetActive(false);
		
		this.gameObject.SetActive(false);	
	}
}
