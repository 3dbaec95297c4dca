using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// One test at a time: Mono 6.8 crashed the test host once while test threads loaded classes side by side
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the host as the README starts it, with its own PlayerPrefs file, on a command script.</summary>
public sealed class HostRun : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "tie-" + Guid.NewGuid().ToString("N"));
	public string Relay = "127.0.0.1:1";
	public string Player = "Player";
	public string Seed = "1";
	public string Out, Log;

	public HostRun() { Directory.CreateDirectory(Folder); }

	public HostRun Run(params string[] commands)
	{
		var host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
		var info = new ProcessStartInfo("mono", "\"" + host + "\"")
		{
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Folder
		};
		info.EnvironmentVariables["TIE_PREFS"] = Path.Combine(Folder, "PlayerPrefs.txt");
		info.EnvironmentVariables["TIE_RELAY"] = Relay;
		info.EnvironmentVariables["TIE_PLAYER"] = Player;
		info.EnvironmentVariables["TIE_SEED"] = Seed;
		using (var p = Process.Start(info))
		{
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands.Concat(new[] { "quit" })) + "\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("host did not end"); }
			Out = output.Result;
			Log = err.Result;
		}
		return this;
	}

	/// <summary>The text `screen` printed for the object at path (the last screen wins).</summary>
	public string Screen(string path)
	{
		return Out.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2).TrimEnd('\r')).LastOrDefault();
	}

	public void Dispose()
	{
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
