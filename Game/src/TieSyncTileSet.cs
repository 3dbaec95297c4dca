/*
 * Lets several clones of one tile feed draw the same tile sequence. All clones share one Sync
 * around a single TieTileSet, each under its own ident from Use. Each clone receives the current
 * tile once, and only after every registered clone has reported it used does the next GetNext draw
 * a fresh tile from the underlying set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// This is a tile set sync that is shared between many processings over different server roundtrips
public class TieSyncTileSet : IRoundStartState, ITileFeed
{
    // lowlevel interface to shared state
    class Sync
    {
        TieTileSet m_set;
        int m_usage;
        TieTile m_tile;
        List<int> m_recived = new List<int>();
        List<int> m_reported = new List<int>();

        public Sync(TieTileSet set)
        {
            m_set = set;
            // The first tile is drawn as soon as the Sync is built, so it is already out of the
            // set's count.
            m_set.GetNext(out m_tile);
        }

        public int TilesLeft
        {
            get { 
                // The current tile counts as still left while any clone has not reported it: 10 in
                // the set, 2 users and 1 report give 11.
                int left = m_set.TilesLeft;
                if (m_reported.Count < m_usage)
                {
                    left++;
                }
                return left; 
            }
        }
        public int Use()
        {
            // Returns the next ident, starting at 0, and raises the number of reports needed
            // before the next draw.
            return m_usage++;
        }
        public bool GetNext(int ident, out TieTile tile)
        {
            // only per ident returns
            if (m_reported.Count >= m_usage)
            {
                // reset
                m_set.GetNext(out m_tile);
                m_recived.Clear();
                m_reported.Clear();
            }
            // A second request from the same ident before the next draw returns false with a new,
            // empty tile.
            if (m_recived.Contains(ident) == false)
            {
                m_recived.Add(ident);
                tile = m_tile;
                return true;
            }
            tile = new TieTile();
            return false;
        }

        public void ReportUsed(int ident)
        {
            if (m_reported.Contains(ident) == false)
            {
                m_reported.Add(ident);
            }
        }
    }

    Sync m_sync;
    int m_ident;
    TieTile m_lastTile;

    public int TilesLeft
    {
        get { return m_sync.TilesLeft; }
    }

    public TieSyncTileSet(TieTileSet set)
    {
        m_sync = new Sync(set);
        m_ident = m_sync.Use();
    }
    /// <summary>
    /// Clones share the Sync, so each new clone adds one more report needed before the next tile.
    /// </summary>
    private TieSyncTileSet(TieSyncTileSet sync)
    {
        m_sync = sync.m_sync;
        m_ident = m_sync.Use();
    }
    public bool GetNext(out TieTile tile)
    {
        bool next = m_sync.GetNext(m_ident, out m_lastTile);
        tile = m_lastTile;
        return next;
    }

    public IRoundStartState Clone()
    {
        return new TieSyncTileSet(this);
    }

    public void ReportUsed(TieTile tile)
    {
        // Only the tile this clone last received counts, so reporting any other tile does not
        // advance the shared sequence.
        if (tile.Equals(m_lastTile))
        {
            m_sync.ReportUsed(m_ident);
        }
    }
}
