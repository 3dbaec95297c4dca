/*
 * Sends each source UI camera's output into its own RenderTexture sized by the player count. With
 * two players, OnGUI draws both textures around the screen centre, the second turned a further 180
 * degrees from the first. The textures are released in OnDestroy.
 */
using UnityEngine;

public class SplitScreen : MonoBehaviour {

	[SerializeField]
	private Material m_mat;

	[SerializeField]
	private Texture m_testTex;

    [SerializeField]
	private UICamera[] m_sourceCam;
	private RenderTexture[] m_tex;

	void Start () {

		int players = m_sourceCam.Length;
		m_tex = new RenderTexture[players];
		int width = 0;
		int height = 0;
		// Sizes per texture: one player uses the full screen; two use screen height by half screen
		// width (1920×1080 gives 1080×960); three or four use a quarter of the screen.
		if (players <= 1) {
			width = Screen.width;
			height = Screen.height;
		} else if (players <= 2) { 
			width = Screen.height;
			height = Screen.width / 2;
		} else if (players <= 4) {
			width = Screen.width / 2;
			height = Screen.height / 2; 
		} else {
			Debug.LogError("Unsupportet Panel Size:" + players);
		}

		for (int i = 0; i < players; i++) {
			RenderTexture rt = new RenderTexture(width, height, 0, RenderTextureFormat.RGB565);
			rt.useMipMap = false;
			rt.filterMode = FilterMode.Point;
			m_tex[i] = rt;
			UICamera sCam = m_sourceCam[i];
			Camera cam = sCam.camera;
			cam.targetTexture = rt;
			Rect rect = cam.rect;
			rect.width = 1.0001f;
			cam.rect = rect;
		}
	}

	void OnDestroy () {
		if (m_tex != null) {
			foreach (RenderTexture rt in m_tex) {
				rt.Release();
			}
		}
	}

	void OnGUI () {

		if (m_sourceCam.Length == 2) {

			// RotateAroundPivot adds to GUI.matrix, so the second call below leaves the second
			// texture at 270 degrees in total, facing the first.
			GUIUtility.RotateAroundPivot(90f, new Vector2(Screen.width/2,Screen.height/2));
			GUI.DrawTexture(new Rect((Screen.width - Screen.height)/2, Screen.height/2, Screen.height, Screen.width/2), m_tex[0], ScaleMode.ScaleToFit);

			GUIUtility.RotateAroundPivot(180f, new Vector2(Screen.width/2,Screen.height/2));
			GUI.DrawTexture(new Rect((Screen.width - Screen.height)/2, Screen.height/2, Screen.height, Screen.width/2), m_tex[1], ScaleMode.ScaleToFit);
		}
	 }

	 void OnPostRender () {

		if (m_sourceCam.Length == 2) {
		} else if (m_sourceCam.Length >= 3) {
			DrawQuad();
		}
	 }

	 void DrawDual() {
	 	Debug.Log("DrawDual");
	 	Rect rect = new Rect(0f,0f, (float)Screen.width, (float)Screen.width);
	 	Graphics.DrawTexture(rect, m_testTex);
	 }

	 void DrawQuad () {
	 }
}
