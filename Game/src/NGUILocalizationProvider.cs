/*
 * Adapts NGUI's static Localization to the localization interface and keeps the chosen language
 * under the "Language" PlayerPrefs key, which Services reads at startup.
 */
using UnityEngine;

public class NGUILocalizationProvider: ILocalization
{	
    public string Language 
    { 
        get 
        { 
            return Localization.language;
        } 
    }
    
	public bool SetLanguage(string ident)
	{
		PlayerPrefs.SetString("Language", ident);
		Localization.language = ident;
		return true;
	}
	
    public string Translate(string key, params object[] args)
	{
		// Without arguments, text is returned as is, so braces in it never reach string.Format.
		if ( args==null || args.Length <= 0 )
			return Localization.Get(key);
		return string.Format( Localization.Get(key), args);
	}
	
	public string TranslateWithLanguage(string ident, string key, params object[] args)
	{
		string[] v;
		if ( Localization.dictionary.TryGetValue(key, out v) )
		{
			string[] langs = Localization.knownLanguages;
			// The key's value array is indexed by ident's position in knownLanguages; an unknown
			// key or language returns the key itself.
			int index = -1;
			for ( int i=0; i<langs.Length; i++)
			{
				if ( langs[i]==ident )
				{
					index = i;
					break;
				}
			}
			if ( index>=0 )
			{
				string vl = v[index];
				if ( args==null || args.Length <= 0 )
					return vl;
				return string.Format(vl, args);
			}
		}
		return key;
	}
}
