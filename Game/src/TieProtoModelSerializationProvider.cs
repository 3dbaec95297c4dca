/*
 * Serializes the game's protobuf types through a protobuf-net TypeModel. The constructor uses a
 * precompiled model from a loaded "TieCompiledSerializer" assembly if there is one. Otherwise it
 * uses the runtime model from GenerateModel with AutoCompile switched on. Compile builds that same
 * model into the assembly file and moves it into Assets/Plugins.
 */
using System;
using System.IO;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;


public class TieProtoModelSerializationProvider: ISerializationProvider
{
	TypeModel m_model;
	public TieProtoModelSerializationProvider ()
	{
		RuntimeTypeModel autoModel = GenerateModel();
		// AutoAddMissingTypes lets types not listed in GenerateModel be added when first met, and
		// AllowParseableTypes lets types with Parse and ToString be written as strings.
		autoModel.AllowParseableTypes = true;
        autoModel.AutoAddMissingTypes = true;
        autoModel.AutoCompile = false;
		
		Debug.Log("TieProtoModelSerializationProvider.LoadModel");
		
		TypeModel loaded = LoadModel();
		if ( loaded!=null )
		{
			Debug.Log("TieProtoModelSerializationProvider.LoadModel sucess, use compiled");
			m_model = loaded;
		}
		else
		{
			Debug.Log("TieProtoModelSerializationProvider.LoadModel failed, use auto compile");
			autoModel.AutoCompile = true;
			m_model = autoModel;
		}
	}
	
	static RuntimeTypeModel GenerateModel()
	{
		RuntimeTypeModel model = TypeModel.Create();
            
		model.Add(typeof(TieContainerState), true);
		model.Add(typeof(TieMatchConfig), true);
		model.Add(typeof(TiePositiondTile), true);
		model.Add(typeof(TieRoundSet), true);
		model.Add(typeof(TieTile), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessage), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessageString), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessageTieMatchConfig), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessageTieRoundSet), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessageTieContainerState), true);
		model.Add(typeof(TieMultiplayerProtocoll.TieMessageTieMatchResult), true);
		model.Add(typeof(Savegame), true);
		model.Add(typeof(Tracker), true);
		model.Add(typeof(Tracker.Track), true);
		model.Add(typeof(IdStorrage), true);
		model.Add(typeof(Inventory), true);
		model.Add(typeof(Inventory.OwnedItem), true);
		// Field numbers 100 to 500 tag each goal subclass inside a PuzzleGoal message. They must
		// stay unchanged for saved data and messages to read back as the right subclass.
		MetaType baseType = model.Add(typeof(PuzzleGoal), true);
		baseType.AddSubType(100, typeof(ScoreGoal));
		baseType.AddSubType(200, typeof(SolveAxialCountGoal));
		baseType.AddSubType(300, typeof(SolveLineGoal));
		baseType.AddSubType(400, typeof(SolveValueCountGoal));
		baseType.AddSubType(500, typeof(TimeGoal));
		
		return model;
	}
	
	TypeModel LoadModel()
	{
		foreach( var asm in AppDomain.CurrentDomain.GetAssemblies() )
		{
			// The assembly is matched by simple name, and the type it creates must also be named
			// TieCompiledSerializer, the name Compile gives it.
			if ( asm.GetName().Name=="TieCompiledSerializer" )
			{
				Debug.Log("TieProtoModelSerializationProvider load PreCompiled Model asm:"+asm.FullName);
				return (TypeModel)asm.CreateInstance("TieCompiledSerializer");
			}
		}

		return null;
	}
	
	public byte[] Serialize<T>(T Object)
	{
		MemoryStream ms = new MemoryStream();
		// A null object writes nothing, which gives an empty array and an empty Base64 string.
		if ( Object != null )
			m_model.Serialize(ms, Object);
		ms.Flush();
		return ms.ToArray();
	}
	
	public byte[] Serialize<T>(T Object, out long lenght)
	{
		MemoryStream ms = new MemoryStream();
		if ( Object != null )
			m_model.Serialize(ms, Object);
		ms.Flush();
		lenght = ms.Length;
		// As with GetBuffer in general, the returned array can be longer than lenght.
		return ms.GetBuffer();
	}
	
	public string SerializeString<T>(T Object)
	{
		var data = Serialize<T>(Object);
		return Convert.ToBase64String(data);
	}
	
	public T DeSerialize<T>(byte[] data, int start, int lenght)
	{
		MemoryStream ms = new MemoryStream(data, start, lenght);
		// Passing null supplies no existing instance, so the model builds a new T from the stream.
		return (T)m_model.Deserialize(ms, null, typeof(T));
	}

	public T DeSerializeString<T>(string dataString)
	{
		var data = Convert.FromBase64String(dataString);
		return DeSerialize<T>(data, 0, data.Length);
	}
	
	public static void Compile()
	{
		RuntimeTypeModel model = GenerateModel();
		model.AllowParseableTypes = true;
        model.AutoAddMissingTypes = true;
        model.AutoCompile = false;
		
		string compilefilename = "TieCompiledSerializer.dll";
		string targetpath = System.IO.Path.Combine(System.IO.Path.Combine("Assets", "Plugins"), compilefilename);
		
		Debug.Log("Compile "+compilefilename);
		
		// Compile writes the dll into the working directory, and any existing copy in
		// Assets/Plugins is deleted first because File.Move throws when the target already exists.
		model.Compile("TieCompiledSerializer", compilefilename);		

		if ( System.IO.File.Exists(targetpath) )
		{
			Debug.Log("Delete :"+targetpath);
			System.IO.File.Delete(targetpath);
		}
		
		Debug.Log("Move :"+compilefilename+" to "+targetpath);
		System.IO.File.Move(compilefilename, targetpath);
	}
}
