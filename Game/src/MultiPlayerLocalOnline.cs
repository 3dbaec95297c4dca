/*
 * Menu for online play and sign-in. TryPlayOnline checks connectivity, then IsSignedInOrAuth
 * either proceeds at once or starts authentication and continues in a callback. Each callback
 * unsubscribes itself and clears its busy flag, and UpdateAuthDispaly keeps the account label and
 * buttons in step with the sign-in state.
 */
using UnityEngine;

public class MultiPlayerLocalOnline : MonoBehaviour 
{
	[SerializeField] private UILabel m_accountName;
	[SerializeField] private GameObject m_btnAuthenticate;
	[SerializeField] private GameObject m_btnSignOut;

	/// <summary>
	/// These busy flags keep a second tap from subscribing a handler twice while a check or a
	/// sign-in is still pending.
	/// </summary>
	private bool m_onlineCheckRunning = false;
	private bool m_authRunning = false;

	void MenuShow()
	{
		UpdateAuthDispaly();
	}

	void PlayOnline()
	{
		if(Services.MultiplayerServiceProvider is DummyMultiplayerServiceProvider)
		{
			GenericPopUp.Show("WARNING_ModeNotAvailableTitle", "WARNING_ModeNotAvailableText", "COMMON_OK");
		}
		else
		{
			NestedMenuManager.Root.EnqueueMenuSwitch("Menus/MultiplayerOnlineSetup", true, true, true);
		}
	}

	void TryPlayOnline()
	{
		if(!m_onlineCheckRunning)
		{
			m_onlineCheckRunning = true;
			Services.MultiplayerServiceProvider.OnlineStatusResault += TryPlayOnline_OnlineStatusResault;
			Services.MultiplayerServiceProvider.CheckOnlineStatus();
		}		
	}

	void TryPlayOnline_OnlineStatusResault (bool isOnline)
	{
		// Unsubscribing first means later status results don't run this handler again.
		Services.MultiplayerServiceProvider.OnlineStatusResault -= TryPlayOnline_OnlineStatusResault;
		m_onlineCheckRunning = false;

		if(isOnline)
		{
			if(IsSignedInOrAuth(PlayOnlineAuthenticationEnd))
				PlayOnline();
		}
		else
		{
			GenericPopUp.Show("WARNING_OfflineTitle", "WARNING_OfflineText", "COMMON_OK");
		}
	}

	void Authenticate()
	{
		IsSignedInOrAuth(AuthenticateAuthenticationEnd);
	}

	/// <summary>
	/// Returns true only if the player is already signed in. Otherwise it starts sign-in with the
	/// callback, unless one is already pending, and returns false so the caller waits for the
	/// callback.
	/// </summary>
	bool IsSignedInOrAuth(System.Action<bool> callback)
	{
		if(m_authRunning) return false;

		IAuthProvider provider = Services.Auth;
		if(!provider.IsSignedIn)
		{
			m_authRunning = true;
			provider.AuthenticationEnd += callback;
			provider.Authenticate();
			return false;
		}

		return true;
	}

	void SignOut()
	{
		Services.Auth.SignOut();
		UpdateAuthDispaly();
	}

	void OnApplicationPause()
	{
		// Refreshes the account display whenever the application pause message arrives.
		UpdateAuthDispaly();
	}

	void PlayOnlineAuthenticationEnd(bool sucess)
	{
		IAuthProvider provider = Services.Auth;
		provider.AuthenticationEnd -= PlayOnlineAuthenticationEnd;
		m_authRunning = false;

		// This checks IsSignedIn rather than the success flag.
		if(provider.IsSignedIn)
		{
			UpdateAuthDispaly();
			PlayOnline();
		}
		else
		{
			GenericPopUp.Show("ERROR_PlayOnlineAuthenticationFailedTitle", "ERROR_PlayOnlineAuthenticationFailedText", "COMMON_OK");
		}
	}

	void AuthenticateAuthenticationEnd(bool sucess)
	{
		IAuthProvider provider = Services.Auth;
		provider.AuthenticationEnd -= AuthenticateAuthenticationEnd;
		m_authRunning = false;

		UpdateAuthDispaly();
		if(!provider.IsSignedIn)
		{
			GenericPopUp.Show("ERROR_AuthenticationFailedTitle", "ERROR_AuthenticationFailedText", "COMMON_OK");
		}
	}

	private void UpdateAuthDispaly()
	{
		IAuthProvider provider = Services.Auth;
		bool isAuth = provider.IsSignedIn;
		m_accountName.text = isAuth ? Services.Auth.AccountName : string.Empty;
		m_btnAuthenticate.SetActive(!isAuth);
		// The sign-out button shows only when the player is signed in and the provider supports
		// signing out.
		m_btnSignOut.SetActive(isAuth && provider.HasSignOut);
	}
}
