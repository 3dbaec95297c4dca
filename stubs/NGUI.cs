// Stand-in for the NGUI (3.6+) user interface toolkit: the members the game's scripts call.
// There is no rendering: widgets hold their values, tweens move those values over game time,
// UICamera touches come from the host through UICamera.InjectTouch, and Localization reads
// the "Localization" text asset (CSV) through Resources.Load.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // Nothing is drawn, so there is no geometry to rebuild.
    public void MarkAsChanged()
    {
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public Object ambigiousFont;
    public Font trueTypeFont;
    public int fontSize = 16;
    public FontStyle fontStyle = FontStyle.Normal;
    public int spacingY;
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    public Type type = Type.Simple;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;

    // Without atlas art there is no sprite size to take over; the widget keeps its size.
    public void MakePixelPerfect()
    {
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Shader shader;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}

public class UIFont : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    public int depth;
    public Vector2 clipOffset;

    // Nothing is drawn, so there is nothing to rebuild.
    public void Invalidate(bool includeChildren)
    {
    }

    // The panel does not clip: its view is the whole screen.
    public Vector2 GetViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    /// <summary>
    /// The area the child widgets cover, in this object's space (widgets centred on their
    /// position; rotations are ignored).
    /// </summary>
    public Bounds bounds
    {
        get
        {
            float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;
            bool any = false;
            foreach( var w in GetComponentsInChildren<UIWidget>() ) {
                float x0 = -w.width * 0.5f, y0 = -w.height * 0.5f, x1 = -x0, y1 = -y0;
                for( Transform t = w.transform; t != transform && t != null; t = t.parent ) {
                    Vector3 s = t.localScale, p = t.localPosition;
                    x0 = x0 * s.x + p.x; x1 = x1 * s.x + p.x;
                    y0 = y0 * s.y + p.y; y1 = y1 * s.y + p.y;
                }
                if( x0 > x1 ) { float f = x0; x0 = x1; x1 = f; }
                if( y0 > y1 ) { float f = y0; y0 = y1; y1 = f; }
                minX = any ? System.Math.Min( minX, x0 ) : x0;
                minY = any ? System.Math.Min( minY, y0 ) : y0;
                maxX = any ? System.Math.Max( maxX, x1 ) : x1;
                maxY = any ? System.Math.Max( maxY, y1 ) : y1;
                any = true;
            }
            return new Bounds( new Vector3( (minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f ),
                new Vector3( maxX - minX, maxY - minY, 0f ) );
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback m_callback;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    /// <summary>
    /// Runs every delegate of the list; a delegate may add or remove delegates while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach( var d in list.ToArray() ) {
            if( d != null && d.m_callback != null ) d.m_callback();
        }
    }
}

/// <summary>
/// A check box. Toggles with the same non-zero group are radio buttons: checking one unchecks
/// the other enabled toggles of the group, and clicking a checked one leaves it checked.
/// </summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    private static readonly List<UIToggle> s_enabled = new List<UIToggle>();

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool m_value;

    public bool value
    {
        get { return m_value; }
        set
        {
            if( m_value == value ) return;
            if( value && group != 0 ) {
                foreach( var other in s_enabled.ToArray() ) {
                    if( other != this && other.group == group ) other.value = false;
                }
            }
            m_value = value;
            var previous = current;
            current = this;
            EventDelegate.Execute( onChange );
            current = previous;
        }
    }

    void OnEnable()
    {
        s_enabled.Add( this );
    }

    void OnDisable()
    {
        s_enabled.Remove( this );
    }

    // What a tap on the toggle does (the host sends "OnClick").
    void OnClick()
    {
        if( enabled && (group == 0 || !m_value) ) value = !m_value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    private float m_value;

    public float value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01( value ); }
    }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>The virtual screen height the interface is laid out for.</summary>
    public int activeHeight { get; set; } = 720;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
}

