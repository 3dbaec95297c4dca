using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>The precompiled serializer loaded as a plug-in, the runtime model, and Compile().</summary>
public class SerializerTests
{
	/// <summary>The game's provider with the TieCompiledSerializer plug-in loaded, as the host loads it.</summary>
	public static ISerializationProvider Compiled()
	{
		Assembly.Load("TieCompiledSerializer");
		return new TieProtoModelSerializationProvider();
	}

	/// <summary>
	/// Bytes the compiled model writes are read and written again by the runtime model: the same bytes
	/// come back, and the compiled model reads them.
	/// </summary>
	public static T Both<T>(T value)
	{
		var compiled = Compiled();
		byte[] bytes = compiled.Serialize(value);
		byte[] again = IsolatedProvider.Create().Echo<T>(bytes);
		Assert.Equal(bytes, again);
		return compiled.DeSerialize<T>(again, 0, again.Length);
	}

	[Fact]
	public void MatchMessagesReadAndWriteAlikeInBothModels()
	{
		foreach (TakeItEasyMode mode in new[] { TakeItEasyMode.Normal, TakeItEasyMode.Puzzle, TakeItEasyMode.Progress, TakeItEasyMode.Versus })
		{
			var config = new TieMatchConfig { Mode = mode, FieldCount = 2, PlayerCount = 2, Rounds = 3, PeerMapping = new[] { "a", "b" }, ColorMapping = new[] { 1, 0 } };
			Assert.Equal(config, Both(config));
		}

		var set = new TieRoundSet { Mode = TakeItEasyMode.Puzzle, PlaceMode = TakeItEasyPlaceMode.GapDrop, DropMode = TieDropMode.Neighbour, Option = "12", TimeLimit = 90 };
		set.m_field.Add(new TiePositiondTile(new TieTile(TieTileType.Blocker, 0, 0, 0), 2, 2, true));
		set.m_feed.Add(new TieTile(TieTileType.Joker, 0, 0, 0));
		set.m_goal.AddRange(new PuzzleGoal[] { new ScoreGoal(80), new SolveLineGoal(HexAxial.K, 3), new SolveAxialCountGoal(HexAxial.J, 2), new SolveValueCountGoal(5, 3), new TimeGoal(90) });
		var setBack = Both(set);
		Assert.Equal(set, setBack);
		Assert.Equal(set.m_goal.Select(g => g.GetType()), setBack.m_goal.Select(g => g.GetType()));

		foreach (PlayerMode mode in new[] { PlayerMode.SinglePlayer, PlayerMode.Multiplayer, PlayerMode.SinglePlayerVsAi })
		{
			var result = new TieMatchResult(2, 2, new[] { 0, 1 }, "meta", mode);
			result.SetScore(1, 1, 88, true, true);
			Assert.Equal(result, Both(result));
		}
	}

	[Fact]
	public void CompileWritesAPluginThatRoundTripsASavegame()
	{
		string folder = Path.Combine(Path.GetTempPath(), "tie-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "Assets", "Plugins"));
		try
		{
			IsolatedProvider.Create().Compile(folder);
			string plugin = Path.Combine(folder, "Assets", "Plugins", "TieCompiledSerializer.dll");
			var provider = IsolatedProvider.Create(plugin);

			var save = new Savegame();
			save.ScoreClassic = 91;
			byte[] bytes = Compiled().Serialize(save);
			Assert.Equal(bytes, provider.Echo<Savegame>(bytes));
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}
}

/// <summary>
/// The game's provider in an application domain of its own, where the TieCompiledSerializer of the
/// build is not loaded: it uses the runtime model, or the plug-in file it is given.
/// </summary>
public class IsolatedProvider : MarshalByRefObject
{
	ISerializationProvider m_provider;

	public static IsolatedProvider Create(string plugin = null)
	{
		var domain = AppDomain.CreateDomain("provider-" + Guid.NewGuid().ToString("N"), null, AppDomain.CurrentDomain.SetupInformation);
		var provider = (IsolatedProvider)domain.CreateInstanceAndUnwrap(typeof(IsolatedProvider).Assembly.FullName, typeof(IsolatedProvider).FullName);
		provider.Load(plugin);
		return provider;
	}

	public void Load(string plugin)
	{
		if (plugin != null) Assert.Equal(plugin, Assembly.LoadFrom(plugin).Location);
		Assert.Equal(plugin != null, AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "TieCompiledSerializer"));
		m_provider = new TieProtoModelSerializationProvider();
	}

	/// <summary>Reads the bytes and writes what it read.</summary>
	public byte[] Echo<T>(byte[] data)
	{
		return m_provider.Serialize(m_provider.DeSerialize<T>(data, 0, data.Length));
	}

	/// <summary>Runs Compile() with the folder as the working folder.</summary>
	public void Compile(string folder)
	{
		string current = Environment.CurrentDirectory;
		Environment.CurrentDirectory = folder;
		try { TieProtoModelSerializationProvider.Compile(); }
		finally { Environment.CurrentDirectory = current; }
	}
}
