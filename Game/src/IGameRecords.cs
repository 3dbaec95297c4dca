/// <summary>
/// Reports achievement values and leaderboard scores, and opens their UIs, either all leaderboards
/// or one by id.
/// </summary>
public interface IGameRecords
{

    void ReportAchievement(string achievementId, double value);

    void ReportScore(string leaderboardId, long score);

    void ShowAchievementUI();

    void ShowScoreUI();
    void ShowScoreUI(string leaderboard);

}
