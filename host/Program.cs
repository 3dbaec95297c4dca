// The start: does the engine's part and no more. It loads the precompiled serializer as Unity loads
// its plug-ins, builds the scene (Scene.cs), runs the frame loop and passes typed commands on.
// `Host.exe --relay` runs the loopback relay that stands in for the game server instead.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "--relay")
		{
			string relay = Environment.GetEnvironmentVariable("TIE_RELAY") ?? "127.0.0.1:47800";
			Relay.Run(int.Parse(relay.Split(':')[1]));
			return 0;
		}
		Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!Run(line, Console.Out)) break;
		}
		return 0;
	}

	/// <summary>Loads the plug-in, builds the scene and runs its first frame.</summary>
	public static void Start()
	{
		Assembly.Load("TieCompiledSerializer");
		Scene.Build();
		Engine.RunFrame();
	}

	/// <summary>Runs one command; false for quit.</summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0])
		{
		case "frames":
			Frames(int.Parse(words[1]));
			break;
		case "wait":
			Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameStep));
			break;
		case "send":
			GameObject target = Object(words[1]);
			if (words.Length > 3) target.SendMessage(words[2], string.Join(" ", words.Skip(3)));
			else target.SendMessage(words[2]);
			Frames(1);
			break;
		case "menu":
			NestedMenuManager.Root.EnqueueMenuSwitch(words[1], true);
			Frames(1);
			break;
		case "back":
			NestedMenuManager.Root.Back();
			Frames(1);
			break;
		case "drag":
			Drag(Object(words[1]), Object(words[2]));
			break;
		case "gui":
			Engine.GuiPress = line.Trim().Substring(4);
			Frames(1);
			break;
		case "add":
			Scene.Add(words[1]);
			Frames(1);
			break;
		case "screen":
			Screen(output);
			break;
		case "pause":
			Engine.Broadcast("OnApplicationPause", words[1] == "on");
			Frames(1);
			break;
		case "quit":
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save(); // as Unity does on quit
			return false;
		default:
			Debug.LogWarning("Unknown command: " + line);
			break;
		}
		return true;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.RunFrame();
	}

	static GameObject Object(string path)
	{
		GameObject go = Engine.Find(path);
		if (go == null) throw new ArgumentException("No object at " + path);
		return go;
	}

	/// <summary>A touch pressed on from's screen point, moved to to's, released.</summary>
	static void Drag(GameObject from, GameObject to)
	{
		Camera cam = Camera.main;
		UICamera.InjectTouch(cam.WorldToScreenPoint(from.transform.position), 0);
		Frames(2);
		UICamera.InjectTouch(cam.WorldToScreenPoint(to.transform.position), 1);
		Frames(2);
		UICamera.InjectTouch(cam.WorldToScreenPoint(to.transform.position), 2);
		Frames(2);
	}

	/// <summary>Prints every active label, sprite, toggle and tinted plain widget's colour by its path, then the OnGUI texts.</summary>
	static void Screen(TextWriter output)
	{
		foreach (GameObject root in Engine.Roots)
		{
			foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>())
			{
				string value = null;
				if (c is UILabel) value = ((UILabel)c).text;
				else if (c is UISprite) value = "[" + ((UISprite)c).spriteName + "]";
				else if (c is UIToggle) value = ((UIToggle)c).value ? "[x]" : "[ ]";
				else if (c.GetType() == typeof(UIWidget) && !((UIWidget)c).color.Equals(Color.white)) value = ((UIWidget)c).color.ToString();
				if (!string.IsNullOrEmpty(value) && value != "[]") output.WriteLine(Path(c.transform) + ": " + value);
			}
		}
		foreach (string text in Engine.GuiLines) output.WriteLine("gui: " + text);
		output.Flush();
	}

	/// <summary>The path Engine.Find takes: a sibling after the first of the same name gets "#N".</summary>
	static string Path(Transform t)
	{
		var path = new StringBuilder();
		for (; t != null; t = t.parent)
		{
			int index = 0;
			for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++) if (t.parent.GetChild(i).name == t.name) index++;
			path.Insert(0, t.name + (index > 0 ? "#" + index : "") + (path.Length > 0 ? "/" : ""));
		}
		return path.ToString();
	}
}

/// <summary>What the scene's menu buttons do: switch to a menu by its path.</summary>
public class MenuButton : MonoBehaviour
{
	void EnqueueMenu(string path)
	{
		NestedMenuManager.Root.EnqueueMenuSwitch(path, true);
	}
}
