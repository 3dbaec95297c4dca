/*
 * When MenuShow is called, shows this object only if a real, non-dummy multiplayer provider
 * exists.
 */
using UnityEngine;

public class DissableOnlineMultiplayer : MonoBehaviour {

	private void MenuShow()
	{
        gameObject.SetActive(Services.MultiplayerServiceProvider != null && !(Services.MultiplayerServiceProvider is DummyMultiplayerServiceProvider));
	}
	

}
