/// <summary>
/// Schnittstelle für IHexTiles. Es sollte immer über IHexTile gearbeitet werden.
/// </summary>
public interface IHexTile
{

    /// <summary>
    /// Liefert den typ des Tiles zurück. (Steuerung)
    /// </summary>
    TieTileType Type { get; }

    /// <summary>
    /// Liefert den Tick des Dropvorgangs zurück.
    /// </summary>
    int DropTick { get; }

    /// <summary>
    /// Eckpunkt des Tiles die nach links zeigt!
    /// </summary>
    int I { get; }

    /// <summary>
    /// Eckpunkt des Tiles die nach rechts zeigt!
    /// </summary>
    int J { get; }

    /// <summary>
    /// Eckpunkt des Tiles die nach oben zeigt!
    /// </summary>
    int K { get; }
	
	/// <summary>
	/// Unlike the other members this is settable, so a tile's data can be replaced later.
	/// </summary>
	TieTile TileData { get; set; }

    /// <summary>
    /// animate defaults to false, so callers must opt in to animated changes.
    /// </summary>
    void SetAxialEffect(HexAxial axial, int color, bool newIsValid, bool newIsSolved, bool animate = false);
}
