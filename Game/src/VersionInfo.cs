/// <summary>
/// The game's version for display, taken from the version of the game's assembly.
/// </summary>
public static class VersionInfo
{
	public static string VersionString
	{
		get { return typeof(VersionInfo).Assembly.GetName().Version.ToString(); }
	}
}
