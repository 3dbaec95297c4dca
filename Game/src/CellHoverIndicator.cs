/*
 * Fades in and slightly shrinks a cell while a drag item hovers over it, then slowly fades it out
 * and restores its scale once hovering stops.
 */
using UnityEngine;

public class CellHoverIndicator : MonoBehaviour 
{
	[SerializeField]
	UISprite	m_hover;
	
	bool		m_isHover;
	bool		m_lastHover;

	[SerializeField]
	float		m_shotTime = 0.1f;
	[SerializeField]
	float		m_hideTime = 1.0f;
	
	void Start()
	{
		m_hover.alpha = 0.0f;
	}
	
	void OnHoverSlot(UIDragItem item)
	{
		m_isHover = true;
	}
	
	void Update()
	{
		if ( m_lastHover != m_isHover )
		{
			if ( m_isHover )
			{
				TweenAlpha.Begin(m_hover.gameObject, m_shotTime, 1.0f);
				TweenScale.Begin(gameObject, m_shotTime, Vector3.one*0.9f);
			} 
			else
			{
				TweenAlpha.Begin(m_hover.gameObject, m_hideTime, 0.0f);
				TweenScale.Begin(gameObject, m_hideTime, Vector3.one);
			}
		}
		m_lastHover = m_isHover;
		// OnHoverSlot must set the flag again every frame; clearing it here makes the first frame
		// without a hover call start the hide tween.
		m_isHover = false;
	}
}
