/// <summary>
/// Cell at position Q, R that exposes its tile and its fixed, bound and drop flags.
/// </summary>
public interface IHexCell
{

    bool IsFixed { get; set; }
    bool IsBound { get; }
    IHexTile Tile { get; }
    int Q { get; }
    int R { get; }
    bool AllowDrop { get; set; }
}
