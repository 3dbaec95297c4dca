using System;

/// <summary>
/// Language is a two-letter ISO code. SetLanguage reports failure by returning false, so callers
/// should check it. Translate uses the current language, while TranslateWithLanguage applies the
/// given code for that one call only. Keys are upper case.
/// </summary>
public interface ILocalization
{
    /// <summary>
    /// Currently used Language ISO Code with 2 Symbols
    /// </summary>
    String Language { get; }

	/// <summary>
	/// Sets the language.
	/// </summary>
	/// <returns><c>true</c>, if language was set, <c>false</c> otherwise.</returns>
	/// <param name="ident">OS iso code with 2 symbols</param>
	Boolean SetLanguage(String ident);


	/// <summary>
	/// Translate the specified string with DataDefine.
	/// </summary>
	/// <returns>The translated string</returns>
	/// <param name="key">iso code format string with 2 Symbols ! all caps</param>
	/// <param name="args">String format args.</param>
	String Translate(String key, params Object[] args);

	/// <summary>
	/// Translates the string with given ISO code (Language), not with the current setted Language.
	/// </summary>
	/// <returns>The translated string.</returns>
	/// <param name="ident">Ident (Language ISO Code).</param>
	/// <param name="key">Transalte Key.</param>
	/// <param name="args">String Format args.</param>
	String TranslateWithLanguage(String ident, String key, params Object[] args);
}
