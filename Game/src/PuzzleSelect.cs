/*
 * Drives a paged puzzle selection menu in which each page fills its buttons with puzzle ids,
 * solved marks and a SendMessage command that routes a press to LoadLevel and then to
 * TakeItEasyStart.StartPuzzle. Pages are 1-based and limited both to m_pages and to the highest
 * page unlocked in the savegame. Switching pages slides the page off one side, refills it while it
 * is away and slides it back in from the other side. m_pageAnimActive blocks further switches
 * until the slide ends. Showing the menu disables the dummy autofill component, and hiding it
 * enables it again.
 */
using UnityEngine;
using System.Collections;

public class PuzzleSelect : MonoBehaviour {
	
	[SerializeField] private PuzzleSelectButton[] m_buttons = new PuzzleSelectButton[0];
	[SerializeField] private UILabel m_name;
	[SerializeField] private UILabel m_desc;
	[SerializeField] private UILabel m_nextLevelRequirement;
	
	[SerializeField] private TakeItEasyStart m_takeItEasyStart;
	
	[SerializeField] private int m_pages;
	
	[SerializeField] private GameObject m_nextButtonBlocker;
	[SerializeField] private GameObject m_nextButtonOverlay;
	[SerializeField] private GameObject m_lastButtonBlocker;
	
	[SerializeField] private UILabel m_puzzlesSolvedLabel;

    [SerializeField] private string[] m_descLocal;
	
	[SerializeField] private TieContainerDummyAutofill m_dummyFiled;
	
	
	[SerializeField] private GameObject m_pageAnimRoot;
	[SerializeField] private float m_animTime;
	[SerializeField] private AnimationCurve m_animCurve;
	
	private Vector3 m_pageAnimTargetPos;
	private bool m_pageAnimActive;
	
	/// <summary>
	/// Starts at 1 and is kept between menu shows, so reopening the menu returns to the last page
	/// viewed.
	/// </summary>
	private int m_activePage = 1;
	
	void Start()
	{
		if(m_pageAnimRoot != null)
		{
			// The root's position at Start is the resting point that every slide-in tweens back
			// to.
			m_pageAnimTargetPos = m_pageAnimRoot.transform.localPosition;
		}
	}
	
	private void MenuShow()
	{
		m_dummyFiled.enabled = false;
		FillPage(m_activePage);
	}
	
	private void MenuHide()
	{
		m_dummyFiled.enabled = true;
	}
	
	private void NextPage()
	{
		SwitchPage(m_activePage + 1);
	}
	
	private void LastPage()
	{
		SwitchPage(m_activePage - 1);
	}
	
	private void SwitchPage(int page)
	{
		if(m_pageAnimActive)return;
		
		// Requests past either end, from Next on the last page or Last on the first, are logged
		// and dropped.
		if(page <= 0 || page > m_pages)
		{
			Debug.Log("Ignoring Page:" + page);
			return;
		}
		
		// Pages beyond the unlocked PuzzlePage are ignored without a log.
		if(page > Services.Savegame.PuzzlePage)
		{
			return;
		}
		
		StartCoroutine(SwitchAnim(page));
	}
	
	
	private void FillPage(int page)
	{
		int count = 1;
		
		IdStorrage puzzles = Services.Savegame.PuzzleInventar;
		
		foreach(PuzzleSelectButton button in m_buttons)
		{
			// Ids step by 10 per page regardless of how many buttons there are, so page 2 with ten
			// buttons yields ids 11 to 20.
			int ident = (page - 1) * 10 + count;
			
			bool done = puzzles.HasId(ident);
			
			button.SetData(
					ident.ToString(),
					done
			);
			
			UICommand command = button.Command;
			
			// The command is rewritten on every fill, so a press sends LoadLevel with the current
			// page's id to this object.
			command.Type = UICommand.CommandType.SendMassage;
			command.Message = "LoadLevel";
			command.ParamString = ident.ToString();
			command.Target = this.gameObject;
			
			count++;
		}
		
		m_nextButtonBlocker.SetActive(page >= m_pages);
		m_lastButtonBlocker.SetActive(page <= 1);
		
		// Only on the highest unlocked page are the Next overlay and the unlock requirement shown.
		if(page == Services.Savegame.PuzzlePage)
		{
			m_nextButtonOverlay.SetActive(true);
			m_nextLevelRequirement.gameObject.SetActive(true);

		}
		else
		{
			m_nextButtonOverlay.SetActive(false);
			m_nextLevelRequirement.gameObject.SetActive(false);
		}
		
		m_name.text = Services.Localization.Translate("LEVEL_N", page);
		// m_descLocal is indexed by page - 1, so it needs an entry for every page up to m_pages.
		m_desc.text = Services.Localization.Translate(m_descLocal[page -1]);
		
		int numSolved = Services.Savegame.SolvedPuzzleCount;
		m_puzzlesSolvedLabel.text = Services.Localization.Translate("TEXT_PuzzlesSolved", numSolved);
		// Puzzles still needed for the next page: with 10 needed per page, on page 2 with 14
		// solved, the label gets 20 - 14 = 6.
		m_nextLevelRequirement.text = Services.Localization.Translate("TEXT_SolveNPuzzlesToNextLevel", Savegame.PuzzlesNeededPerPage*page - numSolved);
		
		m_activePage = page;
	}
	
	private void LoadLevel(string ident)
	{
		m_takeItEasyStart.StartPuzzle(ident);
	}
	
	private IEnumerator SwitchAnim(int targetPage)
	{
		m_pageAnimActive = true;
		// Slide distance from the centre, for example 960 + 1500 = 2460 on a screen 1920 pixels
		// wide.
		float offScreenPos = Screen.width * 0.5f + 1500f;

		Vector3 leftPos = new Vector3(-offScreenPos, 0f, 0f);
		Vector3 rightPos = new Vector3(offScreenPos, 0f, 0f);
		
		Vector3 hideEnd = leftPos;
		Vector3 showStart = rightPos;
		
		// Going back reverses the direction: the old page leaves to the right and the new one
		// enters from the left.
		if(targetPage < m_activePage)
		{
			hideEnd = rightPos;
			showStart = leftPos;
		}
		
		if(m_pageAnimRoot != null)
		{
			TweenPosition tween = TweenPosition.Begin(m_pageAnimRoot, m_animTime, hideEnd);
			tween.animationCurve = m_animCurve;
			yield return new WaitForSeconds(m_animTime);
		}
		
		// Refilling happens between the two tweens while the page is away; with no anim root it
		// happens at once.
		FillPage(targetPage);
		
		if(m_pageAnimRoot != null)
		{
			m_pageAnimRoot.transform.localPosition = showStart;
			
			TweenPosition tween = TweenPosition.Begin(m_pageAnimRoot, m_animTime, m_pageAnimTargetPos);
			tween.animationCurve = m_animCurve;

			yield return new WaitForSeconds(m_animTime);
		}
		
		m_pageAnimActive = false;
	}
}
