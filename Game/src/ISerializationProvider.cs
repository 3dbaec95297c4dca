/// <summary>
/// Dienstschnittstelle für die Serialisierung (Datei IO)
/// </summary>
public interface ISerializationProvider
{

    /// <summary>
    /// lenght in the overload below returns the byte count of the result.
    /// </summary>
    byte[] Serialize<T>(T Object);

    byte[] Serialize<T>(T Object, out long lenght);

    string SerializeString<T>(T Object);

    /// <summary>
    /// Reads only lenght bytes from start, so the buffer may hold more data.
    /// </summary>
    T DeSerialize<T>(byte[] data, int start, int lenght);

    T DeSerializeString<T>(string dataString);

}
