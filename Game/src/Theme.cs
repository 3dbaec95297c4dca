/*
 * Holds one theme's inspector settings: cell animation timing and curve, effect prefabs, player
 * colours and per-style font and colour tables. It loads a ThemeResources prefab from Resources on
 * demand for atlases, the background and the main font. The per-style arrays are indexed by the
 * integer value of ThemeStyle, so each needs an entry for every style used. Load must succeed
 * before Content, ContentEffect, StyleBackground or StyleMainLabel read m_resources; Unlodad
 * clears it and unloads unused assets.
 */
using UnityEngine;

public class Theme : MonoBehaviour {
	
	//Configurable
	
	[SerializeField]
	private float m_cellAnimationTimeMin;
	
	[SerializeField]
	private float m_cellAnimationTimeMax;
	
	[SerializeField]
	private AnimationCurve m_cellAnimationCurve;
	
	[SerializeField]
	private GameObject m_effect;
	
	[SerializeField]
	private float m_effectLineScoredTimeAlive = 1.0f;

	[SerializeField]
	private GameObject m_effectLineScored;

	[SerializeField]
	private Color[] m_playerColors;

	[SerializeField]
	private Color[] m_playerBackgroundColors;

	[SerializeField]
	private UIFont[] m_font;
	
    [SerializeField]
    private int[] m_fontSize;

    [SerializeField]
	private FontStyle[] m_fontStyle;
	
	[SerializeField]
	private bool[] m_forceCaps;

	[SerializeField]
	private Color[] m_fontColor;

	[SerializeField]
	private int[] m_fontLineSpacing;

	[SerializeField]
	private Color[] m_color;
	
	[SerializeField]
	private UIBasicSprite.Type[] m_spriteType;

	[SerializeField]
	private Color m_backgroundColor;
		
	//Generated
	
	private ThemeResources m_resources;
	
	//Getter
	
	public float AnimationTimeMin {
		get {
			return m_cellAnimationTimeMin;
		}
	}
	
	public float AnimationTimeMax {
		get {
			return m_cellAnimationTimeMax;
		}
	}
	
	public AnimationCurve AnimationCurve {
		get {
			return m_cellAnimationCurve;
		}
	}
	
	public string Ident {
		get {
			return gameObject.name;
		}
	}
	
	public GameObject Effect {
		get {
			return m_effect;
		}
	}
	
	public Color[] PlayerColors {
		get {
			return m_playerColors;	
		}
	}
	
	public Color[] PlayerBackgroundColors {
		get {
			return m_playerBackgroundColors;
		}
	}
	
	public UIAtlas Content {
		get {
			return m_resources.Content;
		}
	}
	
	public UIAtlas ContentEffect {
		get {
			return m_resources.ContentEffect;
		}
	}

	/// <summary>
	/// Load this theme.
	/// </summary>
	public void Load() {

		// Loads at most once; a failed load leaves m_resources null, so a later call tries again.
		if (m_resources == null) {
			
			// Built from the GameObject name: "Ocean" gives "Theme/OceanResources", and
			// "Theme/OceanResources_2k" when a texture limit is set and the theme is not "Flat".
			string resName = GetThemeName(name);
			if (ThemeManager.GetTextureLimit() != 0 && Ident != "Flat") {
				resName = resName + "_2k";
			}
			Debug.Log("Load Theme Resources :" + resName);
			
			
			Object resObj = Resources.Load(resName);
			
			if (resObj != null)
			{
				Debug.Log("Resources.Load(" + resName + ")=" + resObj + " of type " + resObj.GetType().Name);
			
				GameObject resObject = resObj as GameObject;
				m_resources = resObject.GetComponent<ThemeResources>();
				
			}
			else
			{
				Debug.Log("Resources.Load(" + resName + ")=null");
			}
		}
	}
		
	/// <summary>
	/// Gets the name of the theme resource GameObject
	/// </summary>
	private string GetThemeName(string name) {
		return string.Format("Theme/{0}Resources", name);
	}

