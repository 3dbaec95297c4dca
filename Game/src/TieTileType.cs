/// <summary>
/// A numbered tile, a joker that counts as any number, or a blocker that breaks every line through
/// its cell.
/// </summary>
public enum TieTileType
{
	Tile = 0,
	Joker = 1,
	Blocker = 2
}
