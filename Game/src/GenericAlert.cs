using System;
using UnityEngine;

/// <summary>
/// A notice that asks to be tapped, shown on the popup object (see GenericPopUp) through its child
/// "Alert": the popup object is activated with only that child showing. A tap (NGUI's OnClick on
/// "Alert", received by a GenericAlert component that Show adds there) hides it and hands the
/// callback PopUpStatus.Positive. A popup that is open has priority: Show then does nothing, and
/// GenericPopUp.Show hides an alert.
/// </summary>
public class GenericAlert : MonoBehaviour
{
	private static Action<PopUpStatus> s_callback;

	public static void Show(Action<PopUpStatus> callback)
	{
		GameObject popUp = GenericPopUp.FindPopUp();
		if (popUp == null)
		{
			Debug.LogError("GenericAlert.Show: no object with a PopUp component");
			return;
		}
		if (popUp.activeSelf && !IsAlertActive(popUp))
		{
			return;
		}

		popUp.SetActive(true);
		GenericPopUp.SetChildActive(popUp, "Title", false);
		GenericPopUp.SetChildActive(popUp, "Text", false);
		GenericPopUp.SetChildActive(popUp, "Positive", false);
		GenericPopUp.SetChildActive(popUp, "Negative", false);
		GameObject alert = GenericPopUp.SetChildActive(popUp, "Alert", true);
		if (alert == null)
		{
			Debug.LogError("GenericAlert.Show: the popup has no child \"Alert\"");
			popUp.SetActive(false);
			return;
		}
		if (alert.GetComponent<GenericAlert>() == null)
		{
			alert.AddComponent<GenericAlert>();
		}
		s_callback = callback;
	}

	/// <summary>
	/// Hides the alert; a popup that is open stays.
	/// </summary>
	public static void Hide()
	{
		s_callback = null;
		GameObject popUp = GenericPopUp.FindPopUp();
		if (popUp != null && popUp.activeSelf && IsAlertActive(popUp))
		{
			GenericPopUp.SetChildActive(popUp, "Alert", false);
			popUp.SetActive(false);
		}
	}

	private static bool IsAlertActive(GameObject popUp)
	{
		Transform alert = popUp.transform.Find("Alert");
		return alert != null && alert.gameObject.activeSelf;
	}

	private void OnClick()
	{
		// Taken before Hide clears it.
		Action<PopUpStatus> callback = s_callback;
		Hide();
		if (callback != null)
		{
			callback(PopUpStatus.Positive);
		}
	}
}
