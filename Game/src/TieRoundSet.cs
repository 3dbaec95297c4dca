/*
 * Describes one round: its mode, starting field, tile feed, goals and limits, serialized with
 * protobuf. FillFeed tops up a feed from a fixed table of 27 tiles taken in random order, and
 * reshuffles when the feed already held tiles, using a private random-key shuffle. Lookups find a
 * placed tile by coordinates and check for a bonus goal or a tile type in feed and field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class TieRoundSet
{
	public const int FeedNormalSize = 19;

	[ProtoMember(1)]
	public TakeItEasyMode Mode {get; set;}

	[ProtoMember(2)]
	public TakeItEasyPlaceMode PlaceMode {get; set;}

	[ProtoMember(3)]
	public List<TiePositiondTile> m_field = new List<TiePositiondTile>();
	public IList<TiePositiondTile> Field {get { return m_field; }}

	[ProtoMember(4)]
	public List<TieTile> m_feed = new List<TieTile>();
	public IList<TieTile> Feed {get { return m_feed; }}

	[ProtoMember(5)]
	public List<PuzzleGoal> m_goal = new List<PuzzleGoal>();
	public IList<PuzzleGoal> Goal {get { return m_goal; }}

	[ProtoMember(6)]
	public float TimeLimit {get; set;}

	[ProtoMember(7)]
	public int ScoreMulti {get; set;}

	[ProtoMember(8)]
	public TieDropMode DropMode {get; set;}

	[ProtoMember(9)]
	public string Option {get; set;}
	
	[ProtoMember(10)]
	public string HelpString {get; set;}

	/// <summary>
	/// Pairs a tile with a random key; sorting by the keys puts the tiles into random order.
	/// </summary>
	private class TaggedTieTile
	{
		public TieTile m_value;
		public int m_r;

		public TaggedTieTile(TieTile value, System.Random rand)
		{
			m_value = value;
			m_r = rand.Next();
		}
	}

	/// <summary>
	/// Holds 27 entries, every combination of three I, three J and three K values, so no two are
	/// equal.
	/// </summary>
	private static readonly TieTile[] s_fillTiles = 
	{
		new TieTile( TieTileType.Tile,  1,  2,  3 ),
		new TieTile( TieTileType.Tile,  1,  2,  4 ),
		new TieTile( TieTileType.Tile,  1,  2,  8 ),

		new TieTile( TieTileType.Tile,  1,  6,  3 ),
		new TieTile( TieTileType.Tile,  1,  6,  4 ),
		new TieTile( TieTileType.Tile,  1,  6,  8 ),

		new TieTile( TieTileType.Tile,  1,  7,  3 ),
		new TieTile( TieTileType.Tile,  1,  7,  4 ),
		new TieTile( TieTileType.Tile,  1,  7,  8 ),
			
		new TieTile( TieTileType.Tile,  5,  2,  3 ),
		new TieTile( TieTileType.Tile,  5,  2,  4 ),
		new TieTile( TieTileType.Tile,  5,  2,  8 ),

		new TieTile( TieTileType.Tile,  5,  6,  3 ),
		new TieTile( TieTileType.Tile,  5,  6,  4 ),
		new TieTile( TieTileType.Tile,  5,  6,  8 ),
			
		new TieTile( TieTileType.Tile,  5,  7,  3 ),
		new TieTile( TieTileType.Tile,  5,  7,  4 ),
		new TieTile( TieTileType.Tile,  5,  7,  8 ),
			
		new TieTile( TieTileType.Tile,  9,  2,  3 ),
		new TieTile( TieTileType.Tile,  9,  2,  4 ),
		new TieTile( TieTileType.Tile,  9,  2,  8 ),

		new TieTile( TieTileType.Tile,  9,  6,  3 ),
		new TieTile( TieTileType.Tile,  9,  6,  4 ),
		new TieTile( TieTileType.Tile,  9,  6,  8 ),

		new TieTile( TieTileType.Tile,  9,  7,  3 ),
		new TieTile( TieTileType.Tile,  9,  7,  4 ),
		new TieTile( TieTileType.Tile,  9,  7,  8 )
	};
	
	/// <summary>
	/// Worked: a feed of 4 tiles with target 19 gives diffCount 15, so the first 15 of the randomly
	/// ordered table are appended and all 19 are shuffled. A feed already at or above the target
	/// gets nothing added and is only reshuffled.
	/// </summary>
	public static void FillFeed(TieRoundSet set, int targetSize = FeedNormalSize)
	{
		int diffCount = targetSize - set.m_feed.Count;
		bool hadTiles = set.m_feed.Count > 0;
		
		// Seeded from Unity's random state, so each fill follows whatever seed that state has.
		var rand = new System.Random(UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue));
		
		var fillSet = new List<TaggedTieTile>(s_fillTiles.Length);
		
		for (int i=0; i < s_fillTiles.Length; ++i)
		{
			fillSet.Add (new TaggedTieTile(s_fillTiles[i], rand));
		}
		
		fillSet.Sort((TaggedTieTile rhs,TaggedTieTile lhs) => {
			return rhs.m_r.CompareTo(lhs.m_r);
		});
		
		for (int i=0; i < diffCount; ++i)
		{
			set.m_feed.Add (fillSet[i].m_value);
		}
		
		// An empty feed needs no reshuffle because the appended tiles are already in random order;
		// otherwise the earlier tiles would stay at the front.
		if (hadTiles)
		{
			Shuffle(set.m_feed, rand);
		}
	}

	private static void Shuffle (List<TieTile> lists, System.Random rand)
	{
		// Sorting a separate array and writing back reorders the elements in place, keeping the
		// caller's list object.
		TaggedTieTile[] store = new TaggedTieTile[lists.Count];
		
		for (int i=0; i < store.Length; ++i)
		{
			store[i] = new TaggedTieTile(lists[i], rand);
		}
		
		Array.Sort(store, (TaggedTieTile rhs,TaggedTieTile lhs) => {
				return rhs.m_r.CompareTo(lhs.m_r);
			});
		
		for (int i=0; i < store.Length; ++i)
		{
			lists[i] = store[i].m_value;
		}
	}

	/// <summary>
	/// Returns the first placed tile at (q, r) in list order, or the type's default value when none
	/// matches.
	/// </summary>
	public TiePositiondTile SearchField(int q, int r)
	{
		foreach (var posTile in m_field)
		{
			if (posTile.Q == q
				&& posTile.R == r)
			{		
				return posTile;
			}
		}

		return default(TiePositiondTile);
	}

	public override bool Equals (object obj)
	{
		if (obj is TieRoundSet)
		{
			var cfg = (TieRoundSet)obj;
			return this.Mode == cfg.Mode
				&& this.PlaceMode == cfg.PlaceMode
				&& ListUtil.ElementWiseEqual(this.m_field, cfg.m_field)
				&& ListUtil.ElementWiseEqual(this.m_feed, cfg.m_feed)
				&& ListUtil.ElementWiseEqual(this.m_goal, cfg.m_goal)
				&& this.TimeLimit == cfg.TimeLimit
				&& this.ScoreMulti == cfg.ScoreMulti
				&& this.DropMode == cfg.DropMode
				&& this.Option == cfg.Option;
		}
				
		return false;
	}
	
	/// <summary>
	/// Matches the exact BonusGoal type, so a subclass of it would not count; a null goal list
	/// gives false.
	/// </summary>
	public bool HasBonusGoal()
	{
		if (m_goal != null)
		{
			foreach (var goal in m_goal)
			{
				if (goal.GetType() == typeof(BonusGoal))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool HasSpecialType(TieTileType type)
	{
		// Looks at this set's feed and field.
		foreach (var tile in m_feed)
		{
			if (tile.Type == type)
			{
				return true;
			}
		}
		foreach (var posTile in m_field)
		{
			if (posTile.Tile.Type == type)
			{
				return true;
			}
		}

		return false;
	}
}
