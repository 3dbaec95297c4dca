/// <summary>
/// The ids of the achievement tracker's tracks, as AchievementManager names them. Letters1 to
/// Letters9 are 1 to 9: FieldAnalyser stores the count of each tile number under the number itself
/// (Savegame.SetNumberOfTiles). Savegame names the same ids in Track.TrackId. The ids are stored
/// in the savegame, so they must not change.
/// StageProgressive (a LimitAccess track name) is another name of ProgressiveStage.
/// </summary>
public enum TrackNames
{
	Letters1 = 1,
	Letters2 = 2,
	Letters3 = 3,
	Letters4 = 4,
	Letters5 = 5,
	Letters6 = 6,
	Letters7 = 7,
	Letters8 = 8,
	Letters9 = 9,
	HighScoreClassic = 10,
	ProgressiveStage = 11,
	PuzzlesByTotal = 12,
	PuzzlesByCurrentLevel = 13,
	MaxVertical = 14,
	MaxTopLeft = 15,
	MaxTopRight = 16,
	DoubleHorisontalAmount = 17,
	DoubleVerticalAmount = 18,
	DoubleOtherAmount = 19,
	HighScoreProgressive = 20,
	HighScoreVersus = 21,
	MultiplayerClassicWins = 22,
	MultiplayerPuzzleWins = 23,
	RateApp = 24,

	StageProgressive = ProgressiveStage
}
