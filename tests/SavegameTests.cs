/*
 * Tests a Savegame's round trip through the compiled and runtime serializer models, a tracking
 * rule that fires once past its threshold, and the unlocks a classic game of 75 or more points
 * brings. The classic test runs the host twice. The first run records the feed's tiles from the
 * screen output. Plan then searches a placement of those tiles, scored by FieldAnalyser on a
 * VirtualHexField, and the second run plays that placement. Savegame and Stage read and rewrite
 * the savegame kept in the host's PlayerPrefs.txt, where it is the third tab-separated field of
 * the line starting "Savegame".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Savegame, achievements, leaderboards and the unlocks of the modes.</summary>
public class SavegameTests
{
	[Fact]
	public void SavegameWithTrackedValuesSurvivesBothModels()
	{
		var save = new Savegame();
		save.ScoreClassic = 80;
		save.SolvedPuzzleCount = 9;
		save.ProgressiveStage = 7;
		save.SetNumberOfTiles(5, 3);
		save.m_progressiveScores[7] = 120;
		save.PuzzleInventar.EnsureId(4);
		save.AlreadyDisplayedHelptextsInventar.EnsureString("help_classic_base");
		save.ProgressiveFinished = true;

		// Both first asserts that the runtime model writes back the compiled model's bytes
		// unchanged, so a field the two models disagree on fails there before any value is
		// compared.
		var back = SerializerTests.Both(save);
		// PuzzlePage is never set, so its expected 2 comes from Savegame itself. Track 5 is
		// expected to hold the 3 from SetNumberOfTiles as a float, and
		// ProgressiveScoreCurrentStage the 120 stored at index 7, the stage set above.
		Assert.Equal(new object[] { 80, 9, 2, 7, 3f, 120, true, true, true },
			new object[] { back.ScoreClassic, back.SolvedPuzzleCount, back.PuzzlePage, back.ProgressiveStage, back.AchievementTracker.GetTrack(5).Value,
				back.ProgressiveScoreCurrentStage, back.PuzzleInventar.HasId(4), back.AlreadyDisplayedHelptextsInventar.HasId("help_classic_base"), back.ProgressiveFinished });
	}

	[Fact]
	public void RuleReportsOnceWhenItsTrackPassesTheThreshold()
	{
		var tracker = new Tracker();
		tracker.NameSolver = new EnumNameSolver<TrackNames>();
		tracker.SetupTrack((uint)TrackNames.DoubleVerticalAmount, Tracker.TrackMode.Increment);
		var observer = new TrackingObserver(tracker);
		var reached = new List<int>();
		var progress = new List<float>();
		// Threshold 3 and reported id 7: reached receives the id, and the progress callback
		// receives the fraction of the threshold.
		observer.AddRule((uint)TrackNames.DoubleVerticalAmount, 3f, 7, reached.Add, (id, p) => progress.Add(p));

		foreach (var value in new[] { 1f, 1f, 1f, 1f })
		{
			tracker.TrackValue((uint)TrackNames.DoubleVerticalAmount, value);
			observer.Check();
		}
		// Traced: the track goes 1, 2, 3, 4. The first two checks report progress 1/3 and 2/3, the
		// third reports 7 once, and the fourth reports nothing more.
		Assert.Equal(new[] { 7 }, reached);
		Assert.Equal(new[] { 1f / 3, 2f / 3 }, progress);
		// The track keeps counting after the rule has fired.
		Assert.Equal(4f, tracker.GetTrack("DoubleVerticalAmount").Value);
	}

	[Fact]
	public void ClassicScoreOf75UnlocksPuzzleMode()
	{
		// TIE_SEED fixes the feed: a first run reads its tiles, a second places them by a plan
		int[][] tiles;
		using (var record = new HostRun())
		{
			// A save with 100 multiplayer puzzle wins: the round end reports five distinct win achievements
			var save = new Savegame();
			save.MPMatchesPuzzleWon = 100;
			// Seeds the host's prefs with the same tab-separated Savegame line that the Savegame
			// helper below parses.
			File.WriteAllText(Path.Combine(record.Folder, "PlayerPrefs.txt"), "Savegame\ts\t" + SerializerTests.Compiled().SerializeString(save) + "\n");
			record.Run(Script.StartClassic().Concat(Script.Cells.SelectMany(c => new[] { "screen", "drag " + Script.Feed + " " + Script.Cell(c), "wait 0.5" })).ToArray());
			// Each "screen" before a drag prints the feed tile's three labels, so every three
			// numbers in order form one tile of the feed.
			var labels = record.Out.Split('\n').Where(l => l.StartsWith(Script.Feed + "/cell/Tile(Clone)/lab")).Select(l => int.Parse(l.Split(' ')[1])).ToArray();
			tiles = Enumerable.Range(0, 19).Select(i => labels.Skip(3 * i).Take(3).ToArray()).ToArray();
			// Counts the distinct numbers after WinPuzzle or WinMultiplayerPuzzle in the log, so a
			// repeated report of one achievement counts once.
			Assert.Equal(5, Regex.Matches(record.Log, @"Achievement completed WinM(ultiplayer)?Puzzle(\d+)").Cast<Match>().Select(m => m.Groups[2].Value).Distinct().Count());
		}
		int score;
		string[] plan = Plan(tiles, out score);
		Assert.True(score >= 75);

		using (var host = new HostRun())
		{
			// The second run gets the same feed, so the tiles land in Plan's cells. It then quits,
			// accepts the popup and opens and leaves Settings, which makes the unlock popup
			// appear.
			host.Run(Script.StartClassic().Concat(plan.SelectMany(c => new[] { "drag " + Script.Feed + " " + Script.Cell(c), "wait 0.5" }))
				.Concat(new[] { "wait 5", "screen", "send Start QuitMatchToMain", "wait 3", "screen", "send PopUp/Positive OnClick", "menu Menus/Settings", "wait 1", "back", "wait 2", "screen" }).ToArray());
			Assert.Contains("LoadModel sucess, use compiled", host.Log);
			Assert.Equal(score.ToString(), host.Screen(Script.Container + "/scoreDisplay/scoreSingle"));
			Assert.Single(host.Out.Split('\n'), l => l.StartsWith("PopUp/Text: You have unlocked the Puzzle mode!"));
			Assert.Contains("PlayGameServices: unlockAchievement GALVELIO_GPGS_ACHIEVEMENT_20", host.Log);
			Assert.Contains("PlayGameServices: submitScore GALVELIO_GPGS_LEADERBOARD_0 " + score, host.Log);

			// Restarted: no popup again, Puzzle opens, Progressive is locked; Settings' Reset resets the stage
			var prefs = Path.Combine(host.Folder, "PlayerPrefs.txt");
			// Stage 7 is written only so that the Reset below can be seen to bring it back to 1.
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(Savegame(prefs), Stage(Savegame(prefs), 7)));
			host.Run("send Menus/MainMenu/Puzzle OnClick", "wait 1", "back", "wait 2", "send Menus/MainMenu/Progressive OnClick", "screen",
				"send PopUp/Positive OnClick", "menu Menus/Settings", "wait 1", "send Menus/Settings Reset", "screen", "send PopUp/Positive OnClick");
			Assert.Contains("RootShowMenu:Menus/PuzzleSelect", host.Log);
			Assert.Contains("PopUp/Text: Solve 25 puzzles to unlock the Progressive mode.", host.Out);
			Assert.Equal("Reset progress", host.Screen("PopUp/Title"));
			var save = SerializerTests.Compiled().DeSerializeString<Savegame>(Savegame(prefs));
			Assert.Equal(new[] { score, 1 }, new[] { save.ScoreClassic, save.ProgressiveStage });
			Assert.DoesNotContain("Exception", host.Log);
		}
	}

	/// <summary>
	/// Single throws when the prefs hold no Savegame line or more than one.
	/// </summary>
	internal static string Savegame(string prefs)
	{
		return File.ReadAllLines(prefs).Single(l => l.StartsWith("Savegame\t")).Split('\t')[2];
	}

	static string Stage(string savegame, int stage)
	{
		var provider = SerializerTests.Compiled();
		var save = provider.DeSerializeString<Savegame>(savegame);
		save.ProgressiveStage = stage;
		return provider.SerializeString(save);
	}

	/// <summary>
	/// Cells for the tiles in feed order: swaps of two tiles' cells while FieldAnalyser's score of the
	/// full field rises, until it reaches 75.
	/// </summary>
	static string[] Plan(int[][] tiles, out int best)
	{
		// cell[i] is the index in Script.Cells of the cell for tile i. It starts as feed order on
		// the cells' order.
		int[] cell = Enumerable.Range(0, tiles.Length).ToArray();
		best = Score(tiles, cell);
		// Hill climbing: a swap is kept only when the score strictly rises, otherwise it is
		// undone. The search stops at 75 or once a full pass finds no gain, so the result may stay
		// below 75, which the caller asserts against.
		for (bool better = true; better && best < 75;)
		{
			better = false;
			for (int i = 0; i < cell.Length && best < 75; i++)
				for (int j = i + 1; j < cell.Length && best < 75; j++)
				{
					int t = cell[i]; cell[i] = cell[j]; cell[j] = t;
					int score = Score(tiles, cell);
					if (score > best) { best = score; better = true; }
					else { cell[j] = cell[i]; cell[i] = t; }
				}
		}
		return cell.Select(c => Script.Cells[c]).ToArray();
	}

	/// <summary>
	/// Only the given tiles are set on the field, and the score returned is that of player index 0.
	/// </summary>
	static int Score(int[][] tiles, int[] cell)
	{
		var field = new VirtualHexField();
		for (int i = 0; i < tiles.Length; i++)
		{
			int[] qr = Script.Cells[cell[i]].Trim('[', ']').Split(',').Select(int.Parse).ToArray();
			field.SetCell(new TiePositiondTile(new TieTile(TieTileType.Tile, tiles[i][0], tiles[i][1], tiles[i][2]), qr[0], qr[1], false));
		}
		var analyser = new FieldAnalyser(field, 1, false);
		analyser.Analyse();
		return analyser.Score[0].score;
	}
}
