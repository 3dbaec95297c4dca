/*
 * Activates the panel and fills four labels with the given stage score and the stage best, overall
 * score and overall best read from Services.Savegame; each highlight turns on when its score
 * reaches its best.
 */
using UnityEngine;

public class StageInfoDisplay : MonoBehaviour {

	[SerializeField]
	private UILabel m_stageScore;

	[SerializeField]
	private UILabel m_stageBest;

	[SerializeField]
	private UILabel m_overallScore;

	[SerializeField]
	private UILabel m_overallBest;

	[SerializeField]
	private GameObject m_stageScoreHighlight;

	[SerializeField]
	private GameObject m_overallScoreHighlight;

	public void ShowInfo(int currentScore) {
		gameObject.SetActive(true);
		int stageHighscore = Services.Savegame.ProgressiveScoreCurrentStageMaximum;
		int overallScore = Services.Savegame.ProgressiveScoreOverall;
		int overallHighscore = Services.Savegame.ProgressiveScoreOverallMaximum;
		m_stageScore.text = string.Empty + currentScore;
		m_stageBest.text = string.Empty + stageHighscore;
		m_overallScore.text = string.Empty + overallScore;
		m_overallBest.text = string.Empty + overallHighscore;
		// With a stage best of 250, a current score of 250 lights the highlight; a score of 0
		// never does, even when the stored best is also 0.
		m_stageScoreHighlight.SetActive((currentScore >= stageHighscore) &&(currentScore != 0));
		m_overallScoreHighlight.SetActive((overallScore >= overallHighscore) &&(overallScore != 0));
	}
}
