/// <summary>
/// The game modes. Every value has two names: the game's own (Normal, Puzzle, Progress, Versus)
/// and the wire name the compiled serializer uses (None, Easy, Medium, Hard), so both models write
/// the same numbers. The play-services variant of a mode is its value + 1, and MultiplayerSetup
/// casts its toggle index 0, 1 or 3 to a mode.
/// ToString finds a name by a binary search over the values sorted in declaration order; the
/// order below makes it land on the game's name for every value.
/// </summary>
public enum TakeItEasyMode
{
	None = 0,
	Normal = 0,
	Easy = 1,
	Puzzle = 1,
	Medium = 2,
	Progress = 2,
	Versus = 3,
	Hard = 3
}
