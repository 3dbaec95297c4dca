using System.Collections.Generic;

/// <summary>
/// Cells are addressed by axial Q,R and may be missing: GetCell can return null, while WalkAxial
/// and WalkAll yield only existing cells. The lineId overload walks the whole line whose axis value
/// stays constant; the other starts at Q,R.
/// </summary>
public interface IHexField
{


    /// <summary>
    /// Tauscht die Tiles oder legt das Tile auf die Zelle falls diese Frei ist.
    /// </summary>
    void SwitchCell(IHexCell sourceCell, IHexCell destCell);

    /// <summary>
    /// Geht über eine Achse hinweg. Es werden nur nicht Null Zellen zurückgegeben.
    /// </summary>
    /// <param name="axial">Angaben zur Achse in der man wandert</param>
    /// <param name="lineId">Wert der konstant bleibt (siehe HexAxial)</param>
    IEnumerable<IHexCell> WalkAxial(HexAxial axial, int lineId);

    /// <summary>
    /// Geht einmal über die Achse hinweg.
    /// </summary>
    /// <param name="axial">Angaben zur Achse in der man wandert</param>
    /// <param name="startQ">Position getrennt wie bei Q,R</param>
    /// <param name="startR">Position getrennt wie bei Q,R</param>
    IEnumerable<IHexCell> WalkAxial(HexAxial axial, int startQ, int startR);
    /// <summary>
    /// Liefert alle Zellen die im Field eingetragen sind.
    /// </summary>

    IEnumerable<IHexCell> WalkAll();

    /// <summary>
    /// Liefert die Zelle zur hex position. Kann Null sein wenn nichts da ist.
    /// </summary>
    /// <param name="q">Q Position wie immer</param>
    /// <param name="r">R Position wie immer</param>
    /// <returns>Zelle an der Position</returns>
    IHexCell GetCell(int q, int r);
}
