using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

/// <summary>Puzzle mode and progressive mode: the shipped files, the puzzle menu, the goals and the stage run.</summary>
public class PuzzleTests
{
	const string Score = Script.Container + "/scoreDisplay";
	static readonly string[] Start = { "wait 6", "send " + Script.Container + "/helpDisplay Hide", "wait 3" };
	static readonly string[] Next = { "send " + Score + " Next", "wait 8", "send " + Script.Container + "/helpDisplay Hide", "wait 3" };

	static PuzzleTests() { Script.UseResourcesBesideTests(); }

	[Fact]
	public void PuzzleFileGivesItsGoalsAndFixedTiles()
	{
		var file = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "puzzle_1.xml"));
		var set = new PuzzleLoader().LoadPuzzle("puzzle_1");
		var fixedTiles = file.Descendants("tile").Where(t => t.Attribute("q") != null)
			.Select(t => t.Attribute("q").Value + "," + t.Attribute("r").Value + ":" + t.Value).OrderBy(s => s);
		Assert.Equal(fixedTiles, set.Field.Where(t => t.IsFixed).Select(t => t.Q + "," + t.R + ":" + t.Tile.I + t.Tile.J + t.Tile.K).OrderBy(s => s));
		Assert.Equal(19, set.Field.Count);
		Assert.Equal(file.Descendants("goals").Elements().Select(g => g.Name + ":" + string.Join(",", g.Attributes().Select(a => a.Value))),
			set.Goal.Select(g => g.GetType().Name.ToLower() + ":" + (g is SolveLineGoal ? ((SolveLineGoal)g).Axial + "," + ((SolveLineGoal)g).LineId : "")));
	}

	[Fact]
	public void EveryShippedFileLoadsWithAGoalAndStartsUnsolved()
	{
		// Puzzle pages of ten up to 140; progressive rounds load stage + round for stages 1 to 49
		var names = Enumerable.Range(1, 140).Select(i => "puzzle_" + i).Concat(Enumerable.Range(1, 49).Select(i => "stage_" + i));
		foreach (var name in names)
		{
			var set = new PuzzleLoader().LoadPuzzle(name);
			Assert.True(set.Goal.Count > 0, name);
			Assert.False(Analyse(set.Goal, set.Field, set.TimeLimit).IsSolved, name);
		}
	}

	[Fact]
	public void PuzzlesSolvedByDragsAreCountedAndEightOpenPage2()
	{
		using (var host = new HostRun())
		{
			var prefs = Path.Combine(host.Folder, "PlayerPrefs.txt");
			var script = new List<string> { "menu Menus/PuzzleSelect", "wait 2", "send Menus/PuzzleSelect NextPage", "wait 2", "screen",
				"send Menus/PuzzleSelect/Button1 OnClick" };
			for (int id = 1; id <= 8; id++)
			{
				script.AddRange(Start);
				if (id == 1)
				{
					// A drop on a fixed cell does not solve it: the puzzle stays open
					var set = new PuzzleLoader().LoadPuzzle("puzzle_1");
					script.AddRange(new[] { "drag " + Script.Cell(Moving(set)[0]) + " " + Script.Cell(Script.Cells.Except(Moving(set)).First()), "wait 2" });
				}
				File.Delete(prefs);
				host.Run(script.Concat(new[] { "screen" }).ToArray());
				Assert.Equal(id.ToString(), host.Screen(Script.Container + "/titleValue"));
				if (id == 1) Assert.Null(host.Screen(Score + "/scoreTopic"));
				// After the help the goal panel shows the puzzle's goals: puzzle 1's lines I0 and J1
				if (id == 1) Assert.Equal(new[] { "[goalline_I0]", null, "[goalline_J1]" }, new[] { 0, 1, 6 }.Select(l => host.Screen(Script.Container + "/Goals/displayLine/line" + l)));
				script.AddRange(SolvePuzzle(host, id).Concat(new[] { "wait 5", "screen" }));
				if (id < 8) script.Add(Next[0]);
			}
			File.Delete(prefs);
			host.Run(script.ToArray());
			Assert.Equal(new[] { "Level 1", "1", "10" }, new[] { "name", "Button1/lab", "Button10/lab" }.Select(p => host.Screen("Menus/PuzzleSelect/" + p)));
			Assert.Equal("Puzzle completed!", host.Screen(Score + "/scoreTopic"));
			Assert.DoesNotContain("Exception", host.Log);

			// Restarted: the savegame counts eight and page 2 opens
			host.Run("menu Menus/PuzzleSelect", "wait 2", "screen", "send Menus/PuzzleSelect NextPage", "wait 2", "screen");
			Assert.Contains("Menus/PuzzleSelect/puzzlesSolvedLabel: Puzzles solved: 8", host.Out);
			Assert.Equal(8, host.Out.Split('\n').Count(l => l.EndsWith("/done: [done]")));
			Assert.Equal(new[] { "Level 2", "11", "20" }, new[] { "name", "Button1/lab", "Button10/lab" }.Select(p => host.Screen("Menus/PuzzleSelect/" + p)));
		}
	}

	[Fact]
	public void ProgressiveStagesSaveTheirOwnScoresAndAFailedStageRepeats()
	{
		using (var host = new HostRun())
		{
			var prefs = Path.Combine(host.Folder, "PlayerPrefs.txt");
			var script = new List<string> { "send Start StartProgressive" };
			script.AddRange(Start);
			var scores = new List<int>();
			foreach (var stage in new[] { 1, 2 })
			{
				File.Delete(prefs);
				// The tiles as the feed offers them, dragged onto the cells in turn, until the round ends
				host.Run(script.Where(l => l != "screen").Concat(Script.Cells.SelectMany(c => new[] { "screen", "drag " + Script.Feed + " " + Script.Cell(c), "wait 0.5" })).ToArray());
				var labels = host.Out.Split('\n').Where(l => l.StartsWith(Script.Feed + "/cell/Tile(Clone)/lab")).Select(l => int.Parse(l.Split(' ')[1])).ToArray();
				var feed = Enumerable.Range(0, labels.Length / 3).Select(i => new TieTile(TieTileType.Tile, labels[3 * i], labels[3 * i + 1], labels[3 * i + 2])).Distinct().ToArray();
				int score;
				script.AddRange(PlanStage(stage, feed, out score));
				script.AddRange(new[] { "wait 5", "screen" });
				scores.Add(score);
				if (stage == 1) script.AddRange(Next);
			}
			File.Delete(prefs);
			host.Run(script.ToArray());
			Assert.Equal(new[] { "Stage cleared!", scores[1].ToString(), scores.Sum().ToString() },
				new[] { "scoreTopic", "scoreSingle", "scoreTotal" }.Select(p => host.Screen(Score + "/" + p)));
			Assert.Contains(Score + "/scoreSingle: " + scores[0] + "\n", host.Out.Replace("\r", ""));

			// Restarted at stage 3 with both scores kept; out of time, a timed stage fails and is played again
			var save = SerializerTests.Compiled().DeSerializeString<Savegame>(SavegameTests.Savegame(prefs));
			Assert.Equal(new[] { 3, scores[0], scores[1] }, new[] { save.ProgressiveStage, save.m_progressiveScores[1], save.m_progressiveScores[2] });
			var sets = Enumerable.Range(3, 47).ToDictionary(i => i, i => new PuzzleLoader().LoadPuzzle("stage_" + i));
			int timed = sets.Keys.First(i => sets[i].TimeLimit > 0 && !sets[i].HasBonusGoal());
			save.ProgressiveStage = timed;
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(SavegameTests.Savegame(prefs), SerializerTests.Compiled().SerializeString(save)));
			host.Run(new[] { "send Start StartProgressive" }.Concat(Start).Concat(new[] { "screen", "wait " + (sets[timed].TimeLimit + 5), "screen" }).Concat(Next).Concat(new[] { "screen" }).ToArray());
			Assert.Contains(Score + "/scoreTopic: Stage failed", host.Out);
			Assert.Equal(2, host.Log.Split('\n').Count(l => l.EndsWith("Load Puzzle:stage_" + timed)));

			// At stage 50, every stage cleared, the start offers the reset; its positive answer starts stage 1, and Versus stays open
			save.ProgressiveStage = 50;
			for (int i = 3; i < 50; i++) save.m_progressiveScoresMaximum[i] = 1;
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(SavegameTests.Savegame(prefs), SerializerTests.Compiled().SerializeString(save)));
			host.Run(new[] { "send Start StartProgressive", "wait 1", "screen", "send PopUp/Positive OnClick" }.Concat(Start).Concat(new[] { "screen", "send Start QuitMatchToMain", "wait 3" }).ToArray());
			Assert.Equal("Progressive finished", host.Screen("PopUp/Title"));
			Assert.Equal("1", host.Screen(Script.Container + "/titleValue"));
			Assert.DoesNotContain("Exception", host.Log);
			host.Run("send Menus/MainMenu/Versus OnClick", "wait 2", "screen");
			Assert.Equal("VS", host.Screen(Script.Container + "/title"));
			Assert.Null(host.Screen("PopUp/Title"));
		}
	}

	/// <summary>A cell without a tile, as a scene's cell is before a drop.</summary>
	class Free : IHexCell
	{
		public bool IsFixed { get; set; }
		public bool IsBound { get { return false; } }
		public IHexTile Tile { get { return null; } }
		public int Q { get; set; }
		public int R { get; set; }
		public bool AllowDrop { get; set; }
	}

	/// <summary>FieldAnalyser on these tiles (the other cells free) with the goals, at the round's start time.</summary>
	static FieldAnalyser Analyse(IEnumerable<PuzzleGoal> goals, IEnumerable<TiePositiondTile> tiles, float timeLimit)
	{
		var field = new VirtualHexField();
		foreach (var c in Script.Cells) field.HexField.SetCell(new Free { Q = Qr(c)[0], R = Qr(c)[1] });
		foreach (var tile in tiles) field.SetCell(tile);
		var analyser = new FieldAnalyser(field, 1, false);
		foreach (var goal in goals) analyser.AddGoal(goal.Clone());
		analyser.UpdateTime(0, timeLimit);
		return analyser;
	}

	static int[] Qr(string cell) { return cell.Trim('[', ']').Split(',').Select(int.Parse).ToArray(); }

	/// <summary>
	/// Drags for the puzzle on screen: its tiles off the file's fixed cells take the first order in
	/// which FieldAnalyser finds the goals met, reached by swaps (a drop swaps with the occupant).
	/// </summary>
	static IEnumerable<string> SolvePuzzle(HostRun host, int id)
	{
		var set = new PuzzleLoader().LoadPuzzle("puzzle_" + id);
		var tiles = Script.Cells.ToDictionary(c => c, c => "IJK".Select(a => int.Parse(host.Screen(Script.Cell(c) + "/Tile(Clone)/lab" + a))).ToArray());
		var moving = Moving(set);
		Func<string, int[], TiePositiondTile> at = (c, t) => new TiePositiondTile(new TieTile(TieTileType.Tile, t[0], t[1], t[2]), Qr(c)[0], Qr(c)[1], false);
		var order = Orders(Enumerable.Range(0, moving.Length).ToArray()).First(o => Analyse(set.Goal,
			Script.Cells.Except(moving).Select(c => at(c, tiles[c])).Concat(moving.Select((c, i) => at(c, tiles[moving[o[i]]]))), 0).IsSolved);
		var now = moving.Select(c => tiles[c]).ToList();
		for (int i = 0; i < moving.Length; i++)
		{
			int j = now.IndexOf(tiles[moving[order[i]]]);
			if (j == i) continue;
			yield return "drag " + Script.Cell(moving[j]) + " " + Script.Cell(moving[i]);
			yield return "wait 1";
			var t = now[i]; now[i] = now[j]; now[j] = t;
		}
	}

	static string[] Moving(TieRoundSet set)
	{
		return Script.Cells.Where(c => !set.Field.Any(t => t.IsFixed && t.Q == Qr(c)[0] && t.R == Qr(c)[1])).ToArray();
	}

	static IEnumerable<int[]> Orders(int[] items)
	{
		if (items.Length == 0) yield return items;
		foreach (var first in items)
			foreach (var rest in Orders(items.Where(i => i != first).ToArray()))
				yield return new[] { first }.Concat(rest).ToArray();
	}

	/// <summary>
	/// Drags of the fed tiles onto cells: swaps of two tiles' cells while FieldAnalyser's goal progress
	/// rises, until the goals are met; score is FieldAnalyser's at the drop that meets them.
	/// </summary>
	static IEnumerable<string> PlanStage(int stage, TieTile[] feed, out int score)
	{
		var set = new PuzzleLoader().LoadPuzzle("stage_" + stage);
		var random = new Random(stage);
		int[] cell = Enumerable.Range(0, 19).ToArray();
		Func<int, FieldAnalyser> placed = n => Analyse(set.Goal, Enumerable.Range(0, n).Select(i => new TiePositiondTile(feed[i], Qr(Script.Cells[cell[i]])[0], Qr(Script.Cells[cell[i]])[1], false)), set.TimeLimit);
		Func<float> value = () => { var a = placed(feed.Length); return a.Goals.Sum(g => Math.Min(1, g.Progress)) + a.Score[0].score / 1000f; };
		for (int round = 0; !placed(feed.Length).IsSolved; round++)
		{
			Assert.True(round < 50, "no plan for stage " + stage);
			cell = cell.OrderBy(c => random.Next()).ToArray();
			for (bool better = true; better && !placed(feed.Length).IsSolved;)
			{
				better = false;
				float best = value();
				for (int i = 0; i < feed.Length; i++)
					for (int j = i + 1; j < 19; j++)
					{
						int t = cell[i]; cell[i] = cell[j]; cell[j] = t;
						if (value() > best) { best = value(); better = true; }
						else { cell[j] = cell[i]; cell[i] = t; }
					}
			}
		}
		int drops = Enumerable.Range(1, feed.Length).First(n => placed(n).IsSolved);
		score = placed(drops).Score[0].score;
		return cell.Take(drops).SelectMany(c => new[] { "drag " + Script.Feed + " " + Script.Cell(Script.Cells[c]), "wait 0.5" }).ToArray();
	}
}
