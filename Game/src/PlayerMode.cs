/// <summary>
/// Who plays a match: one player, several players, or one player against the AI. Local, Network
/// and AI are the compiled serializer's names for the same values.
/// </summary>
public enum PlayerMode
{
	SinglePlayer = 0,
	Multiplayer = 1,
	SinglePlayerVsAi = 2,
	Local = SinglePlayer,
	Network = Multiplayer,
	AI = SinglePlayerVsAi
}
