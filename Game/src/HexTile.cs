/*
 * Shows one tile that carries three values I, J and K, one per hexagonal axis, and moves it
 * between board cells during drag and drop. Assigning TileData redraws the sprites, labels,
 * colours and draw order for the tile type. UnBind, the drop message handlers and Position form
 * the drag path: a drop start leaves the cell, and a drop on a cell binds there, otherwise the
 * tile returns to its last cell. SetAxialEffect keeps valid and solved flags per axis, greys
 * invalid bars and swaps in a coloured front bar plus theme effects when a line is solved.
 */
using UnityEngine;

public class HexTile : MonoBehaviour, IHexTile
{
    private const string SPRITE_BAR_TILE = "tile_pipe_base";
    private const string SPRITE_BAR_JOKER = "tile_pipe_joker";
    private const string SPRITE_BAR_BLOCKER = "";

    private const string SPRITE_BASE_TILE = "Hexagon_Selected";
    private const string SPRITE_BASE_JOKER = "tile_joker";
    private const string SPRITE_BASE_BLOCKER = "tile_blocker";
    private const string SPRITE_OVERLAY_TILE = "";
    private const string SPRITE_OVERLAY_JOKER = "tile_overlay_joker";
    private const string SPRITE_OVERLAY_BLOCKER = "";

	/// <summary>
	/// Draw-order bases. Back bars use 5 + value, so a 9 (depth 14) draws over a 1 (depth 6) where
	/// bars cross. Front bars use 20 + value, above every back bar.
	/// </summary>
	private const int PANEL_DEPTH_BOUND		= 10;
	private const int PANEL_DEPTH_UNBOUND	= 115;
	private const int BAR_DEPTH				= 5;
	private const int BAR_SOLVED_DEPTH			= 20;

    private Transform cachedTransform;

	private HexCell				m_cell;
	private HexCell				m_oldCell;
	/// <summary>
	/// These arrays are indexed by (int)HexAxial, with I, J and K at 0, 1 and 2, as DestroyEffects
	/// and SpawnEffect assume.
	/// </summary>
	private int[]				m_values		= new int[ 3 ];
	private bool[]				m_isValid		= new bool[] { true, true, true };
	private bool[]				m_isSolved		= new bool[ 3 ];

	[SerializeField] private bool		m_isDummy;

	[SerializeField] private UISprite	m_barI;
	[SerializeField] private UISprite	m_barIFront;
	[SerializeField] private UILabel	m_labI;

    [SerializeField] private UISprite	m_barJ;
    [SerializeField] private UISprite	m_barJFront;
	[SerializeField] private UILabel	m_labJ;

    [SerializeField] private UISprite	m_barK;
    [SerializeField] private UISprite	m_barKFront;
    [SerializeField] private UILabel	m_labK;

	[SerializeField] private Transform	m_effectsRoot;
	[SerializeField] private UISprite	m_base;
	[SerializeField] private UISprite	m_indicatorA;
	[SerializeField] private UISprite	m_indicatorB;
    [SerializeField] private UISprite m_overlay;
    
	private UISprite[]					m_bars;
	private TieTile						m_tileData;

	public HexCell	Cell		{ get { return m_cell; } }
	public HexCell	OuldCell	{ get { return m_oldCell; } }
	public bool		IsBound		{ get { return m_cell != null; } }
	
