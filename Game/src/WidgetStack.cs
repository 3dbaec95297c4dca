using UnityEngine;

/// <summary>
/// Lines up the widgets of its direct children one after another: StackVertical from the top
/// downwards by their heights, StackHorizontal from the left to the right by their widths. Only
/// active children with a UIWidget take part; each widget is taken to have its pivot at its top
/// (vertical) or left (horizontal) edge. ContentHeight is the height of the last vertical stack.
/// </summary>
public class WidgetStack : MonoBehaviour {

	private float m_contentHeight;

	public float ContentHeight
	{
		get { return m_contentHeight; }
	}

	/// <summary>
	/// Activates every child, so the caller can switch off the ones it does not need.
	/// </summary>
	public void ActivateAll()
	{
		Transform root = transform;
		for (int i = 0; i < root.childCount; i++)
		{
			root.GetChild(i).gameObject.SetActive(true);
		}
	}

	public void StackVertical()
	{
		m_contentHeight = Stack(true);
	}

	public void StackHorizontal()
	{
		Stack(false);
	}

	private float Stack(bool vertical)
	{
		float offset = 0f;
		Transform root = transform;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget == null || !child.gameObject.activeSelf)
			{
				continue;
			}
			Vector3 pos = child.localPosition;
			if (vertical)
			{
				pos.y = -offset;
				offset += widget.height;
			}
			else
			{
				pos.x = offset;
				offset += widget.width;
			}
			child.localPosition = pos;
		}
		return offset;
	}
}
