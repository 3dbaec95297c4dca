/*
 * When MenuShow is called, logs and asks the achievement manager to check unlocks.
 */
using UnityEngine;

public class CheckUnlocked : MonoBehaviour {

	private void MenuShow()
	{
        Debug.Log("CheckUnlocked");
        Services.AchievementManager.CheckUnlocked();
	}
}
