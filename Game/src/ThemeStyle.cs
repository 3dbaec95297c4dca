/// <summary>
/// A text or widget style of a Theme. The value indexes Theme's style arrays, so every array needs
/// one entry per style.
/// </summary>
public enum ThemeStyle
{
	Default = 0,
	Title = 1,
	Text = 2,
	Button = 3
}
