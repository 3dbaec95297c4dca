/*
 * Scrolls a scroll view's content upward by moving its transform and the panel's clip offset
 * together, and wraps to below the view once the content has passed. Enabling resets to the top,
 * and every drag stops the scroll and restarts the delay, so scrolling resumes m_delay seconds
 * after the last drag from wherever the view was left.
 */
using UnityEngine;
using System.Collections;

public class AutoScoll : MonoBehaviour {

	[SerializeField]
	private UIScrollView m_view;
	[SerializeField]
	private float m_speed = 1f;
	[SerializeField]
	private float m_delay = 1f;
	private float m_contentheight;
	// Use this for initialization
	void Start () {
		// The content height is measured once here, so content that grows later still wraps at the
		// old height.
		m_contentheight = m_view.bounds.size.y;
	}
	
	void OnDrag()
	{
		StopAllCoroutines ();
		StartCoroutine (StartAutoScroll ());
	}
	void OnEnable()
	{
		Reset ();
		OnDrag ();
	}
	private IEnumerator StartAutoScroll()
	{
		yield return new WaitForSeconds (m_delay);
		yield return StartCoroutine (AutoScroll ());
	}

	private IEnumerator AutoScroll()
	{
		float tempY = m_view.transform.localPosition.y;
		
		while (true) {
			// Advances m_speed units once per frame, so the speed is tied to frame rate rather
			// than time.
			tempY += m_speed;
			
			if(tempY > m_contentheight)
			{
				// Jumping to minus one view height puts the content just below the visible area,
				// so it scrolls back in from the bottom.
				tempY = -m_view.panel.GetViewSize().y;
			}
			
			m_view.transform.localPosition = new Vector3(0f,tempY,0f);
			// The clip offset moves opposite to the position, so the clipping window stays over
			// the same screen area while the content moves under it.
			m_view.panel.clipOffset = new Vector3 (0f, -tempY);
			yield return 0;
		}
	}


	private void Reset()
	{
		m_view.transform.localPosition = new  Vector3(0f,0f,0f);
		m_view.panel.clipOffset = new Vector3 (0f, 0f);
	}
}
