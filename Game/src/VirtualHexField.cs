/*
 * Builds an off-screen HexField from the layout text in TieConstants and forwards the IHexField
 * calls to it. PuzzleLoader places and swaps tiles here, then copies the occupied cells into a
 * TieRoundSet with SaveField.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VirtualHexField : IHexField
{
    HexField m_field;

    public VirtualHexField()
    {
        m_field = new HexField();

        InitializeField();
    }

    #region properties

    public HexField HexField
    {
        get { return m_field; }
    }

    #endregion properties

    #region methods

    public void InitializeField()
    {
        List<IHexCell> cells = new List<IHexCell>();

        int sizeX = 0;
        int sizeY = 0;

        // Splitting on '\n' leaves a trailing '\r' on all but the last line; int.Parse accepts it
        // as trailing white space.
        string[] config = TieConstants.TieFieldConfig.Split('\n');

        foreach (string line in config)
        {
            int q, r;
            string[] spl = line.Split(';');

            q = int.Parse(spl[0]);
            r = int.Parse(spl[1]);

            // sizeX and sizeY end as the largest q and r seen, 4 and 4 for this layout, rather
            // than counts.
            sizeX = sizeX > q ? sizeX : q;
            sizeY = sizeY > r ? sizeY : r;

            // Every layout cell starts with an empty TieTile at its coordinates and not fixed.
            cells.Add(new TiePositiondTile(new TieTile(), q, r, false));
        }

        m_field.InitializeField(cells, sizeX, sizeY);
        m_field.InitializeLines(TieConstants.TieLineConfig);
    }

    public void SetCell(TiePositiondTile posTile)
    {
        m_field.SetCell(posTile);
    }

    /// <summary>
    /// Replaces the round set's field list with the bound cells that are TiePositiondTile, in
    /// WalkAll order, and returns the same set.
    /// </summary>
    public TieRoundSet SaveField(TieRoundSet set)
    {
        set.Field.Clear();
        foreach (IHexCell c in m_field.WalkAll())
        {
            if (c.IsBound && c is TiePositiondTile)
            {
                set.Field.Add((TiePositiondTile)c);
            }
        }
        return set;
    }
    #endregion methods

    #region IHexField implemenation

    public void SwitchCell(IHexCell sourceCell, IHexCell destCell)
    {
        m_field.SwitchCell(sourceCell, destCell);
    }

    public IEnumerable<IHexCell> WalkAxial(HexAxial axial, int lineId)
    {
        return m_field.WalkAxial(axial, lineId);
    }


    public IEnumerable<IHexCell> WalkAxial(HexAxial axial, int startQ, int startR)
    {
        return m_field.WalkAxial(axial, startQ, startR);
    }

    public IEnumerable<IHexCell> WalkAll()
    {
        return m_field.WalkAll();
    }

    public IHexCell GetCell(int q, int r)
    {
        return m_field.GetCell(q, r);
    }

    #endregion IHexField implemenation
}
