/// <summary>
/// The game modes. The play-services variant of a mode is its value + 1, and MultiplayerSetup
/// casts its toggle index 0, 1 or 3 to a mode.
/// </summary>
public enum TakeItEasyMode
{
	Normal = 0,
	Puzzle = 1,
	Progress = 2,
	Versus = 3
}
