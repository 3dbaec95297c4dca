// Stand-in for the Prime31 Etcetera plug-in (EtceteraAndroid, EtceteraAndroidManager), as Services
// and QUAVIREXCrossPromo call it: the dialogs are printed instead of shown. The market event is
// raised only when a host or test calls EtceteraAndroidManager.RaiseAskForReviewWillOpenMarket().
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	private static int s_launches;

	public static void enableImmersiveMode(bool enable)
	{
		Debug.Log("EtceteraAndroid: enableImmersiveMode " + enable);
	}

	public static void resetAskForReview()
	{
		Debug.Log("EtceteraAndroid: resetAskForReview");
		s_launches = 0;
	}

	public static void askForReviewNow(string title, string message, bool flag)
	{
		Debug.Log("EtceteraAndroid: review prompt \"" + title + "\": \"" + message + "\"");
	}

	/// <summary>
	/// Counts the calls of this process as launches and prints the prompt once launchesUntilPrompt
	/// is reached; the hours are printed, not waited for.
	/// </summary>
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool flag)
	{
		s_launches++;
		Debug.Log("EtceteraAndroid: askForReview launch " + s_launches + " of " + launchesUntilPrompt
			+ " (first after " + hoursUntilFirstPrompt + " h, then every " + hoursBetweenPrompts + " h)");
		if (s_launches == launchesUntilPrompt)
			askForReviewNow(title, message, flag);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action askForReviewWillOpenMarketEvent;

	/// <summary>What pressing "rate" in the review prompt does; call it on the main thread.</summary>
	public static void RaiseAskForReviewWillOpenMarket()
	{
		Debug.Log("EtceteraAndroidManager: askForReviewWillOpenMarketEvent");
		if (askForReviewWillOpenMarketEvent != null)
			askForReviewWillOpenMarketEvent();
	}
}
