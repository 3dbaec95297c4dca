/*
 * Asks for confirmation before resetting progressive mode and resets only on a Positive answer;
 * Cancel or any other status leaves the progress as it is.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	private void Reset()
	{
	    GenericPopUp.Show("WARNING_ProgressiveResetLabel", "WARNING_ProgressiveResetText",
	            "COMMON_Reset", "COMMON_Cancel", OnStartProgressivePopUp);
	}
	
	private void OnStartProgressivePopUp(PopUpStatus status)
	{
	    if (status == PopUpStatus.Positive) {
	        Services.Savegame.ResetProgressMode();
	    }
	}
}
