/// <summary>
/// A numbered tile, a joker that counts as any number, or a blocker that breaks every line through
/// its cell. three, four and five are the compiled serializer's names for the same values.
/// </summary>
public enum TieTileType
{
	Tile = 0,
	Joker = 1,
	Blocker = 2,
	three = Tile,
	four = Joker,
	five = Blocker
}
