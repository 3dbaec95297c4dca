/// <summary>
/// Where a tile may be dropped: on any free cell (Normal), or only next to a tile already on the
/// board (Neighbour).
/// </summary>
public enum TieDropMode
{
	Normal = 0,
	Neighbour = 1
}
