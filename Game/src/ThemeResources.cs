using UnityEngine;

/// <summary>
/// The heavy assets of one theme, on the resource object "Theme/&lt;Name&gt;Resources" (or its
/// "_2k" variant) that Theme.Load loads.
/// </summary>
public class ThemeResources : MonoBehaviour {

	[SerializeField]
	private UIAtlas m_content;

	[SerializeField]
	private UIAtlas m_contentEffect;

	[SerializeField]
	private Texture m_backgroundTexture;

	[SerializeField]
	private Shader m_backgroundShader;

	[SerializeField]
	private Font m_mainFont;

	public UIAtlas Content {
		get {
			return m_content;
		}
	}

	public UIAtlas ContentEffect {
		get {
			return m_contentEffect;
		}
	}

	public Texture BackgroundTexture {
		get {
			return m_backgroundTexture;
		}
	}

	public Shader BackgroundShader {
		get {
			return m_backgroundShader;
		}
	}

	public Font MainFont {
		get {
			return m_mainFont;
		}
	}
}
