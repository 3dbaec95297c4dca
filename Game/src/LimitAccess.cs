/*
 * Unlocks a menu entry from an achievement track: MenuShow enables exactly one of the locked and
 * unlocked commands, and LockedPopup shows the translated reason for the lock.
 */
using UnityEngine;

public class LimitAccess : MonoBehaviour 
{
	[SerializeField] private string m_trackerName;
	[SerializeField] private float m_targetValue;
	
	[SerializeField] private string m_lockedTitle;
	[SerializeField] private string m_lockedText;
	
	[SerializeField] private UICommand m_lockedCommand;
	[SerializeField] private UICommand m_unlockedCommand;




	void MenuShow()
	{
		bool unlocked = CheckUnlocked();
		m_lockedCommand.enabled = !unlocked;
		m_unlockedCommand.enabled = unlocked;
	}


	private bool CheckUnlocked()
	{
		float value = 0;
		bool returnvalue = Services.Savegame.AchievementTracker.GetTrack(m_trackerName).Match(m_targetValue, out value);
		if(returnvalue == false && m_trackerName == "StageProgressive")
		{
			// Fallback for StageProgressive: any nonzero saved maximum score at index target minus
			// 2 unlocks the entry, so a target of 3 checks slot 1.
			returnvalue = (Services.Savegame.m_progressiveScoresMaximum[(int)m_targetValue - 2] != 0);
		}
		return returnvalue;
	}
	
	void LockedPopup()
	{
		GenericPopUp.Show(Services.Localization.Translate(m_lockedTitle), Services.Localization.Translate(m_lockedText), Services.Localization.Translate("COMMON_OK"));
	}
}
