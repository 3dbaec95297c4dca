using UnityEngine;

/// <summary>
/// Empty field, which does nothing but display an empty background graphic
/// </summary>
public class TieContainerEmpty : TieContainerBase
{

}
