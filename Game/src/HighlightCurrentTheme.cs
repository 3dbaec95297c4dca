/// <summary>
/// Highlight theme.
/// </summary>
using UnityEngine;

public class HighlightCurrentTheme : MonoBehaviour {

	[SerializeField]
	private GameObject m_highlight;

	[SerializeField]
	private string m_themeName;

	private void Start () {
		UpdateHighlight();
	}

	private void MenuShow() {
		UpdateHighlight();
	}

	private void ThemeChange(Theme theme) {
		UpdateHighlight();
	}
	/// <summary>
	/// Turns the highlight on only while the current theme's GameObject name equals m_themeName; if
	/// the highlight, the theme service or the current theme is null, the highlight keeps its
	/// state.
	/// </summary>
	private void UpdateHighlight() {
		if (m_highlight != null && Services.Theme != null && Services.Theme.CurrentTheme != null) {
			m_highlight.SetActive(Services.Theme.CurrentTheme.name == m_themeName);
		}
	}
}
