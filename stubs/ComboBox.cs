// Stand-in for the ComboBox OnGUI helper RuntimeLogger uses (new ComboBox(), List). Drawn with
// GUILayout buttons so the OnGUI recording sees it: a button with the selected entry; pressing it
// opens the list below it (one button per entry) or closes it; pressing an entry selects it.
using UnityEngine;

public class ComboBox
{
	private bool m_open;
	private int m_selected;

	/// <summary>
	/// Returns the selected index. The entry whose text is buttonText counts as selected, so the
	/// caller's own choice stays. The rect and style are not used: the buttons go into the layout.
	/// </summary>
	public int List(Rect rect, string buttonText, GUIContent[] list, GUIStyle listStyle)
	{
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i].text == buttonText)
			{
				m_selected = i;
				break;
			}
		}

		if (GUILayout.Button(buttonText))
			m_open = !m_open;

		if (m_open)
		{
			for (int i = 0; i < list.Length; i++)
			{
				if (GUILayout.Button(list[i].text))
				{
					m_selected = i;
					m_open = false;
				}
			}
		}
		return m_selected;
	}
}
