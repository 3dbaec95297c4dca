/*
 * A protobuf-serializable value that places a tile at coordinates Q and R with fixed and drop
 * flags, exposed to IHexCell through its tile. Equality compares all five members.
 */
using UnityEngine;
using ProtoBuf;

[ProtoBuf.ProtoContract()]
public struct TiePositiondTile : IHexCell, System.IEquatable<TiePositiondTile>
{
    public TiePositiondTile(TieTile tile, int q, int r, bool isFixed) : this()
    {
        Tile = tile;
        Q = q;
        R = r;
        IsFixed = isFixed;
    }
    IHexTile IHexCell.Tile
    {
        get { return Tile; }
    }
    [ProtoBuf.ProtoMember(1)] public TieTile Tile { get; set; }
    [ProtoBuf.ProtoMember(2)] public int Q { get; set; }
    [ProtoBuf.ProtoMember(3)] public int R { get; set; }
    [ProtoBuf.ProtoMember(4)] public bool IsFixed { get; set; }
    [ProtoBuf.ProtoMember(5)] public bool AllowDrop { get; set; }

    public bool IsBound
    {
        // A cell counts as bound only when its tile differs from the default TieTile value.
        get { return !Tile.Equals(default(TieTile)); }

    }

    /// <summary>
    /// Swaps only the coordinates; tiles and flags stay, so each tile moves to the other's
    /// position. Both arguments are ref so the caller's structs change, not copies.
    /// </summary>
    public static void SwitchTile(ref TiePositiondTile left, ref TiePositiondTile right)
    {
        int q = left.Q, r = left.R;
        left.Q = right.Q;
        left.R = right.R;
        right.Q = q;
        right.R = r;
    }

    public override bool Equals(object rhs)
    {
        if (rhs is TiePositiondTile) return Equals((TiePositiondTile)rhs);
        return false;
    }
    /// <summary>
    /// AllowDrop takes part even though the constructor leaves it false.
    /// </summary>
    public bool Equals(TiePositiondTile rhs)
    {
        return Tile.Equals(rhs.Tile) && Q == rhs.Q && R == rhs.R && IsFixed == rhs.IsFixed && AllowDrop == rhs.AllowDrop;
    }
    
}
