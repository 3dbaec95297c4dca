/*
 * Runs a screen transition by rendering the camera once into a texture, showing that frozen frame
 * on an NGUI texture and letting an Animator play loop and end states over it. Start creates the
 * texture at the camera's pixel size and registers the component as a service. StartTransition
 * sets TransitionActive, captures the frame and triggers the loop; EndTransition triggers the end
 * animation and clears the flag.
 */
using UnityEngine;
using System.Collections;

public class RenderToTextureScreenTransition : MonoBehaviour, IScreenTransition {
	
	[SerializeField] private Camera m_camera;
	[SerializeField] private RenderTexture m_tex;
	[SerializeField] private Animator m_anim;
	
	[SerializeField] private string m_loopAnimEvent;
	[SerializeField] private string m_endAnimEvent;
	
	[SerializeField] private UITexture m_texDispaly;
	[SerializeField] private UIWidget m_texBackground;
	[SerializeField] private UIRoot m_nguiRoot;
	
	private bool m_transitionActive = false;
	public bool TransitionActive
	{
		get
		{
			return m_transitionActive;
		}
	}
	
	
	void Start()
	{
		m_tex = new RenderTexture(
				(int)m_camera.pixelWidth,
				(int)m_camera.pixelHeight,
				24,
				RenderTextureFormat.Default
		);
		
		Services.SetService(this);
	}
	
	
	public void StartTransition()
	{
		m_transitionActive = true;
		int texH = m_nguiRoot.activeHeight;
		// Width follows the screen aspect at the NGUI root height, plus 1: a height of 768 on a
		// 1920x1080 screen gives 1365.33, truncated to 1365, plus 1 makes 1366.
		int texW = (int)(texH * ((float)Screen.width/(float)Screen.height)) + 1;
					
		// The texture is rebuilt only when the camera's pixel size differs from the texture's.
		if(m_tex.width != m_camera.pixelWidth ||
			m_tex.height != m_camera.pixelHeight)
		{
			m_tex.Release();
			m_tex = new RenderTexture(
				(int)m_camera.pixelWidth,
				(int)m_camera.pixelHeight,
				24,
				RenderTextureFormat.Default
			);
		}
		
		m_texDispaly.width = texW;
		m_texDispaly.height = texH;
		m_texDispaly.mainTexture = m_tex;
		
		// Rendering once with the target set and then clearing it captures a single frame and
		// sends the camera's output back to the screen.
		m_camera.targetTexture = m_tex;
		m_camera.Render();
		m_camera.targetTexture = null;
		
		gameObject.SetActive(true);
		m_anim.SetTrigger(m_loopAnimEvent);
		
		StartCoroutine(StartTransitionWorker());
	}
	
	private IEnumerator StartTransitionWorker()
	{
		// Marking the widgets changed one frame later makes NGUI redraw them with the captured
		// texture.
		yield return null;// wait for render
		m_texDispaly.MarkAsChanged();
		m_texBackground.MarkAsChanged();
	}
	
	public void EndTransition()
	{
		m_anim.SetTrigger(m_endAnimEvent);
		m_transitionActive = false;
	}
}
