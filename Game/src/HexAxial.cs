/// <summary>
/// Selects one of the three axes, I, J or K, for the hex field's axial walks.
/// </summary>
public enum HexAxial
{
    I,
    J,
    K
}
