/// <summary>
/// Contract for components that are switched on and off through LogicActivate and LogicDeactivate.
/// </summary>
public interface ILogic
{

    void LogicActivate();
    void LogicDeactivate();
}
