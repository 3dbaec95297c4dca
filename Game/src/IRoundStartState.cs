/// <summary>
/// Clone must return a separate copy, so later changes leave it untouched.
/// </summary>
public interface IRoundStartState
{
    /// <summary>
    /// Cloniert den aktuellen RoundStart Zustand.
    /// </summary>
    IRoundStartState Clone();
}
