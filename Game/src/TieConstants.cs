/// <summary>
/// Holds the board layout as CRLF-separated text: nineteen q;r cell coordinates, and fifteen line
/// entries, five for each axis letter I, J and K.
/// </summary>
public static class TieConstants
{
    public static readonly string TieFieldConfig = "0;1\r\n1;0\r\n2;0\r\n0;2\r\n1;1\r\n2;1\r\n3;0\r\n0;3\r\n1;2\r\n2;2\r\n3;1\r\n4;1\r\n1;3\r\n2;3\r\n3;2\r\n4;2\r\n2;4\r\n3;3\r\n4;3";

    public static readonly string TieLineConfig = "I;0;1\r\nI;1;0\r\nI;2;0\r\nI;3;0\r\nI;4;1\r\nJ;0;1\r\nJ;0;2\r\nJ;0;3\r\nJ;1;3\r\nJ;2;4\r\nK;2;0\r\nK;1;0\r\nK;0;1\r\nK;0;2\r\nK;0;3";
}
