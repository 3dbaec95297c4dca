/*
 * On menu show, raises a theme alert until it has been seen; the alert's callback marks it seen,
 * saves, and offers a popup whose positive answer switches to the themes menu.
 */
using UnityEngine;

public class MenuAlertManager : MonoBehaviour 
{

	void MenuShow()
	{
		if(!Services.Savegame.AlreadySeenThemePopup)
		{
			GenericAlert.Show(OpenThemeAlert);	
		}
	}

	private void OpenThemeAlert (PopUpStatus status)
	{	
		Services.Savegame.AlreadySeenThemePopup = true;
		Services.Savegame.Save();
		
		GenericPopUp.Show("TEXT_ChooseDesignPopupTitle", "TEXT_ChooseDesignPopupText", "COMMON_Yes", "TEXT_NoThanks", GoToTheme);
		
	}

	private void GoToTheme(PopUpStatus status)
	{
		if (status == PopUpStatus.Positive)
		{		
			NestedMenuManager.Root.EnqueueMenuSwitch("Menus/Themes", true, true, true);
		}
	}
	
	void MenuHide()
	{
		GenericAlert.Hide();
	}
}
