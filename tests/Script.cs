using System.Collections.Generic;
using System.Linq;

/// <summary>Command lines for the host that the jobs' tests share.</summary>
public static class Script
{
	public const string Container = "Fields/GameGUI/Container";
	public const string Field = Container + "/FieldScaleRoot";
	public const string Feed = Field + "/Feed";

	public static readonly string[] Cells = TieConstants.TieFieldConfig.Split('\n').Select(l => "[" + l.Trim().Replace(';', ',') + "]").ToArray();

	public static string Cell(string qr) { return Field + "/Field/Cells/Cell" + qr; }

	/// <summary>Starts a classic game, closes the first-time help and waits out the intro.</summary>
	public static IEnumerable<string> StartClassic()
	{
		return new[] { "send Start StartClassic", "wait 6", "send " + Container + "/helpDisplay Hide", "wait 3" };
	}

	/// <summary>Drags the feed's tile onto every cell in turn.</summary>
	public static IEnumerable<string> FillField()
	{
		return Cells.SelectMany(c => new[] { "drag " + Feed + " " + Cell(c), "wait 0.5" });
	}
}
