/*
 * Shows the saved progressive stage as a number and as a bar filled to the stage divided by 50;
 * stage 25 gives 0.5.
 */
using UnityEngine;

public class ProgressStageDisplay : MonoBehaviour {
	
	[SerializeField] private UILabel m_stageNumber;
	[SerializeField] private UIProgressBar m_progress;
	
	void MenuShow()
	{
		DisplayProgress();
	}
	
	public void DisplayProgress()
	{
		m_stageNumber.text = Services.Savegame.ProgressiveStage.ToString();
		
		m_progress.value = (Services.Savegame.ProgressiveStage)/50f;
	}

}
