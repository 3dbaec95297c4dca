/*
 * Holds one puzzle button's label, solved mark and command; SetData writes the text and toggles
 * the mark, and Command exposes the UICommand that PuzzleSelect rewrites.
 */
using UnityEngine;

public class PuzzleSelectButton : MonoBehaviour {
	
	[SerializeField] private UILabel m_lab;
	[SerializeField] private UISprite m_done;	
	[SerializeField] private UICommand m_command;
	
	public UICommand Command
	{
		get
		{
			return m_command;
		}
	}

	public void SetData(string levelName, bool done)
	{
		m_lab.text = levelName;
		m_done.gameObject.SetActive(done);
	}
}
