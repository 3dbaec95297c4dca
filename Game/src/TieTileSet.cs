/*
 * Provides a shuffled draw pile: the constructor copies a fixed table of tile definitions,
 * shuffles it with a randomly seeded generator and pushes the first SetSize tiles onto a stack,
 * and GetNext pops one per call. Clone builds a new set from the source's stack through
 * DotNetExtension.Clone. ReportUsed has nothing to track here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class TieTileSet : IRoundStartState, ITileFeed
{
    static readonly TieTile[] s_tiles = new TieTile[]
        {
            /* row 1 */
            new TieTile(TieTileType.Tile, 1, 2, 3),
            new TieTile(TieTileType.Tile, 1, 2, 4),
            new TieTile(TieTileType.Tile, 1, 2, 8),
            new TieTile(TieTileType.Tile, 1, 6, 3),
            new TieTile(TieTileType.Tile, 1, 6, 4),
            new TieTile(TieTileType.Tile, 1, 6, 8),
            new TieTile(TieTileType.Tile, 1, 7, 3),
            new TieTile(TieTileType.Tile, 1, 7, 4),
            new TieTile(TieTileType.Tile, 1, 7, 8),
            /* row 2 */
            new TieTile(TieTileType.Tile, 5, 2, 3),
            new TieTile(TieTileType.Tile, 5, 2, 4),
            new TieTile(TieTileType.Tile, 5, 2, 8),
            new TieTile(TieTileType.Tile, 5, 6, 3),
            new TieTile(TieTileType.Tile, 5, 6, 4),
            new TieTile(TieTileType.Tile, 5, 6, 8),
            new TieTile(TieTileType.Tile, 5, 7, 3),
            new TieTile(TieTileType.Tile, 5, 7, 4),
            new TieTile(TieTileType.Tile, 5, 7, 8),
            /* row 3 */
            new TieTile(TieTileType.Tile, 9, 2, 3),
            new TieTile(TieTileType.Tile, 9, 2, 4),
            new TieTile(TieTileType.Tile, 9, 2, 8),
            new TieTile(TieTileType.Tile, 9, 6, 3),
            new TieTile(TieTileType.Tile, 9, 6, 4),
            new TieTile(TieTileType.Tile, 9, 6, 8),
            new TieTile(TieTileType.Tile, 9, 7, 3),
            new TieTile(TieTileType.Tile, 9, 7, 4),
            new TieTile(TieTileType.Tile, 9, 7, 8),
        };

    /// <summary>
    /// The table holds 27 entries, so with 19 drawn, 8 shuffled tiles stay out of each pile.
    /// </summary>
    public const int SetSize = 19;

    Stack<TieTile> m_set;

    public int TilesLeft
    {
        get { return m_set.Count; }
    }

    public TieTileSet()
    {
        // The seed comes from Unity's random generator, so sets built in a row get different
        // shuffles.
        System.Random rg = new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        TieTile[] shuffled = new TieTile[s_tiles.Length];
        // The shuffle works on a copy, so the static table keeps its order for later sets.
        DotNetExtension.ArrayCopy(s_tiles, 0, shuffled, 0, s_tiles.Length);
        GameHelper.Shuffle(ref shuffled, rg);
        m_set = new Stack<TieTile>(SetSize);
        int count = (shuffled.Length < SetSize ? shuffled.Length : SetSize);
        for (int i = 0; i < count; i++)
        {
            m_set.Push(shuffled[i]);
        }
    }
    public TieTileSet(TieTileSet set)
    {
        m_set = DotNetExtension.Clone(set.m_set);
    }
    public bool GetNext(out TieTile tile)
    {
        // Pop throws InvalidOperationException on an empty stack, so callers must check TilesLeft;
        // this method never returns false.
        tile = m_set.Pop();
        return true;
    }

    public IRoundStartState Clone()
    {
        return new TieTileSet(this);
    }

    public void ReportUsed(TieTile tile)
    {
    }
}
