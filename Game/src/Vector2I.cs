/// <summary>
/// A pair of ints, such as a board coordinate (X = q, Y = r) or a step between two coordinates.
/// </summary>
public struct Vector2I
{
	public int X;
	public int Y;

	public Vector2I(int x, int y)
	{
		X = x;
		Y = y;
	}

	public static Vector2I operator +(Vector2I a, Vector2I b)
	{
		return new Vector2I(a.X + b.X, a.Y + b.Y);
	}
}
