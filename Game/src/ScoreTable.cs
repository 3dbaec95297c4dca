/// <summary>
/// The leaderboards. The value is the index into AchievementManager's leaderboard id tables of
/// seven entries, so it must stay within 0..6.
/// </summary>
public enum ScoreTable
{
	Classic = 0,
	ClassicMaster = 1,
	Progressive = 2,
	ProgressiveMaster = 3,
	Puzzle = 4,
	PuzzleMaster = 5,
	Versus = 6
}