	/// <summary>
	/// Added to the unbound panel depth, so a tile with a larger DropTick draws above others while
	/// dragged.
	/// </summary>
	public	int		DropTick	{ get; set; }
	public TieTileType Type { get {return m_tileData.Type;}}
	public int I { get { return m_tileData.I; } }
	public int J { get { return m_tileData.J; } }
	public int K { get { return m_tileData.K; } }
	public TieTile TileData
    {
        get { return m_tileData; }
        set
        {
            // Assigning equal data returns early, so bar states and effects are left alone.
            if (!m_tileData.Equals(value))
            {
                m_tileData = value;
                m_values[0] = m_tileData.I;
                m_values[1] = m_tileData.J;
                m_values[2] = m_tileData.K;

                m_barI.depth = BAR_DEPTH + m_values[0];
                m_barJ.depth = BAR_DEPTH + m_values[1];
                m_barK.depth = BAR_DEPTH + m_values[2];

                m_barIFront.depth = BAR_SOLVED_DEPTH + m_values[0];
                m_barJFront.depth = BAR_SOLVED_DEPTH + m_values[1];
                m_barKFront.depth = BAR_SOLVED_DEPTH + m_values[2];

                m_barIFront.color = GetBarColor(m_tileData.I);
                m_barJFront.color = GetBarColor(m_tileData.J);
                m_barKFront.color = GetBarColor(m_tileData.K);

                // Indicator 1 shows A and 0 shows B. Any other value hides both.
                m_indicatorA.alpha = value.Indicator == 1 ? 1 : 0;
                m_indicatorB.alpha = value.Indicator == 0 ? 1 : 0;
                switch (m_tileData.Type)
                {
                    case TieTileType.Tile:
                        SetSprite(m_base, SPRITE_BASE_TILE);
                        SetSprite(m_overlay, SPRITE_OVERLAY_TILE);
                        SetSprite(m_barI, SPRITE_BAR_TILE);
                        SetSprite(m_barJ, SPRITE_BAR_TILE);
                        SetSprite(m_barK, SPRITE_BAR_TILE);
                        m_labI.text = m_tileData.I.ToString();
                        m_labJ.text = m_tileData.J.ToString();
                        m_labK.text = m_tileData.K.ToString();
                        m_barI.color = m_barIFront.color;
                        m_barJ.color = m_barJFront.color;
                        m_barK.color = m_barKFront.color;
                        break;
                    case TieTileType.Joker:
                        SetSprite(m_base, SPRITE_BASE_JOKER);
                        SetSprite(m_overlay, SPRITE_OVERLAY_JOKER);
                        SetSprite(m_barI, SPRITE_BAR_JOKER);
                        SetSprite(m_barJ, SPRITE_BAR_JOKER);
                        SetSprite(m_barK, SPRITE_BAR_JOKER);
                        m_labI.text = string.Empty;
                        m_labJ.text = string.Empty;
                        m_labK.text = string.Empty;
                        m_barI.color = Color.white;
                        m_barJ.color = Color.white;
                        m_barK.color = Color.white;
                        break;
                    case TieTileType.Blocker:
                        SetSprite(m_base, SPRITE_BASE_BLOCKER);
                        SetSprite(m_overlay, SPRITE_OVERLAY_BLOCKER);
                        // The empty blocker bar sprite hides the bars here, but the lines after
                        // the switch reactivate them. The zero alpha keeps them invisible.
                        SetSprite(m_barI, SPRITE_BAR_BLOCKER);
                        SetSprite(m_barJ, SPRITE_BAR_BLOCKER);
                        SetSprite(m_barK, SPRITE_BAR_BLOCKER);
                        m_labI.text = string.Empty;
                        m_labJ.text = string.Empty;
                        m_labK.text = string.Empty;
                        m_barI.color = Color.white;
                        m_barJ.color = Color.white;
                        m_barK.color = Color.white;
                        m_barI.alpha = 0;
                        m_barJ.alpha = 0;
                        m_barK.alpha = 0;
                        break;
                }

                
                // Every redraw leaves all three axes in the unsolved look: back bar shown, front
                // bar hidden.
                m_barIFront.gameObject.SetActive(false);
                m_barJFront.gameObject.SetActive(false);
                m_barKFront.gameObject.SetActive(false);
                m_barI.gameObject.SetActive(true);
                m_barJ.gameObject.SetActive(true);
                m_barK.gameObject.SetActive(true);
            }
        }
	}

    /// <summary>
    /// An empty sprite name hides the widget instead of assigning a blank sprite.
    /// </summary>
    private void SetSprite(UISprite wiget, string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
        {
            wiget.gameObject.SetActive(false);
        }
        else
        {
            wiget.gameObject.SetActive(true);
            wiget.spriteName = spriteName;
        }

        
    }

    void Start()
    {
		m_bars = new UISprite[] { m_barI, m_barJ, m_barK };
        cachedTransform = transform;
    }

	/// <summary>
	/// Requires a bound cell, which OnDropStart checks. Effects are cleared before the cell is
	/// told, and the tile is moved under the drag system's unbound container. This needs a
	/// UIDragSystem on this object or an ancestor.
	/// </summary>
	public void UnBind()
	{
		DestroyEffects();
		m_cell.TileLost( this );
		m_cell			= null;
		
		UIPanel panel	= GetComponent<UIPanel>();
		if( panel != null )
		{
			panel.depth		= PANEL_DEPTH_UNBOUND + DropTick;
		}

		cachedTransform.parent	= GetUnboundTileContainer();
		NGUITools.MarkParentAsChanged( gameObject );
	}

	private Transform GetUnboundTileContainer()
	{
		return gameObject.GetComponentInParent<UIDragSystem>().UnboundTileContainer;
	}
	