	/// <summary>
	/// Unlodad the theme.
	/// </summary>
	public void Unlodad() {
		
		if (m_resources != null)
		{
		}
		
		m_resources = null;
		
		// Clearing the reference first lets UnloadUnusedAssets free the resource assets that
		// nothing else still uses.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Destroys the atlas texture, its material, the atlas component and its GameObject; the
	/// texture is read from the material, so it is destroyed before the material.
	/// </summary>
	private void DestroyAtlas(UIAtlas atlas) {
		GameObject obj = atlas.gameObject;
		Material mat = atlas.spriteMaterial;
		Object.Destroy(mat.mainTexture);
		Object.Destroy(mat);
		atlas.spriteMaterial = null;
		Object.Destroy(atlas);
		Object.Destroy(obj);
	}
	
	/// <summary>
	/// Spawns the effect line scored.
	/// </summary>
	public void SpawnEffectLineScored(int value, Transform root, Vector3 offset, Color color) {
		
		// The copy is parented under root at offset, shows value in color and is destroyed after
		// m_effectLineScoredTimeAlive seconds, 1 by default.
		GameObject effect = Object.Instantiate(m_effectLineScored) as GameObject;
		
		if (effect != null) {
			
			Transform effectTransform = effect.transform;
			
			effectTransform.parent = root;
			// Assigning parent keeps the world transform, so the local scale is reset to one under
			// root.
			effectTransform.localScale = Vector3.one;
			effectTransform.localPosition = offset;
			
			UILabel textLabel = effect.GetComponentInChildren<UILabel>();
			
			if (textLabel != null) {
				textLabel.text = value.ToString();
				textLabel.color = color;
			}
			
			Object.Destroy(effect, m_effectLineScoredTimeAlive);
		}
	}
	
    /// <summary>
    /// Styles the specified label with a specific style.
    /// </summary>
	public void Style(ThemeStyle style, UILabel label) {
		// Reads five of the per-style tables at the same index; the force-caps table is not
		// applied here.
		label.ambigiousFont = GetFont(style);
		label.fontSize = GetFontSize(style);
		label.fontStyle = GetFontStyle(style);
		label.color = GetFontColor(style);
		label.spacingY = GetFontLineSpacing(style);
	}

	/// <summary>
	/// Styles the widget with the specified style.
	/// </summary>
	public void Style(ThemeStyle style, UIWidget widget) {
		widget.color = GetColor(style);
	}

	/// <summary>
	/// Styles the widget with the specified style.
	/// </summary>
	public void Style(ThemeStyle style, bool ignoreSpriteType, UIBasicSprite widget) {
		widget.color = GetColor(style);
		if (!ignoreSpriteType) {
			widget.type = GetSpriteType(style);
		}
	}
	
	/// <summary>
	/// Changes the background color, shader and texture of a texture.
	/// </summary>
	public void StyleBackground(UITexture tex) {
		tex.mainTexture = m_resources.BackgroundTexture;
		tex.color = m_backgroundColor;
		tex.shader = m_resources.BackgroundShader;
	}
	
	/// <summary>
	/// Sets the truetype font of a label.
	/// </summary>
	/// <param name='label'>
	/// Label.
	/// </param>
	public void StyleMainLabel(UILabel label) {
		label.trueTypeFont = m_resources.MainFont;
	}
	
    /// <summary>
    /// Gets the font for specific style.
    /// </summary>
	public UIFont GetFont(ThemeStyle style) {
		// A style with value 2 reads m_font[2]; a style past the end of the array throws an
		// IndexOutOfRangeException, as in each getter below.
		return m_font[(int) style];
	}
	
	public int GetFontSize(ThemeStyle style) {
		return m_fontSize[(int) style];
	}
	
	public FontStyle GetFontStyle(ThemeStyle style) {
		return m_fontStyle[(int) style];
	}
	
	public bool GetForceCaps(ThemeStyle style) {
		return m_forceCaps[(int) style];
	}
	
	public Color GetFontColor(ThemeStyle style) {
		return m_fontColor[(int) style];
	}
	
	public int GetFontLineSpacing(ThemeStyle style) {
		return m_fontLineSpacing[(int) style];
	}
	
	public Color GetColor(ThemeStyle style) {
		return m_color[(int) style];
	}
	
	public UIBasicSprite.Type GetSpriteType(ThemeStyle style) {
		return m_spriteType[(int) style];
	}
}