/// <summary>
/// The event camera. Touches come from the host through InjectTouch: one finger, touch id 0,
/// present from its press to its release, as on a device.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        /// <summary>True while the touch is down.</summary>
        public bool pressStarted;
        /// <summary>The camera of the first enabled UICamera when the touch went down.</summary>
        public Camera pressedCam;
    }

    private const int HostTouchId = 0;

    private static readonly List<UICamera> s_enabled = new List<UICamera>();
    private static readonly Dictionary<int, MouseOrTouch> s_touches = new Dictionary<int, MouseOrTouch>();

    /// <summary>Number of touches that are down.</summary>
    public static int touchCount
    {
        get { return s_touches.Count; }
    }

    /// <summary>The touch with that id; a touch that is not down reads as a fresh, unpressed one.</summary>
    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        return s_touches.TryGetValue( id, out touch ) ? touch : new MouseOrTouch();
    }

    /// <summary>
    /// Host input: phase 0 presses touch 0 at screenPos, 1 moves it there, 2 moves it there and
    /// releases it (it then disappears). Move and release without a press are ignored.
    /// </summary>
    public static void InjectTouch(Vector2 screenPos, int phase)
    {
        MouseOrTouch touch;
        if( phase == 0 ) {
            touch = new MouseOrTouch();
            touch.pressStarted = true;
            touch.pressedCam = s_enabled.Count > 0 ? s_enabled[0].GetComponent<Camera>() : null;
            s_touches[HostTouchId] = touch;
        } else if( !s_touches.TryGetValue( HostTouchId, out touch ) ) {
            return;
        }
        touch.pos = screenPos;
        if( phase == 2 ) {
            touch.pressStarted = false;
            s_touches.Remove( HostTouchId );
        }
    }

    void OnEnable()
    {
        s_enabled.Add( this );
    }

    void OnDisable()
    {
        s_enabled.Remove( this );
    }
}

/// <summary>
/// Base of the tweens: moves a value from where it was to the end value over the duration in
/// game time, shaped by animationCurve when one is set, and ends exactly on the end value.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;

    private float m_duration;
    private float m_elapsed;

    /// <summary>Applies the value at factor (0 start, 1 end).</summary>
    protected abstract void Apply(float factor);

    protected static T Get<T>(GameObject go) where T : UITweener, new()
    {
        var tween = go.GetComponent<T>();
        return tween != null ? tween : go.AddComponent<T>();
    }

    protected void Play(float duration)
    {
        m_duration = duration;
        m_elapsed = 0f;
        enabled = duration > 0f;
        if( !enabled ) Apply( 1f );
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float f = Mathf.Clamp01( m_elapsed / m_duration );
        if( f < 1f ) {
            Apply( animationCurve != null ? animationCurve.Evaluate( f ) : f );
        } else {
            Apply( 1f );
            enabled = false;
        }
    }
}

public class TweenAlpha : UITweener
{
    private UIRect m_rect;
    private float m_from;
    private float m_to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tween = Get<TweenAlpha>( go );
        tween.m_rect = go.GetComponent<UIRect>();
        tween.m_from = tween.m_rect != null ? tween.m_rect.alpha : alpha;
        tween.m_to = alpha;
        tween.Play( duration );
        return tween;
    }

    protected override void Apply(float factor)
    {
        if( m_rect != null ) m_rect.alpha = factor >= 1f ? m_to : m_from + (m_to - m_from) * factor;
    }
}

public class TweenColor : UITweener
{
    private UIWidget m_widget;
    private Color m_from;
    private Color m_to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tween = Get<TweenColor>( go );
        tween.m_widget = go.GetComponent<UIWidget>();
        tween.m_from = tween.m_widget != null ? tween.m_widget.color : color;
        tween.m_to = color;
        tween.Play( duration );
        return tween;
    }

    protected override void Apply(float factor)
    {
        if( m_widget != null ) m_widget.color = factor >= 1f ? m_to : Color.Lerp( m_from, m_to, factor );
    }
}

public class TweenPosition : UITweener
{
    private bool m_worldSpace;
    private Vector3 m_from;
    private Vector3 m_to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin( go, duration, pos, false );
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        var tween = Get<TweenPosition>( go );
        tween.m_worldSpace = worldSpace;
        tween.m_from = worldSpace ? go.transform.position : go.transform.localPosition;
        tween.m_to = pos;
        tween.Play( duration );
        return tween;
    }

    protected override void Apply(float factor)
    {
        Vector3 p = factor >= 1f ? m_to : m_from + (m_to - m_from) * factor;
        if( m_worldSpace ) transform.position = p;
        else transform.localPosition = p;
    }
}

