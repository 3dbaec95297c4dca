/*
 * Coroutines that show the intro or done overlay with the field blocked for locktime seconds, then
 * hide both through Reset.
 */
using UnityEngine;
using System.Collections;

public class IntroDisplay : MonoBehaviour 
{
	[SerializeField] private GameObject m_fieldBlocker;
	[SerializeField] private Animator m_anim;
	[SerializeField] private UILabel m_labDoneText;

	public IEnumerator ShowIntro(float locktime, bool hasControls)
	{
		gameObject.SetActive(true);
		m_fieldBlocker.gameObject.SetActive(true);
		// Without controls no start animation plays, but the overlay still shows and blocks the
		// field for locktime.
		if(hasControls)
			m_anim.Play("FieldStart");
		yield return new WaitForSeconds(locktime);
			
		Reset();
	}

	public IEnumerator ShowDone(float locktime, string doneText)
	{
		m_labDoneText.text = doneText;
		gameObject.SetActive(true);
		m_fieldBlocker.gameObject.SetActive(true);
		m_anim.Play("FieldDone");
		yield return new WaitForSeconds(locktime);
		Reset();
	}
	
	public void Reset()
	{
		m_fieldBlocker.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
}
