/// <summary>
/// An item of a weighted random pick (GameHelper.RandomSelect): its weight for the given parameter.
/// </summary>
public interface IChance
{
	int GetChance(int param);
}
