using System;

/// <summary>
/// Interface für die Übergangsanimationen für das ScreenTransitionModul.
/// </summary>
public interface IScreenTransition
{

    /// <summary>
    /// Liefert true wenn die Transition gerade aktiv ist.
    /// </summary>
    Boolean TransitionActive { get; }

    /// <summary>
    /// Startet die Transition.
    /// </summary>
    void StartTransition();

    /// <summary>
    /// Startet die Transition welche am Ende ausgeführt werden soll.
    /// </summary>
    void EndTransition();
}
