/*
 * Draws an IMGUI debug panel showing controls, watched values and a rolling log, and registers
 * itself with DebugUtil as logger and control panel. Callers poll QueryButton and QueryOption
 * every frame, and each poll stamps the request with the frame count. OnGUI drops polled requests
 * that were not stamped in the current or previous frame. Buttons added by RegisterButton instead
 * stay until CancelButton and run their callback on click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RuntimeLogger : MonoBehaviour, DebugUtil.ILogger, DebugUtil.IControlPanel {
	[SerializeField] private int m_visibleLogItems;
	[SerializeField] private bool m_showInEditor;
	
	private string m_format = "{2}\t{1}:\t{0}";
	private Queue<string> m_messages;
	private Dictionary<string, object> m_watches = new Dictionary<string, object>();
	private List<ButtonRequest> m_buttons = new List<ButtonRequest>();
	private List<OptionRequest> m_options = new List<OptionRequest>();
	
	public static GUIStyle STYLE_HEADER;
	public static GUIStyle STYLE_CONTENT;
	
	class ButtonRequest {
		public string Label { get; set; }
		public bool State { get; set; }
		public int RequestTime { get; set; }
		public bool IsConstant { get; set; }
		public Action Command { get; set; }
		
		public void Check() {
			bool clicked = GUILayout.Button(Label);
			// OR-ing latches a click across frames until QueryButton reads and clears it.
			State |= clicked;
			if (clicked && Command != null) {
				// A failing callback is logged instead of thrown, so the rest of the panel still
				// draws.
				try {
					Command.Invoke();
				} catch (Exception ex) {
					Debug.LogException(ex);
				}
			}
		}
	}
	
	class OptionRequest {
		private string[] m_options;
		private GUIContent[] m_content;
		private ComboBox m_box = new ComboBox();
		
		public string Label { get; set; }
		public int State { get; set; }
		public int RequestTime { get; set; }
		public string[] Options {
			get { return m_options; }
			set {
				m_options = value;
				m_content = new GUIContent[value.Length];
				for (int i = 0; i < m_content.Length; i++) {
					m_content[i] = new GUIContent(value[i]);
				}
			}
		}
		
		public void Check() {
			GUIStyle listStyle = new GUIStyle();
			listStyle.normal.textColor = Color.white;
			listStyle.padding.bottom = 4;
			
			GUILayout.Label(Label);
			// The returned index selects the shown entry on the next draw, so State must stay
			// within the options array.
			State = m_box.List(new Rect(50, 100, 100, 20), m_options[State], m_content, listStyle);
		}
	}
	
	void Awake() {
		// Outside the editor, or with m_showInEditor set, the panel survives scene loads and
		// registers. Otherwise it disables itself and m_messages is never created.
		if (!UnityEngine.Application.isEditor || m_showInEditor) {
			DontDestroyOnLoad(gameObject);
			m_messages = new Queue<string>(m_visibleLogItems);
			DebugUtil.RegisterLogger(this);
			DebugUtil.RegisterControlPanel(this);
		} else {
			enabled = false;
		}
	}
	
	public static void InitStyle() {
		if (STYLE_CONTENT == null) {
			STYLE_CONTENT = new GUIStyle();
			STYLE_CONTENT.fontStyle = FontStyle.Normal;
			STYLE_CONTENT.normal.textColor = Color.white;
		}
		if (STYLE_HEADER == null) {
			STYLE_HEADER = new GUIStyle();
			STYLE_HEADER.fontStyle = FontStyle.Bold;
			STYLE_HEADER.fontSize = 20;
			STYLE_HEADER.normal.textColor = Color.white;
			STYLE_HEADER.margin = new RectOffset(0, 0, 10, 0);
		}
	}
	
	public void Log(LogLevel level, string message) {
		// Drops the oldest message first so the queue keeps a fixed window of recent entries.
		if (m_messages.Count >= m_visibleLogItems) {
			m_messages.Dequeue();
		}
		// At frame 120, message "hit" becomes "120", a tab, the level, a colon, a tab and "hit".
		m_messages.Enqueue(string.Format(m_format, 
			message,
			level,
			Time.frameCount));
	}
	
	public void WatchValue(string key, object value) {
		if (m_watches.ContainsKey(key)) {
			m_watches[key] = value;
		} else {
			m_watches.Add(key, value);
		}
	}
	
	void OnGUI() {
		InitStyle();

		float width = Screen.width - 100.0f;
		float height = Screen.height - 100.0f;

		DebugUtil.WatchValue("DPI", Screen.dpi);
		// Above 200 DPI everything draws at double scale, so the area is halved to stay on screen:
		// 2460x1500 becomes 1230x750.
		if (Screen.dpi > 200.0f) {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(2.0f, 2.0f, 2.0f));
			width *= 0.5f;
			height *= 0.5f;
		}
		
		GUILayout.BeginArea(new Rect(50, 50, width, height));
		
		GUILayout.Label("Controls", STYLE_HEADER);
		// Display Controls
		for (int i = m_buttons.Count - 1; i >= 0; i--) {
			var requestButton = m_buttons[i];
			requestButton.Check();
			// Iterating backwards keeps RemoveAt safe mid-loop. For example, a button queried at
			// frame 10 still draws in frames 10 and 11, and is removed in frame 12.
			if (!requestButton.IsConstant && requestButton.RequestTime < Time.frameCount-1) {
				m_buttons.RemoveAt(i);
			}
		}
		for (int i = m_options.Count - 1; i >= 0; i--) {
			var requestOption = m_options[i];
			requestOption.Check();
			// Options expire the same way but have no constant form.
			if (requestOption.RequestTime < Time.frameCount-1) {
				m_options.RemoveAt(i);
			}
		}
		// Display Watches
		GUILayout.Label("Watches", STYLE_HEADER);
		foreach (var pair in m_watches) {
			GUILayout.Label(pair.Key + ":\t" + pair.Value, STYLE_CONTENT);			
		}
		GUILayout.Label("Frame:\t" + Time.frameCount);
		// Display log
		GUILayout.Label("Log", STYLE_HEADER);
		foreach (var message in m_messages) {
			GUILayout.Label(message, STYLE_CONTENT);
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Returns whether the button was clicked since the last query; the first query creates it
	/// and returns false.
	/// </summary>
	public bool QueryButton(string label) {
		// Each query refreshes RequestTime, so the caller must query every frame to keep the
		// button visible.
		foreach (var b in m_buttons) {
			if (b.Label == label) {
				b.RequestTime = Time.frameCount;
				bool state = b.State;
				b.State = false;
				return state;
			}
		}
		var button = new ButtonRequest();
		button.RequestTime = Time.frameCount;
		button.Label = label;
		button.State = false;
		button.IsConstant = false;
		m_buttons.Add(button);
		return false;
	}
	
	/// <summary>
	/// These buttons never expire in OnGUI. Registering the same label twice adds a second button.
	/// </summary>
	public void RegisterButton(string label, Action callback) {
		var button = new ButtonRequest();
		button.RequestTime = Time.frameCount;
		button.Label = label;
		button.State = false;
		button.IsConstant = true;
		button.Command = callback;
		m_buttons.Add(button);
	}
	
	public void CancelButton(string label) {
		int removeIndex = -1;
		// With duplicate labels, only the last match is removed per call.
		for (int i = 0; i < m_buttons.Count; i++) {
			if (m_buttons[i].Label == label) {
				removeIndex = i;
			}
		}
		if (removeIndex > -1) {
			m_buttons.RemoveAt(removeIndex);
		}
	}
	
	public int QueryOption(string label, string[] list, int selected) {
		// An existing option ignores list and selected; only the first call for a label sets them.
		foreach (var o in m_options) {
			if (o.Label == label) {
				o.RequestTime = Time.frameCount;
				return o.State;
			}
		}
		var option = new OptionRequest();
		option.RequestTime = Time.frameCount;
		option.Label = label;
		option.Options = list;
		option.State = selected;
		m_options.Add(option);
		return selected;
	}
}
