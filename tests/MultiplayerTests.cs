using System.Linq;
using Xunit;

/// <summary>Local multiplayer on one device, through the host.</summary>
public class MultiplayerTests
{
	const string Other = "Fields/GameGUI/Container(Clone)";

	[Fact]
	public void TwoFieldClassicMatchGivesBothFieldsTheSameTiles()
	{
		using (var host = new HostRun())
		{
			// Field 1 fills the cells in order, field 2 from the sixth cell on
			var shifted = Script.Cells.Skip(5).Concat(Script.Cells.Take(5)).ToArray();
			host.Run(new[] { "menu Menus/MultiplayerSetup", "wait 2", "send Menus/MultiplayerSetup PlayLocal", "wait 8" }
				.Concat(Script.Cells.SelectMany((c, i) => new[] {
					"drag " + Script.Feed + " " + Script.Cell(c),
					"drag " + Other + "/FieldScaleRoot/Feed " + Script.Cell(shifted[i]).Replace(Script.Container, Other), "wait 0.5" }))
				.Concat(new[] { "wait 5", "screen" }).ToArray());
			var tiles = new[] { Script.Container, Other }.Select(field => Script.Cells.Select(c =>
				string.Concat("IJK".Select(axis => host.Screen(Script.Cell(c).Replace(Script.Container, field) + "/Tile(Clone)/lab" + axis))))
				.OrderBy(t => t).ToArray()).ToArray();
			Assert.Equal(19, tiles[0].Count(t => t.Length == 3));
			Assert.Equal(tiles[0], tiles[1]);

			int[] scores = new[] { 0, 1 }.Select(p => int.Parse(host.Screen(Script.Container + "/scoreDisplay/sessionDisplay/playerDisplays" + p + "/round0"))).ToArray();
			Assert.NotEqual(scores[0], scores[1]);
			Assert.Equal(scores[0] > scores[1] ? "You win!" : "You lose!", host.Screen(Script.Container + "/scoreDisplay/scoreTopic"));
			// The match is over: the next-round box and its label are hidden
			Assert.DoesNotContain("/nextRoundText: ", host.Out);
			Assert.DoesNotContain("Exception", host.Log);
		}
	}
}
