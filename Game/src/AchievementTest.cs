/*
 * Runs a one-off achievement test and draws a small debug GUI. The first Update after sign-in
 * resets the tracker once and steps each test value from its start value to its end value in five
 * steps, asking the achievement manager to re-check after each step. OnGUI draws buttons that open
 * the achievement and leaderboard screens.
 */
using UnityEngine;

public class AchievementTest : MonoBehaviour
{
	/// <summary>
	/// Cleared on the first signed-in frame, so the tracker test runs only once per component.
	/// </summary>
	bool m_loggedInTest = true;

	public AchievementTest(){
	}

	void Update(){
		if(m_loggedInTest && Services.Auth.IsSignedIn){
			m_loggedInTest = false;
			TestTracker(Services.Savegame.AchievementTracker,Services.AchievementManager);
		}
	}

	class TrackTest
	{
		public TrackNames key;
		public float startValue;
		public float endValue;

		public TrackTest(){
		}

		public void Set(Tracker tracker, float progress){
			var value = Mathf.Lerp(startValue,endValue,progress);
			Debug.Log("Test Track:"+key+", value:"+value);
			tracker.TrackValue((int)key,value);
		}
	}

	void TestTracker(Tracker tracker, AchievementManager manager){
		tracker.Reset();
		var progressTests = new TrackTest[]{
			new TrackTest{key = TrackNames.HighScoreClassic,startValue = 30, endValue = 310},

		};

		foreach(var test in progressTests)
		{
			// Progress i/4 runs 0, 0.25, 0.5, 0.75, 1; for HighScoreClassic the lerp from 30 to
			// 310 tracks 30, 100, 170, 240 and 310.
			for(int i = 0; i < 5; i++){
				test.Set(tracker, i/4f);
				manager.CheckEndRound();
				manager.CheckTilePlace();
			}
		}
	}


	void OnGUI(){
		GUILayout.BeginArea(new Rect(100,100,400,150));
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("ShowAchievementsUI")){
			Services.GameRecords.ShowAchievementUI();
		}
		if(GUILayout.Button("ShowLeaderboardUI")){
			Services.GameRecords.ShowScoreUI();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
