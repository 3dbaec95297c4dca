/// <summary>
/// Severity of a DebugUtil log message, in rising order.
/// </summary>
public enum LogLevel
{
	Info,
	Warning,
	Error
}