	private void OnDropStart()
	{
		if( IsBound )
		{
			UnBind();
		}
	}

    /// <summary>
    /// Only drops on a HexCell are handled. A refused bind sends the tile back to its last cell,
    /// and drops on anything else leave it where it is.
    /// </summary>
    private void OnDropItem(GameObject obj)
    {
        if (obj != null)
        {
			HexCell cell	= obj.GetComponent<HexCell>();
            if (cell != null)
            {
                if (!cell.TryBind(this))
                {
                    ResetDrag();
                }
            }
        }
    }

    private void OnDropItemFailed()
    {
        ResetDrag();
    }

	private void ResetDrag()
	{
		if( m_oldCell != null )
		{
			m_oldCell.TryBind( this );
		}
	}

    /// <summary>
    /// The old cell is set to the new cell, so a later failed drag returns here.
    /// </summary>
    public void Position(HexCell cell)
    {
        m_cell = cell;
		m_oldCell	= m_cell;
        Transform cellTransform = cell.transform;
        cachedTransform = transform;

        // A tile with no parent, such as a fresh one, jumps into place. A parented tile tweens for
        // 0.15 s and is reparented afterwards.
        bool doSnap = cachedTransform.parent == null;
        if (doSnap)
        {
            // no animation
            transform.parent = cell.transform;
            cachedTransform.localScale = Vector3.one;
            cachedTransform.localEulerAngles = Vector3.zero;
            cachedTransform.position = cellTransform.position;
        }
        else
        {
			float travelTime	= 0.15f;
            // Dummy tiles tween in local space to the cell's local position; others tween in world
            // space.
            TweenPosition anim = TweenPosition.Begin(gameObject, travelTime, m_isDummy ? cellTransform.localPosition : cellTransform.position, !m_isDummy);
            StartCoroutine(PositionAndMoveToParent( travelTime ));
        }
    }

    private System.Collections.IEnumerator PositionAndMoveToParent(float delayInSec)
    {
        yield return new WaitForSeconds(delayInSec);
        // The tile may have been unbound during the wait, so reparenting happens only if it still
        // has a cell.
        if (m_cell != null)
        {
            Transform trans = transform;
            trans.parent = m_cell.transform;
            trans.localScale = Vector3.one;
            NGUITools.MarkParentAsChanged(gameObject);
        }
    }

    public void SetAxialEffect(HexAxial axial, int color, bool newIsValid, bool newIsSolved, bool animate = false)
    {
        // This may run before Unity calls Start, so the bar array is built on demand.
        if (m_bars == null)
        {
            Start();
        }

		int axialIndex		= (int)axial;
		bool isValid		= m_isValid[ axialIndex ];
		bool isSolved		= m_isSolved[ axialIndex ];
		int value			= m_values[ axialIndex ];
		UISprite sprite		= m_bars[ axialIndex ];

		Color newBarColor	= GetBarColor( value );
		// The single colour used for every invalid bar.
		Color newOldBarColor = new Color( 210f/256f, 210f/256f, 210f/256f );

		if( FieldAnalyser.Mode == TakeItEasyMode.Puzzle )
		{
			// Correct's all wrongvalues for Puzzles
			newIsValid	= true;
		}
		
		// set colors for that specific lines
		if( newIsValid != isValid )
		{
			isValid	= newIsValid;
			if( isValid )
			{
				if( animate )
				{
					TweenColor.Begin( sprite.gameObject, 0.3F, newBarColor );
				}
				else
				{
					sprite.color = newBarColor;
				}
				sprite.depth = BAR_DEPTH + value;
			}
			else
			{
				if( animate )
				{
					TweenColor.Begin( sprite.gameObject, 0.3F, newOldBarColor );
				}
				else
				{
					sprite.color	= newOldBarColor;
				}
				// An invalid bar sits at the base depth, under any valid bar with a value above 0.
				sprite.depth = BAR_DEPTH;
			}
		}

		// spawn/remove effects for that lines
		if( newIsSolved != isSolved )
		{
			isSolved	= newIsSolved;
            if (isSolved)
            {
                // color selects the front bar and score colour. It does not affect the valid-bar
                // colour, which comes from the tile value.
                SpawnEffect(axial, color);
            }
            else
            {
                DestroyEffect(axial);
            }
		}
		
		// Flags are written only at the end, so the comparisons above see the previous state.
		m_isValid[ axialIndex ]	= isValid;
		m_isSolved[ axialIndex ]= isSolved;
    }