public class TweenScale : UITweener
{
    private Vector3 m_from;
    private Vector3 m_to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = Get<TweenScale>( go );
        tween.m_from = go.transform.localScale;
        tween.m_to = scale;
        tween.Play( duration );
        return tween;
    }

    protected override void Apply(float factor)
    {
        transform.localScale = factor >= 1f ? m_to : m_from + (m_to - m_from) * factor;
    }
}

public static class NGUITools
{
    // Nothing is drawn, so the panels need not rebuild after a reparenting.
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}

/// <summary>
/// The text table, read on first use from the text asset "Localization" (Resources.Load): CSV,
/// first row KEY followed by the language names (first one en-US), then one key a row. Fields
/// may be quoted ("" is a quote inside quotes, quoted fields may span lines) and the two
/// characters \n stand for a line break.
/// </summary>
public static class Localization
{
    private static Dictionary<string, string[]> s_dictionary;
    private static string[] s_languages;
    private static string s_language;

    public static Dictionary<string, string[]> dictionary
    {
        get { Load(); return s_dictionary; }
    }

    public static string[] knownLanguages
    {
        get { Load(); return s_languages; }
    }

    /// <summary>
    /// The language last set (the first known one before that). A language the table does not
    /// have reads texts from the first language column.
    /// </summary>
    public static string language
    {
        get
        {
            if( s_language != null ) return s_language;
            return knownLanguages.Length > 0 ? knownLanguages[0] : "";
        }
        set { s_language = value; }
    }

    /// <summary>
    /// The text of key in the current language; the first language's text when the language is
    /// unknown or its cell empty; the key itself for an unknown key.
    /// </summary>
    public static string Get(string key)
    {
        string[] row;
        if( key == null || !dictionary.TryGetValue( key, out row ) ) return key;
        int index = System.Array.IndexOf( s_languages, language );
        if( index >= 0 && row[index].Length > 0 ) return row[index];
        return row.Length > 0 && row[0].Length > 0 ? row[0] : key;
    }

    private static void Load()
    {
        if( s_dictionary != null ) return;
        s_dictionary = new Dictionary<string, string[]>();
        s_languages = new string[0];

        var asset = Resources.Load( "Localization" ) as TextAsset;
        if( asset == null ) {
            Debug.LogWarning( "Localization: no text asset \"Localization\"" );
            return;
        }

        var rows = ReadCsv( asset.text.TrimStart( '\uFEFF' ) );
        if( rows.Count == 0 ) return;
        s_languages = new string[rows[0].Count - 1];
        for( int i = 0; i < s_languages.Length; i++ ) s_languages[i] = rows[0][i + 1].Trim();

        for( int r = 1; r < rows.Count; r++ ) {
            string key = rows[r][0].Trim();
            if( key.Length == 0 ) continue;
            var values = new string[s_languages.Length];
            for( int i = 0; i < values.Length; i++ ) {
                values[i] = i + 1 < rows[r].Count ? rows[r][i + 1].Replace( "\\n", "\n" ) : "";
            }
            s_dictionary[key] = values;
        }
    }

    private static List<List<string>> ReadCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for( int i = 0; i < text.Length; i++ ) {
            char c = text[i];
            if( quoted ) {
                if( c != '"' ) field.Append( c );
                else if( i + 1 < text.Length && text[i + 1] == '"' ) { field.Append( '"' ); i++; }
                else quoted = false;
            } else if( c == '"' ) {
                quoted = true;
            } else if( c == ',' ) {
                row.Add( field.ToString() );
                field.Length = 0;
            } else if( c == '\n' || c == '\r' ) {
                if( c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ) i++;
                row.Add( field.ToString() );
                field.Length = 0;
                rows.Add( row );
                row = new List<string>();
            } else {
                field.Append( c );
            }
        }
        if( field.Length > 0 || row.Count > 0 ) {
            row.Add( field.ToString() );
            rows.Add( row );
        }
        return rows;
    }
}
