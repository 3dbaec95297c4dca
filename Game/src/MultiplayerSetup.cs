/*
 * Turns toggle groups on a multiplayer setup menu into game settings and passes them to
 * TakeItEasyStart for a local or online game. Each setting property reads the index of the first
 * checked toggle in its group and maps it to a value. Local play may first go through a
 * screen-size warning popup, whose result feeds PlayLocalConfirmed. Online play waits for an
 * asynchronous online-status result, then switches to the lobby menu and starts the match after a
 * delay. When m_backOnLooseOnline is set, showing the menu starts a status poll that repeats after
 * each positive result and leaves the menu on a negative one; hiding the menu unsubscribes it.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerSetup : MonoBehaviour {
	[SerializeField] private TakeItEasyStart m_start;
	
	[SerializeField] private UIToggle[]		m_playerCount;
	[SerializeField] private UIToggle[]		m_mode;
	[SerializeField] private UIToggle[]		m_rounds;
	[SerializeField] private UIToggle[]		m_turnTime;
	[SerializeField] private UIToggle[]		m_difficulty;
	
	[SerializeField] private bool			m_backOnLooseOnline;
	private bool							m_onlinePlayCheckRunning;
	
	private int PlayerCount
	{
		get
		{
			// The first toggle means two players, so index 0 gives 2 and index 2 gives 4; with
			// nothing checked, the -1 from GetSelectedElement gives 1.
			return GetSelectedElement(m_playerCount) + 2;
		}
	}
	private TakeItEasyMode Mode
	{
		get
		{
			int pos = GetSelectedElement(m_mode);
			// The toggle index maps straight to the enum value, except that the third toggle
			// selects value 3, so enum value 2 can't be picked here.
			if(pos == 2) pos = 3;
			return (TakeItEasyMode)pos;
		}
	}
	private int Rounds
	{
		get
		{
			// Toggles 0, 1 and 2 give 1, 3 and 5 rounds; any other index, including -1 when
			// nothing is checked, falls to 1.
			switch(GetSelectedElement(m_rounds))
			{
			case 1: return 3;
			case 2: return 5;
			default: return 1;
			}
		}
	}
	private int TurnTime
	{
		get
		{
			// Toggles give 0, 15 and 30; through the default branch, the first toggle and an empty
			// selection both yield 0.
			switch(GetSelectedElement(m_turnTime))
			{
			case 1: return 15;
			case 2: return 30;
			default: return 0;
			}
		}
	}
	private int DifficultyHard
	{
		get
		{
			// Returns the raw toggle index, which is passed on unchanged as the Puzzle modifier.
			return GetSelectedElement(m_difficulty);
		}
	}
	
	
	/// <summary>
	/// A linear scan that returns the index of the first toggle whose value is true, or -1 when
	/// none is.
	/// </summary>
	private int GetSelectedElement(UIToggle[] options)
	{
		for(int i=0;i<options.Length;i++)
		{
			if(options[i].value) return i;
		}
		return -1;
	}
	
	private void PlayLocal()
	{
		// Ignores the press while a screen transition or a menu switch is running.
		if(Services.ScreenTransition.TransitionActive
		|| NestedMenuManager.Root.MenuShwitchActive )return;
		
		//gotta check for default size now:)
		if(Mode != TakeItEasyMode.Versus && PlayerCount > 2 && !Services.DeviceDetector.IsTablet())
		{
			// The popup calls PlayLocalConfirmed with the user's choice; the else branch calls it
			// directly with Positive, so both paths share the same start code.
			GenericPopUp.Show("WARNING_ScreenSizeSmallLabel", "WARNING_ScreenSizeSmallText", "MENU_ContinueAnyways", "COMMON_Cancel", PlayLocalConfirmed);
		}
		else
		{
			PlayLocalConfirmed(PopUpStatus.Positive);
		}
	}
	
	private void PlayLocalConfirmed(PopUpStatus status)
	{
	    // Only an explicit Negative aborts; any other status goes on to start the game.
	    if (status == PopUpStatus.Negative)
	        return;
	    
		// The meaning of modifier depends on the mode: turn time for Normal and Progress,
		// difficulty index for Puzzle.
		int modifier = 0;
		int fieldCount = PlayerCount;
		int playerCount = fieldCount;
		
		if(Mode == TakeItEasyMode.Normal || Mode == TakeItEasyMode.Progress)
		{
			modifier = TurnTime;
		}
		else if(Mode == TakeItEasyMode.Puzzle)
		{
			modifier = DifficultyHard;
		}
		else if(Mode == TakeItEasyMode.Versus)
		{
			modifier = 0;
			// Versus passes one as fieldCount but two as playerCount.
			fieldCount = 1;
			playerCount = 2;
		}
		
		// Rounds is read for every mode, while modifier stays 0 for any mode other than Normal,
		// Progress and Puzzle.
		m_start.StartLocalMultiplayer(Mode, fieldCount, playerCount, Rounds, modifier);
	}
	
	private void PlayOnline()
	{
		if(Services.ScreenTransition.TransitionActive
		|| NestedMenuManager.Root.MenuShwitchActive )return;
		

		// The flag stops repeated presses from stacking handlers while a status check is pending;
		// the handler clears it when the result arrives.
		if(!m_onlinePlayCheckRunning)
		{
			m_onlinePlayCheckRunning = true;
			Services.MultiplayerServiceProvider.OnlineStatusResault += TryPlayOnline_OnlineStatusResault;
			Services.MultiplayerServiceProvider.CheckOnlineStatus();
		}
	}
	
	void TryPlayOnline_OnlineStatusResault(bool isOnline)
	{
		// Unsubscribing first makes this handler fire once per PlayOnline press; an offline result
		// just ends the attempt.
		Services.MultiplayerServiceProvider.OnlineStatusResault -= TryPlayOnline_OnlineStatusResault;
		m_onlinePlayCheckRunning = false;
		
		if(isOnline)
		{
			// Runs the delay on m_start rather than on this component, so the coroutine keeps
			// running if this menu's object is deactivated by the lobby switch.
			m_start.StartCoroutine(DelayOnlineStart());
		}
	}
	
	IEnumerator DelayOnlineStart()
	{
		DebugUtil.Log("TryPlayOnline: Sucess Mode:" + Mode );
		NestedMenuManager.Root.EnqueueMenuSwitch("Menus/MultiplayerOnlineLobby", true, true, true);
		// Mode and PlayerCount are read after this wait, so they reflect the toggles three seconds
		// after the result, not at the moment of the press.
		yield return new WaitForSeconds(3);
		m_start.StartOnlineMultiplayer(Mode, PlayerCount);
	}
	
	private void MenuShow()
	{
		if(m_backOnLooseOnline)
		{
			// Starts the poll: ContinuesOnlineCheck stays subscribed until MenuHide and asks for
			// the status again after each positive result.
			Services.MultiplayerServiceProvider.OnlineStatusResault += ContinuesOnlineCheck;
			Services.MultiplayerServiceProvider.CheckOnlineStatus();
		}
	}
	
	
	private void MenuHide()
	{
		if(m_backOnLooseOnline)
		{
			// Removing the handler ends the loop; a TryContinuesOnlineCheck already queued by
			// Invoke still asks for a status, but this handler no longer reacts to it.
			Services.MultiplayerServiceProvider.OnlineStatusResault -= ContinuesOnlineCheck;
		}
	}
	
	private void TryContinuesOnlineCheck()
	{
		Services.MultiplayerServiceProvider.CheckOnlineStatus();
	}
	
	private void ContinuesOnlineCheck(bool resault)
	{
		if(m_backOnLooseOnline)
		{
			if(resault)
			{
				// A positive result schedules another check one second later; a negative one
				// leaves the menu through Back and queues no further check.
				Invoke("TryContinuesOnlineCheck", 1f);
			}
			else
			{
				NestedMenuManager.Root.Back();
			}
		}
	}

}
