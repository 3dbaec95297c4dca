using System.Linq;
using Xunit;

/// <summary>The start and the classic solo game, through the host.</summary>
public class ClassicTests
{
	[Fact]
	public void HostStartShowsTheMainMenu()
	{
		using (var host = new HostRun().Run("screen"))
		{
			Assert.Equal("Classic", host.Screen("Menus/MainMenu/Classic/Label"));
			Assert.DoesNotContain("Exception", host.Log);
			Assert.Null(host.Screen(Script.Container + "/title"));
		}
	}

	[Fact]
	public void ClassicGameScoresTheFullFieldAsFieldAnalyserDoes()
	{
		using (var host = new HostRun())
		{
			host.Run(Script.StartClassic().Concat(Script.FillField()).Concat(new[] { "wait 5", "screen" }).ToArray());
			var field = new VirtualHexField();
			foreach (var qr in Script.Cells)
			{
				string tile = Script.Cell(qr) + "/Tile(Clone)/lab";
				int[] value = "IJK".Select(axis => int.Parse(host.Screen(tile + axis) ?? "0")).ToArray();
				int[] pos = qr.Trim('[', ']').Split(',').Select(int.Parse).ToArray();
				field.SetCell(new TiePositiondTile(new TieTile(TieTileType.Tile, value[0], value[1], value[2]), pos[0], pos[1], false));
			}
			var analyser = new FieldAnalyser(field, 1, false);
			analyser.Analyse();
			Assert.Equal(analyser.Score[0].score.ToString(), host.Screen(Script.Container + "/scoreDisplay/scoreSingle"));
			Assert.DoesNotContain("Exception", host.Log);

			// The best score is kept and shown by a new start
			host.Run(Script.StartClassic().Concat(new[] { "screen" }).ToArray());
			Assert.Equal(analyser.Score[0].score.ToString(), host.Screen(Script.Container + "/highScore"));
		}
	}

	[Fact]
	public void TileDroppedUnderTheHelpOrOnAnOccupiedCellStaysInTheFeed()
	{
		string drag = "drag " + Script.Feed + " " + Script.Cell("[2,2]");
		// The first drag meets the help's field blocker; after the help and the intro the cell takes the tile
		var script = new[] { "send Start StartClassic", "wait 6", drag, "wait 1", "screen" }.Concat(Script.StartClassic().Skip(2));
		using (var host = new HostRun().Run(script.Concat(new[] { drag, "wait 1", drag, "wait 1", "screen" }).ToArray()))
		{
			Assert.Single(host.Out.Split('\n'), l => l.StartsWith(Script.Cell("[2,2]") + "/Tile(Clone)/labI"));
			Assert.NotNull(host.Screen(Script.Feed + "/cell/Tile(Clone)/labI"));
			// The feed's tile on both screens, the cell's on the last: the second drop placed nothing
			Assert.Equal(3, host.Out.Split('\n').Count(l => l.Contains("Tile(Clone)/labI")));
		}
	}
}
