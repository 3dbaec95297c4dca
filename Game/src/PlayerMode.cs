/// <summary>
/// Who plays a match: one player, several players, or one player against the AI.
/// </summary>
public enum PlayerMode
{
	SinglePlayer = 0,
	Multiplayer = 1,
	SinglePlayerVsAi = 2
}
