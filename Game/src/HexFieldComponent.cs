/*
 * Builds and manages the board of hexagonal cells under one root transform, and the HexField model
 * that holds them. Awake registers cells already in the scene. SpawnCells rebuilds them from a
 * "q;r" line list and lays them out in offset columns. Other methods fill the board from saved
 * sets or container states, write it back, clear tiles and place tiles at random or by the AI. In
 * Neighbour drop mode, the "OnCellBound" messages sent by cells decide which cells accept drops,
 * so only cells next to a bound tile stay open.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexFieldComponent : MonoBehaviour
{
    /// <summary>
    /// The cell height is 1, the side is 1/sqrt(3) ≈ 0.577 and the column step is 1.5 sides ≈
    /// 0.866. Column steps therefore fit hexagons that share vertical edges.
    /// </summary>
    private static readonly float SQUERE_ROOT_3 = Mathf.Sqrt(3);
    private static readonly float CELL_H = 1f;
    private static readonly float CELL_S = CELL_H / SQUERE_ROOT_3;
    private static readonly float CELL_WIDTH = CELL_S * 1.5f;

    [SerializeField]
    private Transform       m_cellRoot;
    [SerializeField]
    private GameObject      m_cellBluePrint;

    [SerializeField]
    private float m_spaceBetweenTiles = 256;
    /// <summary>
    /// The sizes only centre the layout in GetLocalPos. They do not limit which cells exist.
    /// </summary>
    [SerializeField]
    private int m_cellQSize = 5;
    [SerializeField]
    private int m_cellRSize = 5;
    private HexField m_field;
    private List<HexCell> m_cells;

    private TieDropMode m_dropMode;
    private bool m_neighbourFirstBind;

    public HexField Field { get { return m_field; } }

    void Awake()
    {
        m_field = new HexField();
        int maxq;
        int maxR;
        CollectCells(out maxq, out maxR);
        m_field.InitializeField(ListCells(), maxq, maxR);

        // Lines are set up only after the field knows its cells and bounds.
        m_field.InitializeLines(TieConstants.TieLineConfig);
    }

    /// <summary>
    /// Reports one more than the largest Q and R found, so indices 0..4 give 5. An empty root gives
    /// 1 and 1, and negative indices never lower the result below 1.
    /// </summary>
    public void CollectCells(out int maxQ, out int maxR)
    {
        m_cells = new List<HexCell>();
        maxQ = 0;
        maxR = 0;
        foreach (HexCell cell in m_cellRoot.GetComponentsInChildren<HexCell>())
        {
            m_cells.Add(cell);
            maxQ = maxQ > cell.Q ? maxQ : cell.Q;
            maxR = maxR > cell.R ? maxR : cell.R;
        }
        maxQ = maxQ + 1;
        maxR = maxR + 1;
    }


    /// <summary>
    /// Any existing cells are destroyed first, then one cell is made per configuration line, and
    /// the field model is rebuilt from what is under the root.
    /// </summary>
    public void SpawnCells()
    {
        if (m_cells != null || m_cellRoot.childCount > 0)
        {
            ClearField();
        }

        string[] cellData = TieConstants.TieFieldConfig.Split('\n');

        foreach (string cell in cellData)
        {
            int q, r;
            SpawnCell(cell, out q, out r);
        }

        int maxQ, maxR;
        CollectCells(out maxQ, out maxR);
        m_field = new HexField();
        m_field.InitializeField(ListCells(), maxQ, maxR);
    }

    public IEnumerable<IHexCell> ListCells()
    {
        foreach (HexCell cell in m_cells)
        {
            yield return cell;
        }
    }

    HexCell SpawnCell(string info, out int q, out int r)
    {
        // Each line must hold two integers separated by ';'. int.Parse throws on anything else,
        // including an empty line.
        string[] pos = info.Split(';');
        q = int.Parse(pos[0]);
        r = int.Parse(pos[1]);
        return SpawnCell(q, r);

    }

    HexCell SpawnCell(int q, int r)
    {
        GameObject go = Instantiate(m_cellBluePrint) as GameObject;
        go.name = "Cell [" + q + "," + r + "]";
        Transform trans = go.transform;
        trans.parent = m_cellRoot;
        trans.localPosition = GetLocalPos(q, r);
        trans.localScale = Vector3.one;

        HexCell newCell = go.GetComponent<HexCell>();
        newCell.Q = q;
        newCell.R = r;

        return newCell;
    }

    /// <summary>
    /// Odd columns move down half a cell, and the grid is centred on the root. For q=1, r=0 and
    /// size 5: x = 0.866 − 2·0.866 = −0.866 and y = 0.5 − 2 = −1.5. The result is (−221.7, 384, 0)
    /// after flipping y and scaling by 256. For a negative odd q, q % 2 is −1, so no half-cell
    /// offset is added.
    /// </summary>
    Vector3 GetLocalPos(int q, int r)
    {
        float x = q * CELL_WIDTH;
        float y = r + (q % 2 == 1 ? 0.5f : 0f);

        x -= ((m_cellQSize - 1) / 2f) * CELL_WIDTH;
        y -= ((m_cellRSize - 1) / 2f);
        return new Vector3(x, -y, 0f) * m_spaceBetweenTiles;
    }

    public void ClearField()
    {
        if (m_cells != null)
        {
            foreach (HexCell cell in m_cells)
            {
                if (cell != null)
                {
                    if (Application.isPlaying)
                        Destroy(cell.gameObject);
                    else
                        DestroyImmediate(cell.gameObject);
                }
            }
        }
        // Second pass catches cells under the root that are missing from m_cells, e.g. after a
        // scene reload in the editor, and takes every cell off the root, so cells that Destroy
        // removes only at the end of the frame are not collected again.
        foreach (HexCell cell in m_cellRoot.GetComponentsInChildren<HexCell>())
        {
            cell.transform.parent = null;
            if (Application.isPlaying)
                Destroy(cell.gameObject);
            else
                DestroyImmediate(cell.gameObject);
        }
        m_cells = null;
    }

    /// <summary>
    /// Removes tiles but keeps cells. Each Clear also resets drop permission and the fixed flag.
    /// </summary>
    public void ClearTiles()
    {
        foreach (HexCell cell in m_cells)
        {
            if (cell != null)
            {
                cell.Clear();
            }
        }
    }

	public void AnimateTiles(bool relative, float maxtime, bool reverse = false)
	{
		foreach (HexCell cell in m_cells)
		{
            if (cell != null) {
				// A scale of zero is avoided by using a tiny value, so animations run between
				// almost-invisible and full size. reverse swaps the two.
				float startingFormatScale 	= reverse? 1.0f : 0.000001f;
				float endingFormatScale 	= reverse ? 0.000001f : 1.0f;
				cell.IntroFadeInOut(relative, startingFormatScale, endingFormatScale);
			}
		}
	}

	/// <summary>
	/// Only unbound cells whose drop is allowed are candidates. At least one must exist: with none,
	/// Random.Range(0, 0) returns 0 and indexing the empty list throws.
	/// </summary>
	public void PlaceTileRandom( HexTile tile )
	{
		List<HexCell>	emptyCells = new List<HexCell>();
		foreach( HexCell cell in m_cells )
		{
			if( cell != null && !cell.IsBound && cell.AllowDrop )
			{
				emptyCells.Add( cell );
			}
		}
		
		HexCell		dstCell	= emptyCells[ Random.Range( 0, emptyCells.Count ) ];
		dstCell.TryBind( tile );
	}


	public void PlaceTileAI( HexTile tile, FieldAnalyser analyser )
	{
		List<HexCell> emptyCells = new List<HexCell>();
		foreach( HexCell cell in m_cells )
		{
			if( cell != null && !cell.IsBound )
			{
				emptyCells.Add( cell );
			}
		}

		// The destination is chosen by FieldAnalyserAI over the current field model.
		FieldAnalyserAI aiAnalyser	= new FieldAnalyserAI(m_field, 1, analyser );
		HexCell dstCell			= aiAnalyser.AnalysePositions( tile );

		dstCell.TryBind( tile );
	}

	public void FillFromSet( TieRoundSet set, TileFeed feed )
	{
		foreach( TiePositiondTile tile in set.Field )
		{
			// The cast relies on every cell in the field coming from this component.
			HexCell cell	= (HexCell)Field.GetCell( tile.Q, tile.R );
			cell.IsFixed	= tile.IsFixed;

            // An occupied cell keeps its tile object and only gets new tile data. Only empty cells
            // get a tile made by the feed.
            if (cell.IsBound)
            {
                cell.Tile.TileData = tile.Tile;
            }
            else
            {
                HexTile t = feed.CreateTile( tile.Tile );
                cell.TryBind(t);
                
            }
		}
	}

	/// <summary>
	/// As in FillFromSet, IsFixed is applied before binding, so the bind sees the fixed flag.
	/// </summary>
	public void FillFromContainerState( TieContainerState state, TileFeed feed, bool animate )
	{
        if (state.Field == null)
            return;

        foreach (TiePositiondTile tile in state.Field)
        {
            HexCell cell = (HexCell)Field.GetCell(tile.Q, tile.R);
            cell.IsFixed = tile.IsFixed;
            if (cell.IsBound)
            {
                cell.Tile.TileData = tile.Tile;
            }
            else
            {
                HexTile t = feed.CreateTile(tile.Tile);
                cell.TryBind(t);
                if (animate)
                    feed.SpawnAnim(t);
            }
        }
	}
    
    /// <summary>
    /// Only bound cells are written, in m_cells order, and the list replaces the state's previous
    /// Field.
    /// </summary>
    public void WriteToContainerState(TieContainerState state)
    {
        List<TiePositiondTile> field = new List<TiePositiondTile>();

        foreach (HexCell cell in m_cells)
        {
            if (cell.IsBound)
            {
                TiePositiondTile cellData = new TiePositiondTile(cell.Tile.TileData, cell.Q, cell.R, cell.IsFixed);
                field.Add(cellData);
            }
        }
        state.Field = field;
    }

    /// <summary>
    /// In Neighbour mode an empty board opens every cell and arms the first-bind flag. Otherwise
    /// every cell is closed and then the neighbours of each bound cell are reopened. In other modes
    /// the mode is only stored and cell permissions stay as they are.
    /// </summary>
    public void SetDropMode(TieDropMode mode)
    {
        m_dropMode = mode;
        bool anyTileSet = false;
        foreach (IHexCell cell in m_field.WalkAll())
        {
            if (cell.IsBound)
            {
                anyTileSet = true;
                break;
            }
        }
        foreach (IHexCell cell in m_field.WalkAll())
        {
            if (mode == TieDropMode.Neighbour)
            {
                m_neighbourFirstBind = !anyTileSet;
                cell.AllowDrop = !anyTileSet;
            }
        }
        if (m_dropMode == TieDropMode.Neighbour)
        {
            foreach (IHexCell cell in m_field.WalkAll())
            {
                if (cell.IsBound)
                {
                    SetDropOnNigbours(cell, true);
                }
            }
        }
    }

    /// <summary>
    /// Runs when the cells' "OnCellBound" message reaches this component, both after a bind and
    /// after a tile is lost. The first bind on an empty board recomputes everything; after that,
    /// only the neighbours of the reporting cell are opened.
    /// </summary>
    void OnCellBound(HexCell cell)
    {
        if (m_dropMode == TieDropMode.Neighbour)
        {
            if (m_neighbourFirstBind)
            {
                SetDropMode(TieDropMode.Neighbour);
            }
            else
            {
                SetDropOnNigbours(cell, true);
            }
        }
    }

    /// <summary>
    /// Setting AllowDrop on a HexCell also switches its background sprite.
    /// </summary>
    void SetDropOnNigbours(IHexCell cell, bool allowDrop)
    {
        foreach (IHexCell neighbour in m_field.WalkNeighbour(cell.Q, cell.R))
        {
            neighbour.AllowDrop = allowDrop;
        }
    }
}
