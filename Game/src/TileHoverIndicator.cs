/*
 * Fades two sprites to show whether a dragged tile is over a valid slot. A drag start or an
 * invalid hover shows the invalid sprite, a slot hover shows the valid one, and a drop or failed
 * drop hides both.
 */
using UnityEngine;

public class TileHoverIndicator : MonoBehaviour
{
	enum HoverState { NoDrag, Valid, Invalid };

	#region Properties

	[SerializeField]
	float m_time;

	[SerializeField]
	UISprite m_spriteValid;

	[SerializeField]
	UISprite m_spriteInvalid;

	HoverState m_state;
	HoverState State
	{
		get { return m_state; }
		// Acts only on a change, so repeated messages do not restart the fades; both sprites start
		// hidden, which matches the default NoDrag state.
		set 
		{ 
			if (m_state != value)
			{
				m_state = value;
				
				if (m_state == HoverState.NoDrag || m_state == HoverState.Valid)
				{
					TweenAlpha.Begin(m_spriteInvalid.gameObject, m_time, 0f);
				}
				
				if (m_state == HoverState.NoDrag || m_state == HoverState.Invalid)
				{
					TweenAlpha.Begin(m_spriteValid.gameObject, m_time, 0f);
				}
				
				if (m_state == HoverState.Valid)
				{
					TweenAlpha.Begin(m_spriteValid.gameObject, m_time, 1f);
				}
				
				if (m_state == HoverState.Invalid)
				{
					TweenAlpha.Begin(m_spriteInvalid.gameObject, m_time, 1f);
				}
			}
		}
	}

	#endregion
	
	void Start ()
	{
		m_spriteValid.alpha = 0f;
		m_spriteInvalid.alpha = 0f;
	}
	
	void OnDropStart ()
	{
		State = HoverState.Invalid;
	}

	void OnHoverSlot (UIDropSlot slot)
	{
		State = HoverState.Valid;
	}

	void OnHoverInvalid ()
	{
		State = HoverState.Invalid;
	}

	void OnDropItem (GameObject obj)
	{
		State = HoverState.NoDrag;
	}

	void OnDropItemFailed ()
	{
		State = HoverState.NoDrag;
	}
}
