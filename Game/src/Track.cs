/// <summary>
/// Savegame's names for the achievement tracker's ids. Each is the TrackNames id of the same
/// track, so Savegame and AchievementManager read and write one set of values. The stored track
/// itself is Tracker.Track.
/// </summary>
public static class Track
{
	public enum TrackId
	{
		SCORE_CLASSIC = (int)TrackNames.HighScoreClassic,
		SOLVED_PUZZLES = (int)TrackNames.PuzzlesByTotal,
		PAGE_PUZZLES = (int)TrackNames.PuzzlesByCurrentLevel,
		STRIPES_VERTICAL = (int)TrackNames.MaxVertical,
		STRIPES_TOPRIGHT = (int)TrackNames.MaxTopRight,
		STRIPES_TOPLEFT = (int)TrackNames.MaxTopLeft,
		STRIPES_LONGEST_123 = (int)TrackNames.DoubleHorisontalAmount,
		STRIPES_LONGEST_456 = (int)TrackNames.DoubleVerticalAmount,
		STRIPES_LONGEST_789 = (int)TrackNames.DoubleOtherAmount,
		STAGE = (int)TrackNames.ProgressiveStage,
		PSTAGE_MAXIMUM_SCORE = (int)TrackNames.HighScoreProgressive,
		SCORE_VERSUS = (int)TrackNames.HighScoreVersus,
		MP_WON_CLASSIC = (int)TrackNames.MultiplayerClassicWins,
		MP_WON_PUZZLE = (int)TrackNames.MultiplayerPuzzleWins
	}
}
