/*
 * A tile value with three axis numbers and a type, plus a drop tick and an indicator. Equality
 * uses only the numbers and the type. GetAxailValue returns the number for an axis, or 0 for tiles
 * that are not of the plain Tile type.
 */
using System;
using ProtoBuf;

[ProtoContract]
public struct TieTile : IHexTile, IEquatable<TieTile>
{
	public TieTile(TieTileType type, int i, int j, int k) : this()
	{
		Type = type;
		I = i;
		J = j;
		K = k;
	}

	#region Properties

	[ProtoMember(1)]
	public int I {get; set;}

	[ProtoMember(2)]
	public int J {get; set;}

	[ProtoMember(3)]
	public int K {get; set;}

	[ProtoMember(4)]
	public TieTileType Type {get; set;}

	[ProtoMember(5)]
	public int DropTick {get; set;}

	/// <summary>
	/// Not serialized, so it reads 0 after loading.
	/// </summary>
	public int Indicator {get; set;}

	#endregion

	#region IEquatable<TieTile> Members

	public bool Equals(TieTile tile)
	{
		return (I == tile.I && J == tile.J && K == tile.K && Type == tile.Type);
	}

	public override bool Equals (object obj)
	{
		if (obj is TieTile)
		{
			return Equals ((TieTile)obj);
		}

		return base.Equals(obj);
	}

	#endregion

	public TieTile TileData 
	{ 
		get { return this; } 
		// Copies only I, J, K and Type, and leaves DropTick and Indicator as they were.
		set
		{
			I = value.I; 
			J = value.J; 
			K = value.K;
			Type = value.Type;
		}
	}

	public void SetAxialEffect(HexAxial axial, int color, bool newIsValid, bool newIsSolved, bool animate = false)
	{
	}
	
	public int GetAxailValue(HexAxial axial)
	{
		if (Type == TieTileType.Tile)
		{
			switch (axial)
			{
			case HexAxial.I: return I;
			case HexAxial.J: return J;
			case HexAxial.K: return K;
			}
		}
		
		return 0;
	}
}
