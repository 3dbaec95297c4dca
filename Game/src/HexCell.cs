/*
 * Places a game tile on one hexagonal board slot, at axial position Q and R, and controls whether
 * the player may drop onto the slot or drag its tile away. TryBind and SwitchTile move a tile
 * between slots. Bind records the tile, positions it and notifies parent objects with
 * "OnCellBound". Bind also sets drop and drag permission from the game mode and the fixed flag,
 * and keeps a snapshot of the placed tile. IntroFadeInOut reads timing from the current theme and
 * scales the slot with a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HexCell : MonoBehaviour, IHexCell
{
    [SerializeField]
    private int	m_q;
    [SerializeField]
    private int	m_r;
    [SerializeField]
    private bool m_allowDrag;
    [SerializeField]
    private bool m_isFixed;
    [SerializeField]
    private UIWidget m_fixedDisplay;
    [SerializeField]
    private UISprite m_background;

    private Transform m_trans;

    public TiePositiondTile CellData { get {return m_cellData;}}
    public int			Q	{get{return m_q;}set{m_q=value;}}
    public int			R	{get{return m_r;}set{m_r=value;}}
    public bool         AllowDrag { get {return m_allowDrag;}}
    public bool         IsFixed { get {return m_isFixed;} set { m_isFixed=value; if(m_fixedDisplay!=null){m_fixedDisplay.gameObject.SetActive( value );}}}
    public bool			IsBound				{ get { return m_tile != null; } }

	/// <summary>
	/// When true, Bind and Clear set the drop slot's AllowDrop and AllowPickUp themselves. When
	/// false, Bind leaves the slot as it is and copies its AllowPickUp onto the tile's drag flag.
	/// </summary>
	[SerializeField] private bool								m_allowDropFromMode	= true;
    
	/// <summary>
	/// With no UIDropSlot on this object, drops count as allowed and assignments change nothing,
	/// not even the background sprite.
	/// </summary>
	public bool	AllowDrop
	{
		get
		{
			UIDropSlot dropSlot = DropSlot;
			if( dropSlot != null )
			{
				return dropSlot.AllowDrop;
			}
			return true;
		}
		set
		{
			UIDropSlot dropSlot = DropSlot;
			if( dropSlot != null )
			{
				dropSlot.AllowDrop = value;
                m_background.spriteName = value ? "Hexagon_approved" : "Hexagon_nonselected";
			}
		}
	}


	/// <summary>
	/// Forwards to the UIDragItem on the bound tile. With no tile, or no such component, it reads
	/// true and ignores writes.
	/// </summary>
	public bool	TileAllowDragDrop
	{
		get
		{
			if( m_tile != null )
			{
				UIDragItem dragItem = m_tile.GetComponent<UIDragItem>();
				if( dragItem != null )
				{
					return dragItem.AllowDrag;
				}
			}
			
			return true;
		}
		set
		{
			if( m_tile != null )
			{
				UIDragItem dragItem = m_tile.GetComponent<UIDragItem>();
				if( dragItem != null )
				{
					dragItem.AllowDrag = value;
				}
			}
		}
	}

	private UIDropSlot											DropSlot
	{
		get
		{
			if( m_dropSlot == null )
			{
				m_dropSlot	= GetComponent<UIDropSlot>();
			}
			return m_dropSlot;
		}
	}


	private TiePositiondTile		m_cellData;
	private UIDropSlot					m_dropSlot;
	private HexTile						m_tile;

	public IHexTile	Tile			{ get { return m_tile; } }
    
	private float			m_animationTimeMin;
	private float			m_animationTimeMax;
	private AnimationCurve	m_animCurve;

	private void ReloadTheme()
	{
		Theme theme	= Services.Theme.CurrentTheme;
		if( theme != null )
		{
			m_animCurve			= theme.AnimationCurve;
			m_animationTimeMin	= theme.AnimationTimeMin;
			m_animationTimeMax	= theme.AnimationTimeMax;
		}
	}

	/// <summary>
	/// In Puzzle mode, dropping a tile that came from another cell onto an occupied cell is a swap.
	/// For example, tile A from cell X dropped on cell Y holding B: B unbinds, binds to X, and Y is
	/// then empty, so A binds to Y. In other modes an occupied cell returns false and nothing
	/// moves.
	/// </summary>
	public bool TryBind( HexTile tile )
	{
		if( FieldAnalyser.Mode == TakeItEasyMode.Puzzle )
		{
			HexCell destCell	= tile.OuldCell;
			HexTile sourceTile	= m_tile;
			
			if( sourceTile != null && destCell != null )
			{
				sourceTile.UnBind();
				destCell.Bind( sourceTile );
			}
		}
		if( m_tile == null )
		{
			Bind( tile );
			return true;
		}
		return false;
	}

	private void Bind( HexTile tile )
	{
		m_tile	= tile;
		tile.Position( this );
		NGUITools.MarkParentAsChanged( tile.gameObject );

		SendMessageUpwards( "OnCellBound", this, SendMessageOptions.DontRequireReceiver );
		
		// Tiles stay movable only in Puzzle mode and only on cells that are not fixed.
		bool allowDrop		= FieldAnalyser.Mode == TakeItEasyMode.Puzzle && !IsFixed;
		UIDropSlot dropSlot	= DropSlot;
		
		if( dropSlot != null )
		{
			if( m_allowDropFromMode )
			{
				dropSlot.AllowDrop		= allowDrop;
				dropSlot.AllowPickUp	= allowDrop;
			}
			else
			{
				allowDrop	= dropSlot.AllowPickUp;
			}
		}

		TileAllowDragDrop		= allowDrop;
		// The snapshot stores IsFixed as it is at bind time, so set IsFixed before binding.
		m_cellData				= new TiePositiondTile( tile.TileData, Q, R, m_isFixed );
	}

	public void TileLost( HexTile tile )
	{
		if( m_tile == tile )
		{
			m_tile	= null;
		}
		else
		{
			DebugUtil.LogError( "Trying to Loose a unbound Tile from a Cell" );
		}
		SendMessageUpwards( "OnCellBound", this, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// The tile is dropped from its cell without UnBind, so it keeps its effects and parent until
	/// TryBind repositions it.
	/// </summary>
	public static void SwitchTile( HexCell sourceCell, HexCell destCell )
	{
		HexTile sourceTile	= sourceCell.m_tile;
		sourceCell.TileLost( sourceTile );
		destCell.TryBind( sourceTile );
	}

	public void Clear()
	{
		if(m_tile != null)
		{
			Destroy( m_tile.gameObject );
			m_tile	= null;
		}
		if(m_background != null){
			m_background.spriteName = "Hexagon_approved";
		}

		UIDropSlot dropSlot	= DropSlot;
		if( dropSlot != null )
		{
			if( m_allowDropFromMode )
			{
				dropSlot.AllowDrop	= true;
				dropSlot.AllowPickUp= false;
			}
		}

		// The IsFixed setter also hides the fixed marker.
		IsFixed	= false;
	}
    
	public void IntroFadeInOut(bool relative, float baseScale, float newScale)
	{
		if (m_trans == null) {
			m_trans = transform;
		}
		ReloadTheme();

		// A non-relative fade first snaps the scale to baseScale; a relative one starts from the
		// current scale.
		if (!relative) {
			m_trans.localScale = Vector3.one * baseScale;
		}

		// StartCoroutine cannot run on an inactive object, so inactive cells keep their scale.
		if (gameObject.activeSelf) {
			StartCoroutine(FadeInOut (newScale ));
		}
	}

	private IEnumerator FadeInOut(float newScale)
	{
		// Each cell picks a random duration, waits half of it, and then animates for the full
		// duration. For example, with 0.6 s it starts after 0.3 s.
		float time = Random.RandomRange(m_animationTimeMin, m_animationTimeMax);
		float elapsedTime = 0;

		float startingScale = m_trans.localScale.x;

		yield return new WaitForSeconds(time/2);

		while (elapsedTime < time) {
			// The curve is evaluated at the interpolated scale, not at the time fraction. The last
			// line sets newScale exactly, because the loop can stop short of it.
			float step_t = Mathf.Lerp(startingScale, newScale, elapsedTime/time);
			float currentScale = m_animCurve.Evaluate(step_t);
			m_trans.localScale = Vector3.one * currentScale;
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		m_trans.localScale = Vector3.one * newScale;
	}
}
