/// <summary>
/// Contract for switching language and translating keys with optional format arguments.
/// </summary>
public interface ILocalization
{
	string Language{ get; }
	
	bool SetLanguage(string ident);
	
	string Translate(string key, params object[] args);
	
	string TranslateWithLanguage(string ident, string key, params object[] args);
}
