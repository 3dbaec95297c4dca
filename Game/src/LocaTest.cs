/*
 * Logs the translations of a fixed list of keys in four languages through the localization
 * service, then switches back to the language active before.
 */
using UnityEngine;

public class LocaTest : MonoBehaviour
{

	private void Start ()
	{
		TestLoca(Services.Localization);
	}
	
	void TestLoca(ILocalization loca)
	{
		string s = loca.Language;
		string[] LANG = { "en-US", "de-DE", "ja-JP", "ch-CN"};
		string[] KEY = { "test"
			, "MENU_SinglePlayer"
			, "MENU_MoreGames"
			, "MENU_Multiplayer"
			, "MENU_News"
			, "MENU_Settings"
			, "MENU_Reward"
			, "HELP_PuzzleScoreColors"
			, "HELP_PuzzleLinesColors"
			, "TIP_REWARD_INTRO"
			, "TIP_REWARD_PRIZES"
		};
		
		foreach( string l in LANG )
		{
			loca.SetLanguage(l);
			Debug.Log("Test Language:"+l);
			foreach( string k in KEY )
			{
				Debug.Log(k+":"+loca.Translate(k));
			}
		}
		
		// Restoring matters because the NGUI provider's SetLanguage also writes the choice to
		// PlayerPrefs.
		loca.SetLanguage(s);
	}
}
