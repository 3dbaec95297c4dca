/*
 * Spawns the tiles a player drags onto the board from a feed list. LocalFeed walks the list,
 * handing out one tile at a time and advancing only when that tile is reported used. The component
 * builds a feed from a round set or from saved state and spawns the first tile into its cell. In
 * Update it spawns the next tile once the last one has moved to another cell, and pickup
 * permission and the Versus player colour follow each new tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileFeed : MonoBehaviour 
{
	/// <summary>
	/// Holds the caller's list without copying it, so later changes to that list show up in the
	/// feed.
	/// </summary>
	protected class LocalFeed : ITileFeed
	{
		IList<TieTile> m_tiles;

		int m_pos;
		TieTile m_next;
		TieTile m_last;
		bool m_nextValid;

		public LocalFeed (IList<TieTile> tiles)
		{
			m_tiles = tiles;
			m_pos = 0;

			if (tiles.Count > m_pos)
			{
				m_next = m_tiles[m_pos];
				m_nextValid = true;
			}
		}

		public int TilesLeft 
		{ 
			get { return (m_tiles.Count) - m_pos; }
		}
		
		/// <summary>
		/// Hands out a tile only once; further calls return false until ReportUsed advances to the
		/// next one.
		/// </summary>
		public bool GetNext (out TieTile tile)
		{
			if (m_nextValid)
			{
				m_last = m_next;
				tile = m_next;
				m_nextValid = false;
				return true;
			}

			tile = default(TieTile);
			return false;
		}

		public void ReportUsed (TieTile tile)
		{
			// TieTile equality ignores DropTick and Indicator, so only the numbers and type must
			// match. Clearing m_last means a second report of the same tile does not advance
			// again.
			if (tile.Equals (m_last))
			{
				m_last = default(TieTile);
				m_pos++;

				if (m_tiles.Count > m_pos)
				{
					m_next = m_tiles[m_pos];
					m_nextValid = true;
				}
			}
		}

		public void WriteToContainerState(TieContainerState state)
		{
			var feed = new List<TieTile>();
			// Saves from m_pos on, so a tile that was handed out but not yet used is kept.
			for (int i = m_pos; i < m_tiles.Count; ++i)
			{
				feed.Add(m_tiles[i]);
			}

			state.Feed = feed;
		}
	}

	bool m_enablePickup;

	[SerializeField]
	GameObject m_tileBlueprint;

	[SerializeField]
	FieldAnalyserComponent m_analyser;

	[SerializeField]
	HexCell m_cell;

	[SerializeField]
	bool m_soundEnabled;

	[SerializeField]
	UISprite m_playerIndicator;

	[SerializeField]
	string[] m_playerIndicatorSprites;

	HexTile m_lastTile;
	public int m_tileCount;
	int m_tileCountOffset;

	ITileFeed m_set;

	public bool EnablePickup
	{
		get { return m_enablePickup; }
		set 
		{ 
			m_enablePickup = value;

			if (m_lastTile != null)
			{
				var drag = m_lastTile.GetComponent<UIDragItem>();

				if (drag != null)
				{
					drag.AllowDrag = m_enablePickup;
				}
			}
		}
	}

	public HexTile LastTile
	{ get { return m_lastTile; } }

	public ITileFeed TileSet
	{
		get { return m_set; }
		set { m_set = value; }
	}

	void Start () 
	{		
		if (m_cell == null)
		{
			m_cell = GetComponent<HexCell>();
		}
	}

	public void SpawnTile (bool soundEnable)
	{
		// Needs a feed to be set; game modes other than these three spawn nothing.
		if (m_set.TilesLeft > 0)
		{
			if (FieldAnalyser.Mode == TakeItEasyMode.Normal
				|| FieldAnalyser.Mode == TakeItEasyMode.Versus
				|| FieldAnalyser.Mode == TakeItEasyMode.Progress)
			{			
				TieTile tileData;
				if (m_set.GetNext(out tileData))
				{
					HexTile tile = CreateTile (tileData);
					m_cell.TryBind (tile);
					m_lastTile = tile;
					SpawnAnim(tile);
					
					if (soundEnable)
					{
						SoundManager.PlaySoundEvent("TileSpawn");
					}

					SendMessageUpwards("OnTileSpawned", tile, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public void SpawnAnim(HexTile tile)
	{
		Transform t = tile.transform;

		t.localScale = Vector3.one * 0.1f;
		t.localRotation = Quaternion.identity;
		TweenScale.Begin(tile.gameObject, 0.2f, Vector3.one);
	}

	public HexTile CreateTile(TieTile tileData)
	{
		GameObject newTile = GameObject.Instantiate(m_tileBlueprint) as GameObject;
		
		// Example in Versus with offset 0: the first tile (count 1) gets indicator -1, the second
		// (count 2) gets colour 1, the third colour 0, and the colours alternate after that.
		m_tileCount++;
		if (FieldAnalyser.Mode == TakeItEasyMode.Versus && m_tileCount > (1 + m_tileCountOffset))
		{
			int colorId = (m_tileCount % 2 == 0) ? 1 : 0;
			
			tileData.Indicator = colorId;
			if (m_playerIndicator != null)
			{
				m_playerIndicator.spriteName = m_playerIndicatorSprites[colorId];
			}
		}
		else
		{
			tileData.Indicator = -1;
		}

		var tile = newTile.GetComponent<HexTile>();
		tile.TileData = tileData;	
		tile.DropTick = m_tileCount;
		
		UIDragItem drag = newTile.GetComponent<UIDragItem>();
		if (drag != null)
		{
			drag.AllowDrag = m_enablePickup;
		}

		return tile;
	}

	void Update () 
	{
		// With a LocalFeed, later frames repeat ReportUsed for the same tile without advancing
		// again, because the feed has already cleared its last tile.
		if (m_lastTile != null 
			&& m_lastTile.IsBound 
			&& m_lastTile.Cell != m_cell)
		{
			// its been moved - ask to fill a new one
			m_set.ReportUsed(m_lastTile.TileData);

			if (m_set != null && m_set.TilesLeft > 0 && !m_analyser.Analyser.IsFilled)
			{
				SpawnTile(m_soundEnabled);
			}
		}
	}

	public void Reset()
	{
		m_cell.Clear();
		
		if (m_lastTile != null)
		{
			GameObject.Destroy(m_lastTile.gameObject);
			m_lastTile = null;
		}
	}

	/// <summary>
	/// countOffset starts the tile count, which sets the drop ticks and delays Versus colours until
	/// after tile offset+1.
	/// </summary>
	public void FillFromSet (TieRoundSet set, int countOffset)
	{
		m_set = new LocalFeed(set.Feed);
		m_tileCount = countOffset;
		m_tileCountOffset = countOffset;
		
		SpawnTile(false);
	}

	public void FillFromContainerState (TieContainerState state, int countOffset)
	{
		// With no saved feed, nothing changes and no tile spawns.
		if (state.Feed != null)
		{
			m_set = new LocalFeed(state.Feed);			
			m_tileCount = countOffset;
			m_tileCountOffset = countOffset;
			
			SpawnTile(false);
		}
	}

	public void WriteToContainerState(TieContainerState state) 
	{ 
		if (m_set is LocalFeed)
		{
			((LocalFeed)m_set).WriteToContainerState (state);
		}
		else
		{
			Debug.LogError ("Not suppoted to get a TieContainerState with a non LocalFeed set");
		}
	}

	public void SetColorId(int colorId)
	{
		if (m_playerIndicator != null)
		{
			m_playerIndicator.spriteName = m_playerIndicatorSprites[colorId];
		}
	}
}
