/*
 * Keeps one persistent instance that reports app start and resume to the cross-promo web manager,
 * opens its news and more-games pages, and drives the Android rate-app prompt. Start registers the
 * first instance or destroys a later duplicate, then subscribes to the market-open event and sets
 * up the review prompt. Both an explicit rate request and the market-open event credit the
 * rate-app achievement.
 */
using UnityEngine;

public class QUAVIREXCrossPromo : MonoBehaviour {

	[SerializeField] private string m_appId;
	[SerializeField] private string m_itunesAppId;
	
	private static QUAVIREXCrossPromo m_instance;
	
	void Start()
	{
		if (m_instance != null) 
		{
			// Destroy(this) removes only this component; the duplicate's OnDestroy still runs, and
			// removing a handler it never added has no effect.
			Destroy (this);
			return;
		}
		else
		{
			m_instance = this;
			DontDestroyOnLoad (this);
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On iOS the start notification is sent by hand with pause set to false, the same call
			// Unity makes on pause and resume.
			OnApplicationPause(false);
		}
		
		InitRateApp();
	}
	
	
	void OnDestroy()
	{
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= EtceteraAndroidManager_askForReviewWillOpenMarketEvent;
	}
	
	void OnApplicationPause(bool pause) {
		QUAVIREXDataService.RDWebManager.AppID = m_appId;
		QUAVIREXDataService.RDWebManager.NotifyAboutAppStart(pause);
	}
	
	void ShowCrossPromoNews()
	{
		Debug.Log("QUAVIREXCrossPromo.ShowCrossPromo");
		QUAVIREXDataService.RDWebManager.OpenNews();
	}
	
	void ShowCrossPromoMoreGames()
	{
		Debug.Log("QUAVIREXCrossPromo.ShowCrossPromo");
		QUAVIREXDataService.RDWebManager.OpenMoreGames();
	}
	
	void ShowRateApp()
	{
		Debug.Log("QUAVIREXCrossPromo.ShowRateApp");
		
		string title = Services.Localization.Translate("STORE_RateAppTitle");  
		string body = Services.Localization.Translate("STORE_RateAppText");
		
		// Resetting first lets the prompt show again, and the achievement is credited right after
		// the request returns.
		EtceteraAndroid.resetAskForReview();
		EtceteraAndroid.askForReviewNow(title, body, false);
		Services.AchievementManager.OnRateApp();
	}
	
	
	private void EtceteraAndroidManager_askForReviewWillOpenMarketEvent ()
	{
		Services.AchievementManager.OnRateApp();
	}
	
	private void InitRateApp()
	{
		Debug.Log("QUAVIREXCrossPromo.InitRateApp");
		string title = Services.Localization.Translate("STORE_RateAppTitle");  
		string body = Services.Localization.Translate("STORE_RateAppText");
		
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += EtceteraAndroidManager_askForReviewWillOpenMarketEvent;
		
		EtceteraAndroid.askForReview(4, 1, 2, title, body, false);
	}
}
