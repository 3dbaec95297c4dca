using System;
using UnityEngine;

/// <summary>
/// Shows the scene's popup, the object that carries the PopUp component (it may be inactive). Its
/// children, found by name directly below it:
///   "Title"     UILabel with the title
///   "Text"      UILabel with the message
///   "Positive"  button; a UILabel on it or below it shows its text
///   "Negative"  button, the same; hidden when the popup has one button
///   "Alert"     button of GenericAlert, hidden while a popup shows
/// The buttons get NGUI's OnClick message; Show adds a GenericPopUp component to each of them to
/// receive it. A click hides the popup object and then hands the callback Positive or Negative.
/// Texts are localization keys and are translated here. A text that is no key, as the already
/// translated texts LimitAccess passes, comes back unchanged from Translate.
/// A popup shown while another one is open replaces it.
/// </summary>
public class GenericPopUp : MonoBehaviour
{
	[SerializeField]
	private PopUpStatus m_answer;

	private static GameObject s_popUp;
	private static Action<PopUpStatus> s_callback;

	public static void Show(string title, string text, string ok)
	{
		Show(title, text, ok, null, null);
	}

	public static void Show(string title, string text, string ok, Action<PopUpStatus> callback)
	{
		Show(title, text, ok, null, callback);
	}

	public static void Show(string title, string text, string positive, string negative, Action<PopUpStatus> callback)
	{
		GameObject popUp = FindPopUp();
		if (popUp == null)
		{
			Debug.LogError("GenericPopUp.Show(" + title + "): no object with a PopUp component");
			return;
		}

		popUp.SetActive(true);
		SetChildActive(popUp, "Alert", false);
		SetLabel(popUp, "Title", title);
		SetLabel(popUp, "Text", text);
		SetButton(popUp, "Positive", positive, PopUpStatus.Positive);
		SetButton(popUp, "Negative", negative, PopUpStatus.Negative);
		s_callback = callback;
	}

	/// <summary>
	/// The object with the PopUp component, looked up again when the one found last is gone.
	/// </summary>
	public static GameObject FindPopUp()
	{
		if (s_popUp == null)
		{
			foreach (PopUp popUp in Resources.FindObjectsOfTypeAll(typeof(PopUp)))
			{
				s_popUp = popUp.gameObject;
				break;
			}
		}
		return s_popUp;
	}

	/// <summary>
	/// Sets the child with this name active or inactive and returns it, or null when it is missing.
	/// </summary>
	public static GameObject SetChildActive(GameObject popUp, string childName, bool active)
	{
		Transform child = popUp.transform.Find(childName);
		if (child == null)
		{
			return null;
		}
		child.gameObject.SetActive(active);
		return child.gameObject;
	}

	private static void SetLabel(GameObject popUp, string childName, string key)
	{
		GameObject child = SetChildActive(popUp, childName, true);
		if (child != null)
		{
			UILabel label = child.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = Services.Localization.Translate(key);
			}
		}
	}

	/// <summary>
	/// A button without a text (null) is hidden.
	/// </summary>
	private static void SetButton(GameObject popUp, string childName, string key, PopUpStatus answer)
	{
		GameObject button = SetChildActive(popUp, childName, key != null);
		if (button == null || key == null)
		{
			return;
		}

		GenericPopUp receiver = button.GetComponent<GenericPopUp>();
		if (receiver == null)
		{
			receiver = button.AddComponent<GenericPopUp>();
		}
		receiver.m_answer = answer;

		UILabel label = button.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = Services.Localization.Translate(key);
		}
	}

	private void OnClick()
	{
		GameObject popUp = FindPopUp();
		if (popUp != null)
		{
			popUp.SetActive(false);
		}

		// Taken before the call, so the callback may show the next popup with a callback of its own.
		Action<PopUpStatus> callback = s_callback;
		s_callback = null;
		if (callback != null)
		{
			callback(m_answer);
		}
	}
}
