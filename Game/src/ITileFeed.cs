/// <summary>
/// A source of tiles for a feed: TilesLeft counts what is still to come, GetNext hands out the next
/// tile (false when none is on offer), ReportUsed tells the source that a tile was placed.
/// </summary>
public interface ITileFeed
{
	int TilesLeft { get; }

	bool GetNext(out TieTile tile);

	void ReportUsed(TieTile tile);
}
