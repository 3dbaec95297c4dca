/// <summary>
/// Translates between a tracker's numeric track ids and readable names.
/// </summary>
public interface INameSolver
{
	/// <summary>
	/// The name of an id, or the number itself when the id has no name.
	/// </summary>
	string GetName(uint ident);

	/// <summary>
	/// False when no id has this name.
	/// </summary>
	bool TryGetIdent(string name, out uint ident);
}
