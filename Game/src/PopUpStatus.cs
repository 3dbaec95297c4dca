/// <summary>
/// The answer a popup or alert hands to its callback: its positive or its negative button.
/// </summary>
public enum PopUpStatus
{
	Positive,
	Negative
}
