/*
 * Holds the positioned tiles used as round start state; IsFilled turns true after the first tile
 * is added. A clone gets its own list with the same tiles, so tiles added to one copy do not show
 * up in the other.
 */
using System.Collections.Generic;

public class TieFieldSet : IRoundStartState
{
    List<TiePositiondTile> m_tiles = new List<TiePositiondTile>();

    public bool IsFilled
    {
        get { return m_tiles.Count > 0; }
    }

    public IEnumerable<TiePositiondTile> Tiles
    {
        get { return m_tiles; }
    }

    public IRoundStartState Clone()
    {
        return new TieFieldSet(this);
    }

    public void AddPositionTile(TiePositiondTile tile)
    {
        m_tiles.Add(tile);
    }

    public TieFieldSet()
    {
    }
    public TieFieldSet(TieFieldSet set)
    {
        m_tiles = new List<TiePositiondTile>(set.m_tiles);
    }
};
