/// <summary>
/// The placement rule a round set carries (TieRoundSet.PlaceMode). The values are the compiled
/// serializer's wire numbers 0 to 2.
/// </summary>
public enum TakeItEasyPlaceMode
{
	SoloPlacement = 0,
	FixedDrop = 1,
	GapDrop = 2
}
