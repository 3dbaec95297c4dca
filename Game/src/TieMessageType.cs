/// <summary>
/// The first byte of every multiplayer message. The numbers start at 1: the packet captured in
/// TestProtocoll.DecodePackage begins with 05 and carries a container state.
/// </summary>
public enum TieMessageType
{
	AnnounceHost = 1,
	MatchStart = 2,
	RoundSetup = 3,
	RoundStart = 4,
	ContainerStateUpdate = 5,
	RoundEnd = 6,
	MatchEnd = 7
}
