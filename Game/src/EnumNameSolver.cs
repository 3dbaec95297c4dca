using System;
using System.Reflection;

/// <summary>
/// Names track ids by the members of an enum: id 10 is the member whose value is 10, the first one
/// declared when several share it. Names are matched exactly, case included.
/// </summary>
public class EnumNameSolver<T> : INameSolver where T : struct
{
	public string GetName(uint ident)
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (Convert.ToUInt32(field.GetValue(null)) == ident)
			{
				return field.Name;
			}
		}
		return ident.ToString();
	}

	public bool TryGetIdent(string name, out uint ident)
	{
		if (name != null && Enum.IsDefined(typeof(T), name))
		{
			ident = Convert.ToUInt32(Enum.Parse(typeof(T), name));
			return true;
		}
		ident = 0;
		return false;
	}
}
