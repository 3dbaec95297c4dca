using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The board in this process: the line model, the field component, the feed, tiles and the AI's pick.</summary>
public class FieldTests : IDisposable
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;

	readonly TakeItEasyMode m_mode = FieldAnalyser.Mode;
	readonly GameObject m_root = new GameObject("FieldTests");
	readonly GameObject m_tile;
	readonly HexFieldComponent m_field;
	readonly TileFeed m_feed;

	/// <summary>A drag system over a field of the 19 cells, a feed cell with its feed and a tile blueprint.</summary>
	public FieldTests()
	{
		FieldAnalyser.Mode = TakeItEasyMode.Normal;
		m_root.AddComponent<UIDragSystem>().UnboundTileContainer = Script.Child(m_root, "Unbound").transform;
		m_tile = Script.Child(m_root, "Tile");
		var tile = m_tile.AddComponent<HexTile>();
		m_tile.AddComponent<UIDragItem>();
		foreach (var f in typeof(HexTile).GetFields(Flags).Where(f => f.IsDefined(typeof(SerializeField), false) && typeof(Component).IsAssignableFrom(f.FieldType)))
			f.SetValue(tile, f.FieldType == typeof(Transform) ? Script.Child(m_tile, f.Name).transform : Script.Child(m_tile, f.Name).AddComponent(f.FieldType));

		var fieldObject = Script.Child(m_root, "Field");
		fieldObject.SetActive(false);
		m_field = fieldObject.AddComponent<HexFieldComponent>();
		var cells = Script.Child(fieldObject, "Cells");
		Script.Set(m_field, "m_cellRoot", cells.transform);
		foreach (var line in TieConstants.TieFieldConfig.Split('\n'))
		{
			var qr = line.Split(';').Select(int.Parse).ToArray();
			Cell(Script.Child(cells, "Cell"), qr[0], qr[1]);
		}
		fieldObject.SetActive(true);

		var feedCell = Cell(Script.Child(m_root, "Feed"), -1, -1);
		m_feed = feedCell.gameObject.AddComponent<TileFeed>();
		Script.Set(m_feed, "m_cell", feedCell);
		Script.Set(m_feed, "m_tileBlueprint", m_tile);
	}

	public void Dispose()
	{
		FieldAnalyser.Mode = m_mode;
		UnityEngine.Object.DestroyImmediate(m_root);
	}

	static HexCell Cell(GameObject go, int q, int r)
	{
		var cell = go.AddComponent<HexCell>();
		cell.Q = q;
		cell.R = r;
		go.AddComponent<UIDropSlot>();
		return cell;
	}

	HexCell At(int q, int r) { return (HexCell)m_field.Field.GetCell(q, r); }

	[Fact]
	public void LineConfigWithABlankLineOrFewerLinesInitializesTheLines()
	{
		var cells = TieConstants.TieFieldConfig.Split('\n').Select(l => l.Split(';').Select(int.Parse).ToArray())
			.Select(qr => (IHexCell)new TiePositiondTile(new TieTile(), qr[0], qr[1], false)).ToArray();
		var field = new HexField();
		field.InitializeField(cells, 4, 4);

		// A trailing newline and a blank line
		field.InitializeLines(TieConstants.TieLineConfig.Replace("I;4;1\r\n", "I;4;1\r\n\r\n") + "\r\n");
		Assert.Equal(5, field.GetLineLenght(0, 2));
		Assert.Equal(3, field.GetLineLenght(2, 4));

		// One line for each axis: the missing lines hold no cells
		field.InitializeLines("I;2;0\nJ;0;3\nK;0;1");
		Assert.Equal(5, field.GetLineLenght(1, 0));
		Assert.Empty(field.WalkAxial(HexAxial.K, 3));
	}

	[Fact]
	public void RespawnedCellsAloneMakeTheField()
	{
		var blueprint = Script.Child(m_root, "CellBlueprint");
		Cell(blueprint, 0, 0);
		Script.Set(m_field, "m_cellBluePrint", blueprint);

		// The 19 cells of the constructor are under the root: they go, the 19 spawned ones make the field
		m_field.SpawnCells();
		Assert.Equal(19, m_field.ListCells().Count());
		Engine.RunFrame();
	}

	[Fact]
	public void RestoredFixedTilesCannotBePickedUp()
	{
		// A puzzle state restored into the empty field: its fixed tile stays put
		FieldAnalyser.Mode = TakeItEasyMode.Puzzle;
		var state = new TieContainerState();
		state.Field = new[] { new TiePositiondTile(new TieTile(TieTileType.Tile, 5, 6, 4), 2, 2, true) }.ToList();
		m_field.FillFromContainerState(state, m_feed, false);

		var cell = At(2, 2);
		Assert.True(cell.IsFixed);
		Assert.False(cell.TileAllowDragDrop);
		Assert.False(cell.GetComponent<UIDropSlot>().AllowPickUp);
	}

	[Fact]
	public void FeedResetRemovesTheTileItHandedOutWhileItIsDragged()
	{
		var set = new TieRoundSet();
		set.Feed.Add(new TieTile(TieTileType.Tile, 1, 2, 3));
		m_feed.FillFromSet(set, 0);
		var tile = m_feed.LastTile.gameObject;
		m_feed.LastTile.UnBind();

		m_feed.Reset();
		Engine.RunFrame();
		Assert.True(tile == null);
	}

	[Fact]
	public void GreyedBarShowsItsColourWhenTheTileIsDroppedWhereTheLineIsValid()
	{
		var tile = m_feed.CreateTile(new TieTile(TieTileType.Tile, 5, 6, 4));
		At(2, 2).TryBind(tile);
		tile.SetAxialEffect(HexAxial.I, 5, false, false);
		tile.UnBind();
		At(2, 3).TryBind(tile);
		tile.SetAxialEffect(HexAxial.I, 5, true, false);

		var bar = (UISprite)typeof(HexTile).GetField("m_barI", Flags).GetValue(tile);
		Assert.Equal(HexTile.GetBarColor(5).ToString(), bar.color.ToString());
	}

	[Fact]
	public void AIPrefersALiveLineToOneAMismatchedTileHasKilled()
	{
		// Blockers everywhere but on two free cells and four tiles. The middle I line holds three 9s,
		// a blocker and the free cell (2,4): dead, it can never score. The free cell (0,1) finishes the line
		// (0,1), (1,0), (2,0) of the AI tile's 1 in J. All other lines through the two free cells hold blockers.
		var blocker = new TieTile(TieTileType.Blocker, 0, 0, 0);
		foreach (HexCell cell in m_field.Field.WalkAll().ToArray())
		{
			int q = cell.Q, r = cell.R;
			if ((q == 2 && r == 4) || (q == 0 && r == 1)) continue;
			var data = q == 2 && r == 0 ? new TieTile(TieTileType.Tile, 9, 1, 2)
				: q == 2 && r < 3 ? new TieTile(TieTileType.Tile, 9, 5, 3)
				: q == 1 && r == 0 ? new TieTile(TieTileType.Tile, 5, 1, 3)
				: blocker;
			cell.TryBind(m_feed.CreateTile(data));
		}

		var ai = new FieldAnalyserAI(m_field.Field, 1, new FieldAnalyser(m_field.Field, 1, false));
		Assert.Same(At(0, 1), ai.AnalysePositions(m_feed.CreateTile(new TieTile(TieTileType.Tile, 9, 1, 1))));
	}
}
