using UnityEngine;

/// <summary>
/// Holds the game's Theme objects (m_themes; a theme's name is the name of its object) and the one
/// in use. In Awake it registers itself with Services and selects m_startTheme.
/// SelectTheme(name) is the entry point of the theme buttons (for instance a UICommand with the
/// Message "SelectTheme" and the theme's name as ParamString, Target this object): it Unlodads the
/// theme in use, Loads the new one, makes it CurrentTheme and tells every scene tree through
/// ThemeTree.
/// </summary>
public class ThemeManager : MonoBehaviour {

	[SerializeField]
	private Theme[] m_themes = new Theme[0];

	[SerializeField]
	private string m_startTheme = "Classic";

	/// <summary>
	/// Largest texture size the themes may use, 0 for no limit. With a limit, Theme.Load takes the
	/// "_2k" resources.
	/// </summary>
	[SerializeField]
	private int m_textureLimit;

	private static int s_textureLimit;

	private Theme m_currentTheme;

	public Theme CurrentTheme
	{
		get { return m_currentTheme; }
	}

	public static int GetTextureLimit()
	{
		return s_textureLimit;
	}

	void Awake()
	{
		s_textureLimit = m_textureLimit;
		Services.SetService(this);
		SelectTheme(m_startTheme);
	}

	/// <summary>
	/// An unknown name, or the theme already in use, changes nothing.
	/// </summary>
	public void SelectTheme(string themeName)
	{
		Theme theme = null;
		foreach (Theme candidate in m_themes)
		{
			if (candidate != null && candidate.name == themeName)
			{
				theme = candidate;
				break;
			}
		}
		if (theme == null)
		{
			Debug.LogWarning("ThemeManager.SelectTheme: no theme " + themeName);
			return;
		}
		if (theme == m_currentTheme)
		{
			return;
		}

		Debug.Log("ThemeManager.SelectTheme " + themeName);
		if (m_currentTheme != null)
		{
			m_currentTheme.Unlodad();
		}
		theme.Load();
		m_currentTheme = theme;

		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
		{
			if (go.transform.parent == null)
			{
				ThemeTree(go);
			}
		}
	}

	/// <summary>
	/// Sends ThemeChange(CurrentTheme) to every active component of the tree below root, root
	/// included, so it takes on the theme in use.
	/// </summary>
	public void ThemeTree(GameObject root)
	{
		if (m_currentTheme != null)
		{
			root.BroadcastMessage("ThemeChange", m_currentTheme, SendMessageOptions.DontRequireReceiver);
		}
	}
}
