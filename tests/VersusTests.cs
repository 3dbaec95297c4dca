using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Versus against the AI: the AI's choice of cell, on the scene's field and tiles in this process.</summary>
public class VersusTests
{
	static readonly Lazy<HexFieldComponent> Built = new Lazy<HexFieldComponent>(() =>
	{
		Scene.Build();
		return Engine.Find(Script.Field + "/Field").GetComponent<HexFieldComponent>();
	});

	/// <summary>Puts a tile on each of the cells, asks the AI where its tile goes, and empties the field.</summary>
	static HexCell Pick(IEnumerable<IHexCell> cells, TieTile others, TieTile aiTile)
	{
		var feed = Engine.Find(Script.Feed).GetComponent<TileFeed>();
		try
		{
			foreach (HexCell cell in cells.ToArray()) cell.TryBind(feed.CreateTile(others));
			return new FieldAnalyserAI(Field, 1, new FieldAnalyser(Field, 2, false)).AnalysePositions(feed.CreateTile(aiTile));
		}
		finally { Built.Value.ClearTiles(); }
	}

	static HexField Field { get { return Built.Value.Field; } }

	[Fact]
	public void FieldAnalyserAIPicksACellThatCompletesALineWhenOneExists()
	{
		// The middle line across has five cells: four 5s, and the AI holds a 5 for the last one
		var line = Field.WalkAxial(HexAxial.I, 2).ToArray();
		Assert.Same(line[3], Pick(line.Where(c => c != line[3]), new TieTile(TieTileType.Tile, 5, 2, 3), new TieTile(TieTileType.Tile, 5, 6, 4)));

		// The last free cell is picked even when its three lines rate it far below -100 (9s, 7s, 8s against 1, 2, 3)
		var center = Field.GetCell(2, 2);
		Assert.Same(center, Pick(Field.WalkAll().Where(c => c != center), new TieTile(TieTileType.Tile, 9, 7, 8), new TieTile(TieTileType.Tile, 1, 2, 3)));
	}
}
