/*
 * Static registry of the game's services. Its static constructor runs on first access and sets up
 * localization, the serializer, the loaded savegame with its achievement manager, device detection
 * and a console analytics provider. It then picks the language from PlayerPrefs or the system
 * language. Init is called separately: it creates a persistent object for thread sync and wires
 * the Google Play provider as auth, multiplayer and records service. It also swaps in Flurry
 * analytics, enables immersive mode and starts authentication. The screen transition and the theme
 * come from outside through SetService.
 */
using System;
using UnityEngine;

public static class Services
{
	public static ILocalization Localization{ get; private set;}
	public static ISerializationProvider Serialization{ get; private set;}
	public static IAuthProvider Auth{ get; private set;}
	public static IMultiplayerServiceProvider MultiplayerServiceProvider{ get; private set;}
	public static IThreadSync ThreadSync{ get; private set;}
	public static IGameRecords GameRecords{ get; private set;}
	public static IAnalytics Analythics{ get; private set;}
	public static Savegame Savegame{ get; private set;}
	public static AchievementManager AchievementManager{ get; private set;}
    public static DeviceDetector DeviceDetector{ get; private set;}
	public static IScreenTransition ScreenTransition {get; private set;}
	public static ThemeManager Theme { get; private set; }
	
	static Services ()
    {
        DumpPlayerPrefs();	
        
	    Localization = new NGUILocalizationProvider();
		// Serialization must exist before Savegame.Load, which deserializes through it, and
		// AchievementManager is built from the loaded savegame.
		Serialization = new TieProtoModelSerializationProvider();
		Savegame = Savegame.Load();
		AchievementManager = new AchievementManager(Savegame);
        DeviceDetector = new DeviceDetector();        		
		Analythics = new DummyAnalyticsProvider();
		
		if( PlayerPrefs.HasKey("Language"))
		{
			// A stored choice wins over the device language, and SetLanguage writes it back to
			// PlayerPrefs, so the key exists after this point.
			Localization.SetLanguage( PlayerPrefs.GetString("Language") );
		}
		else
		{
			Localization.SetLanguage( GetCultureName() );
		}
	}
	
	public static void ReloadSavegame()
	{
		Savegame = Savegame.Load();
		// The achievement manager is built from one Savegame instance, so it is recreated with
		// each new savegame.
		AchievementManager = new AchievementManager(Savegame);
	}
	
	public static void ResetSavegame()
	{
		Savegame = new Savegame();
		AchievementManager = new AchievementManager(Savegame);
	}

	public static void Init()
	{
		Debug.Log("Services.Init");
		
		GameObject go = new GameObject("Services");
		// The object survives scene loads, so the ThreadSync component and its pause event stay
		// alive for the whole run.
		UnityEngine.Object.DontDestroyOnLoad(go);
		ThreadSync = go.AddComponent<ThreadSync>();
		
		GoogleplayMultiplayerServiceProvider gameService =  new GoogleplayMultiplayerServiceProvider(ThreadSync);
		Auth = gameService;
		MultiplayerServiceProvider = gameService;
		GameRecords = gameService;
		
		
		// This replaces the console provider set by the static constructor, and Analythics.Init
		// below opens its session.
		Analythics = new AndroidFlurryAnalyticsProvider();
		
		EtceteraAndroid.enableImmersiveMode(true);
		// The handler ignores the flag, so immersive mode is enabled again on both pause and
		// resume.
		ThreadSync.OnAppPause += (pause) => 
		{
			Debug.Log("Enable ImmersiveMode");
			EtceteraAndroid.enableImmersiveMode(true);
		};
		
		Auth.Init();
		// The handler is subscribed before Authenticate, so the result of this attempt reaches
		// SocialAuthenticate.
		Auth.AuthenticationEnd += SocialAuthenticate;
		Auth.Authenticate();
		
		Analythics.Init();
	}
	
	public static void SetService(IScreenTransition transition)
	{
		ScreenTransition = transition;
	}
	public static void SetService(ThemeManager theme)
	{
		Theme = theme;
	}
	
	private static void SocialAuthenticate(bool isValid)
	{
		Debug.Log("SocialAuthenticate isValid:"+isValid);
		if ( isValid )
		{
			AchievementManager.CheckAllObservers();
		}
	}
	
	public static void DumpPlayerPrefs()
	{
		// Only the language key is logged; GetString returns an empty string when the key is
		// missing.
		string[] keys = {"Language"};
		foreach( string key in keys )
		{
			Debug.Log(key+":"+PlayerPrefs.GetString(key));
		}
	}
		
	public static string GetCultureName()
	{
		Debug.Log("Application.systemLanguage :" + Application.systemLanguage);
		// Maps Unity's SystemLanguage to a culture name; unlisted languages, including Unknown,
		// fall back to "en-US".
		switch( Application.systemLanguage )
		{
		case SystemLanguage.Afrikaans:
			return "af-ZA";
        
		case SystemLanguage.Arabic:
			return "ar-SA";
        
		case SystemLanguage.Basque:
			return "eu-ES";
        
		case SystemLanguage.Belarusian:
			return "be-BY";
        
		case SystemLanguage.Bulgarian:
			return "bg-BG";
        
		case SystemLanguage.Catalan:
			return "ca-ES";
        
		case SystemLanguage.Chinese:
			return "zh-CN";
        
		case SystemLanguage.Czech:
			return "cs-CZ";
        
		case SystemLanguage.Danish:
			return "da-DK";
        
		case SystemLanguage.Dutch:
			return "nl-NL";
			
		case SystemLanguage.English:
			return "en-US";
			
		case SystemLanguage.Estonian:
			return "et-EE";
			
		case SystemLanguage.Faroese:
			return "fo-FO";
			
		case SystemLanguage.Finnish:
			return "fi-FI";
			
		case SystemLanguage.French:
			return "fr-FR";
			
		case SystemLanguage.German:
			return "de-DE";
			
		case SystemLanguage.Greek:
			return "el-GR";
			
		case SystemLanguage.Hebrew:
			return "he-IL";
			
		case SystemLanguage.Hungarian:
			return "hu-HU";
			
		case SystemLanguage.Icelandic:
			return "is-IS";
			
		case SystemLanguage.Indonesian:
			return "id-ID";
			
		case SystemLanguage.Italian:
			return "it-IT";
			
		case SystemLanguage.Japanese:
			return "ja-JP";
			
		case SystemLanguage.Korean:
			return "ko-KR";
			
		case SystemLanguage.Latvian:
			return "lv-LV";
			
		case SystemLanguage.Lithuanian:
			return "lt-LT";
			
		case SystemLanguage.Norwegian:
			return "nb-NO";
			
		case SystemLanguage.Polish:
			return "pl-PL";
			
		case SystemLanguage.Portuguese:
			return "pt-PT";
			
		case SystemLanguage.Romanian:
			return "ro-RO";
			
		case SystemLanguage.Russian:
			return "ru-RU";
			
		case SystemLanguage.SerboCroatian:
			return "hr-BA";

		case SystemLanguage.Slovak:
			return "sk-SK";

		case SystemLanguage.Slovenian:
			return "sl-SI";

		case SystemLanguage.Spanish:
			return "es-ES";

		case SystemLanguage.Swedish:
			return "sv-SE";

		case SystemLanguage.Thai:
			return "th-TH";

		case SystemLanguage.Turkish:
			return "tr-TR";

		case SystemLanguage.Ukrainian:
			return "uk-UA";

		case SystemLanguage.Vietnamese:
			return "vi-VN";
			
		default:
			return "en-US";
		}
	}
}
