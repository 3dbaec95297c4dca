using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Command lines for the host that the jobs' tests share.</summary>
public static class Script
{
	public const string Container = "Fields/GameGUI/Container";
	public const string Field = Container + "/FieldScaleRoot";
	public const string Feed = Field + "/Feed";

	public static readonly string[] Cells = TieConstants.TieFieldConfig.Split('\n').Select(l => "[" + l.Trim().Replace(';', ',') + "]").ToArray();

	public static string Cell(string qr) { return Field + "/Field/Cells/Cell" + qr; }

	/// <summary>In-process the engine's Resources folder is named by the setting (the runner may shadow-copy UnityEngine.dll away from it).</summary>
	public static void UseResourcesBesideTests()
	{
		Environment.SetEnvironmentVariable("TIE_RESOURCES", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"));
	}

	/// <summary>Sets a serialized field, as a scene would.</summary>
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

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
