using System.Collections;
using UnityEngine;

/// <summary>
/// One hex field.
/// could be the player or the tutorial
/// </summary>
public abstract class TieContainerBase : MonoBehaviour
{
    [SerializeField]
    Transform m_fieldScaleRoot;

    [SerializeField]
    GameObject[] m_fieldFillingObjects;

    [SerializeField]
    UIWidget m_background;

    int m_colorId;
    protected int m_playerID;
    public int PlayerId { get { return m_playerID; } }

    protected virtual void SetColorId(int colorId, bool animate)
    {
        // colorId indexes the theme's player background colour array directly, so it must lie
        // within that array's range.
        var col = Services.Theme.CurrentTheme.PlayerBackgroundColors[colorId];
        if (animate)
        {
            // The fade is started by name, so stopping by name halts an earlier fade.
            StopCoroutine("ChangeBackgroundColor");
            StartCoroutine("ChangeBackgroundColor", col);
        }
        else
        {
            m_background.color = col;
        }
    }

    protected IEnumerator ChangeBackgroundColor(Color newColor)
    {
        float time = 0.5F;
        float elapsedTime = 0.0F;
        Color startingColor = m_background.color;
        // Each frame lerps from the colour captured at the start, so the fade always takes about
        // half a second whatever the start colour. elapsedTime may pass 0.5 before the fraction
        // reaches exactly 1, so newColor is set once the loop ends.
        while (elapsedTime <= time)
        {
            m_background.color = Color.Lerp(startingColor, newColor, elapsedTime / time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        m_background.color = newColor;
    }

    /// <summary>
    /// Should the container request the latest game state over network
    /// </summary>
    public virtual bool RequestState { get { return false; } }

    /// <summary>
    /// Has the player done a complete field
    /// </summary>
    public virtual bool Completed
    {
        get
        {
            // Puzzle and Progress boards are never complete by default; subclasses decide
            // completion from their own state.
            if (FieldAnalyser.Mode == TakeItEasyMode.Puzzle || FieldAnalyser.Mode == TakeItEasyMode.Progress)
            {
                return false;
            }
            return true;
        }
    }

    public virtual bool Solved { get { return false; } }

    /// <summary>
    /// Return the current score
    /// </summary>
    public virtual FieldAnalyser.ScoreSet[] Score { get { return null; } }

    public virtual float Progress { get { return 0; } }


    /// <summary>
    /// Setup the container
    /// </summary>
    public virtual void SetupContainer(
        int players,
        int fieldID,
        int fields,
        float width,
        float height,
        float scale,
        float angle,
        float x,
        float y,
        bool enableControls,
        int colorId
        )
    {
        // The field index becomes the player id that later lookups in match results use.
        m_playerID = fieldID;

        SetColorId(colorId, false);
        m_fieldScaleRoot.localEulerAngles = new Vector3(0, 0, angle);
        m_fieldScaleRoot.localScale = Vector3.one * scale;
        // Scale, rotation and position are all applied to the scale root, so children are sized in
        // its scaled space.
        m_fieldScaleRoot.localPosition = new Vector3(x, y); ;

        foreach (var t in m_fieldFillingObjects)
        {
            var widget = t.GetComponent<UIWidget>();
            var collider = t.GetComponent<BoxCollider>();

            if (collider != null)
            {
                // Width and height are divided by scale so the on-screen size stays width by
                // height once the root is scaled. For example, width 400 at scale 2 gives a local
                // size of 200.
                collider.size = new Vector3(width / scale, height / scale, 1.0F);
            }
            if (widget != null)
            {
                // Widget sizes are integers, so fractional sizes are truncated.
                widget.SetDimensions((int)(width / scale), (int)(height / scale));
            }
        }
    }

    /// <summary>
    /// Setup a single round
    /// </summary>
    /// <param name="set">Set.</param>
    public virtual void SetupRound(TakeItEasyMode mode, TieRoundSet set)
    {

    }


    /// <summary>
    /// Reset the entire container
    /// </summary>
    public virtual void Reset()
    {

    }

    /// <summary>
    /// Show the intro animation
    /// </summary>
    /// <param name="time">Time.</param>
    public virtual void ShowIntro(float time)
    {

    }

    /// <summary>
    /// Is the intro animation done
    /// </summary>
    public virtual bool IsAnimationDone()
    {
        return true;
    }

    /// <summary>
    /// Show the outro animation
    /// </summary>
    /// <param name="time">Time.</param>
    public virtual void ShowOutro(float time)
    {

    }

    public virtual void ShowDone(float time, TieMatchResult res)
    {

    }

    /// <summary>
    /// Update the round
    /// </summary>
    /// <param name="time">Round time left</param>
    public virtual void UpdateRound(float time)
    {

    }

    /// <summary>
    /// Show the score display at the end of round
    /// </summary>
    public virtual void ShowEndOfRound(TieMatchResult res, float timeLeft = 0)
    {

    }

    public virtual void ShowEndOfMatch(TieMatchResult res, float timeLeft = 0)
    {

    }

    public virtual void ShowPause()
    {

    }

    public virtual void ShowHelp()
    {

    }

    public virtual bool CheckNextRound()
    {
        return true;
    }

    /// <summary>
    /// The lookups try the base type first, then two concrete types. The base lookup already
    /// matches any subclass, so the later calls only run when nothing was found. Returns null when
    /// no container exists.
    /// </summary>
    public static TieContainerBase GetComponentInInChildren(GameObject obj)
    {
        TieContainerBase container = null;
        container = obj.GetComponentInChildren<TieContainerBase>();
        if (container == null)
        {
            container = obj.GetComponentInChildren<TieContainerLocal>();
        }
        if (container == null)
        {
            container = obj.GetComponentInChildren<TieContainerEmpty>();
        }
        return container;
    }
}