	private void SpawnEffect(HexAxial axial, int color)
	{
		Theme theme		= Services.Theme.CurrentTheme;
		UISprite front	= null;
		UISprite back	= null;
        float rotationZ = 0;
		// Each axis has its own bar pair and effect rotation: 90° for I, 30° for J and −30° for K.
		switch( axial )
		{
		case HexAxial.I:
            rotationZ = 90;
			back	= m_barI;
			front	= m_barIFront;
			break;
		case HexAxial.J:
            rotationZ = 30;
			back	= m_barJ;
			front	= m_barJFront;
			break;
		case HexAxial.K:
            rotationZ = -30;
			back	= m_barK;
			front	= m_barKFront;
			break;
		}
        back.gameObject.SetActive(false);
        front.gameObject.SetActive(true);
        front.color = GetBarColor( color );
		if( theme.Effect != null )
		{
			// The effect starts at the tile's world pose, is parented under the effects root, and
			// then gets the axis angle as its local z rotation. It is stored so DestroyEffect can
			// remove it.
			GameObject newObj = Instantiate( theme.Effect, cachedTransform.position, cachedTransform.rotation ) as GameObject;
			if (newObj != null)
			{
                Transform effTrans = newObj.transform;
				effTrans.parent = m_effectsRoot;
                Vector3 localEulers = effTrans.localEulerAngles;
                localEulers.z = rotationZ;
                effTrans.localEulerAngles = localEulers;
			}
            m_solvedEffect[(int)axial] = newObj;
		}

		if( FieldAnalyser.Mode != TakeItEasyMode.Puzzle )
		{
			Vector3 labelPosition	= Vector3.zero;
			switch( axial )
			{
			case HexAxial.I:	labelPosition = -m_labI.transform.localPosition;	break;
			case HexAxial.J:	labelPosition = m_labJ.transform.localPosition;		break;
			case HexAxial.K:	labelPosition = m_labK.transform.localPosition;		break;
			}

			theme.SpawnEffectLineScored( color, m_effectsRoot, labelPosition, Color.white );
		}
	}

	private GameObject[] m_solvedEffect = new GameObject[3];
    private void DestroyEffects()
    {
        DestroyEffect(HexAxial.I);
        DestroyEffect(HexAxial.J);
        DestroyEffect(HexAxial.K);

		// Solved flags are cleared first, so the loop below sees no solved change and does not
		// destroy effects a second time.
		m_isSolved	= new bool[] { false, false, false };
		// Greyed bars take their line colour back before the flags say valid again.
		for( int i = 0; i < 3; i++ )
		{
			SetAxialEffect( (HexAxial)i, 0, true, false );
		}
        m_isValid = new bool[] { true, true, true };
    }

    /// <summary>
    /// Unity's == treats a destroyed object as null, so a repeated call only resets the bars.
    /// </summary>
    private void DestroyEffect(HexAxial axial)
    {
        GameObject obj = m_solvedEffect[(int)axial];
        if (obj != null)
        {
            Destroy(obj);
        }

        switch (axial)
        {
            case HexAxial.I:
                m_barIFront.gameObject.SetActive(false);
                m_barI.gameObject.SetActive(true);
                break;
            case HexAxial.J:
                m_barJFront.gameObject.SetActive(false);
                m_barJ.gameObject.SetActive(true);
                break;
            case HexAxial.K:
                m_barKFront.gameObject.SetActive(false);
                m_barK.gameObject.SetActive(true);
                break;
        }
    }

	/// <summary>
	/// Values 1 to 9 map to fixed line colours; any other value, such as 0, gives white.
	/// </summary>
	public static Color	GetBarColor( int value )
	{
		switch(value)
		{
		case 1: //brown
            return new Color(230f / 256f, 155f / 256f, 95f / 256f);
		case 2: //pink
            return new Color(227f / 256f, 139f / 256f, 237f / 256f);
		case 3: //violett
            return new Color(104f / 256f, 38f / 256f, 227f / 256f);
		case 4: //cyan
			return new Color( 97f/ 256f, 174f/ 256f, 196f/ 256f );
		case 5: //blue
            return new Color( 41f/ 256f, 139f/ 256f, 208f/ 256f );
		case 6: //red
            return new Color( 1f, 53f/ 256f, 74f/ 256f );
		case 7: //green
            return new Color( 141f/ 256f, 186f/ 256f, 1f/ 256f );
		case 8: //orange
            return new Color( 254f/ 256f, 124f/ 256f, 1f/ 256f );
		case 9: //yellow
            return new Color( 247f/ 256f, 234f/ 256f, 64f/ 256f );
		}

		return Color.white;
	}
}
