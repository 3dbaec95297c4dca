/*
 * Serializes objects with protobuf-net's default Serializer into byte arrays or Base64 strings and
 * reads them back.
 */
using System;
using System.IO;
using UnityEngine;
using ProtoBuf;

public class ProtoBufSerializationProvider: ISerializationProvider
{
	public byte[] Serialize<T>(T Object)
	{
		MemoryStream ms = new MemoryStream();
		Serializer.Serialize<T>(ms, Object);
		ms.Flush();
		return ms.ToArray();
	}
	
	public byte[] Serialize<T>(T Object, out long lenght)
	{
		MemoryStream ms = new MemoryStream();
		Serializer.Serialize<T>(ms, Object);
		ms.Flush();
		lenght = ms.Length;
		// GetBuffer returns the whole internal buffer, which can be longer than the data, so
		// callers must use lenght rather than the array length.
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
		return Serializer.Deserialize<T>(ms);
	}

	public T DeSerializeString<T>(string dataString)
	{
		var data = Convert.FromBase64String(dataString);
		// The Base64 text is decoded first, then the whole decoded array is read as one message.
		return DeSerialize<T> (data, 0, data.Length);
	}
}
