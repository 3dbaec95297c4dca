/// <summary>
/// Where a tile may be dropped: on any free cell (Normal), or only next to a tile already on the
/// board (Neighbour). Free and Fixed are the compiled serializer's names for the same values.
/// </summary>
public enum TieDropMode
{
	Normal = 0,
	Neighbour = 1,
	Free = Normal,
	Fixed = Neighbour
}
