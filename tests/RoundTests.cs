using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Rounds: the puzzle loader's tiles, the round set's tile types, the score panel's next step, the timed placement.</summary>
public class RoundTests
{
	static RoundTests() { Script.UseResourcesBesideTests(); }

	[Fact]
	public void PuzzleLoaderTestsAPlacedPuzzleAndDrawsNoListedTileAgain()
	{
		// Testing a puzzle whose tiles are placed parses it without a field
		new PuzzleLoader().TestPuzzle("puzzle_1");

		// Eighteen tiles listed without a cell: the one drawn to make nineteen is none of them
		var listed = Enumerable.Range(0, 18).Select(i => "<tile>" + "159"[i / 9] + "267"[i / 3 % 3] + "834"[i % 3] + "</tile>");
		Engine.RegisterResource("round_tests_listed", new TextAsset("<puzzle><goals><scoregoal score=\"1\"/></goals><tiles place=\"false\">"
			+ string.Concat(listed) + "</tiles></puzzle>"));
		for (int i = 0; i < 10; i++)
		{
			var feed = new PuzzleLoader().LoadPuzzle("round_tests_listed").Feed;
			Assert.Equal(19, feed.Select(t => "" + t.I + t.J + t.K).Distinct().Count());
		}
	}

	[Fact]
	public void RoundSetFindsASpecialTileInItsFeedOrField()
	{
		var set = new TieRoundSet();
		TieRoundSet.FillFeed(set);
		Assert.False(set.HasSpecialType(TieTileType.Joker));
		set.Feed.Add(new TieTile(TieTileType.Joker, 0, 0, 0));
		Assert.True(set.HasSpecialType(TieTileType.Joker));
		set.Field.Add(new TiePositiondTile(new TieTile(TieTileType.Blocker, 0, 0, 0), 2, 2, true));
		Assert.True(set.HasSpecialType(TieTileType.Blocker));
	}

	[Fact]
	public void NextOnAPanelWithoutANextRoundLabelChecksTheRound()
	{
		var start = new GameObject("RoundTestsStart");
		var panel = new GameObject("RoundTestsScore");
		var mode = FieldAnalyser.Mode;
		try
		{
			start.SetActive(false);
			panel.SetActive(false);
			var starter = start.AddComponent<TakeItEasyStart>();
			// The match is over: the replay plays the fields' outro (the start object is not running here)
			Script.Set(starter, "m_matchEnd", true);
			var score = panel.AddComponent<ScoreDisplay>();
			Script.Set(score, "m_start", starter);
			var overlay = new GameObject("overlay");
			overlay.transform.parent = panel.transform;
			Script.Set(score, "m_nextRoundActivatorOverlay", overlay);
			FieldAnalyser.Mode = TakeItEasyMode.Normal;

			typeof(ScoreDisplay).GetMethod("Next", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(score, null);
			Assert.True(score.NextRoundChecked);
		}
		finally
		{
			FieldAnalyser.Mode = mode;
			UnityEngine.Object.DestroyImmediate(start);
			UnityEngine.Object.DestroyImmediate(panel);
		}
	}

	[Fact]
	public void TimedClassicForcesOneTileATurn()
	{
		using (var host = new HostRun())
		{
			// Two fields with 15 seconds a turn; nobody plays, and one turn passes
			host.Run("menu Menus/MultiplayerSetup", "wait 2", "send Menus/MultiplayerSetup/turnTime1 OnClick", "send Menus/MultiplayerSetup PlayLocal",
				"wait 8", "wait 16", "screen");
			foreach (var field in new[] { Script.Container, "Fields/GameGUI/Container(Clone)" })
				Assert.Single(host.Out.Split('\n'), l => l.StartsWith(field + "/FieldScaleRoot/Field/Cells/") && l.Contains("/Tile(Clone)/labI"));
			Assert.DoesNotContain("Exception", host.Log);
		}
	}
}
