/*
 * While the lobby menu is shown, polls online status about once a second and leaves the match when
 * a check reports offline; MenuHide unsubscribes, which ends the loop.
 */
using UnityEngine;

public class MultiplayerOnlineLobby : MonoBehaviour 
{
	[SerializeField] private TakeItEasyStart m_start;

	void MenuShow()
	{
		Services.MultiplayerServiceProvider.MatchDroped += msp_MatchDroped;
		Services.MultiplayerServiceProvider.OnlineStatusResault += ContinuesOnlineCheck;
		Services.MultiplayerServiceProvider.CheckOnlineStatus();
	}

	void MenuHide()
	{
		Services.MultiplayerServiceProvider.MatchDroped -= msp_MatchDroped;
		Services.MultiplayerServiceProvider.OnlineStatusResault -= ContinuesOnlineCheck;
	}

	void TryContinuesOnlineCheck()
	{
		Services.MultiplayerServiceProvider.CheckOnlineStatus();
	}

	void ContinuesOnlineCheck(bool resault)
	{
		if(resault)
		{
			// Invoke by method name schedules the next check, which forms the polling loop.
			Invoke("TryContinuesOnlineCheck", 1f);
		}
		else
		{
			Services.MultiplayerServiceProvider.LeaveMatch();
		}
	}

	void msp_MatchDroped ()
	{
	}
}
