/*
 * Randomness helpers. A seed is mixed from the tick count and a fresh GUID hash. The shuffles tag
 * each element with a random key from the given generator and sort by that key. The class also
 * offers a weighted pick over IChance items and a uniform pick. TestShuffle runs the array shuffle
 * many times and logs how often each value lands at each position, along with the elapsed time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class GameHelper {

	public static int CreateSeed()
	{
		return Environment.TickCount ^ Guid.NewGuid().GetHashCode();
	}

	class TaggedRandom<T>
	{
		public T m_value;
		public int m_r;

		public TaggedRandom(T value, System.Random rand)
		{
			m_value = value;
			m_r = rand.Next();
		}
	}

	public static void Shuffle<T>(ref T[] array, System.Random rand)
	{
		List<TaggedRandom<T>> lists = new List<TaggedRandom<T>>(array.Length);
		for( int i=0; i<array.Length; i ++ )
		{
			lists.Add( new TaggedRandom<T>(array[i], rand));
		}

		// Ascending order of the random keys decides the new positions. Keys are drawn in element
		// order, so the same seeded generator gives the same shuffle.
		lists.Sort ( (TaggedRandom<T> rhs, TaggedRandom<T> lhs) => { return (rhs.m_r ).CompareTo (lhs.m_r); } );

		for( int i=0; i<lists.Count; i ++ )
		{
			array[i] = lists[i].m_value;
		}
	}

	public static void Shuffle<T>(List<T> lists, System.Random rand)
	{
		TaggedRandom<T>[] array = new TaggedRandom<T>[lists.Count];
		for( int i=0; i<array.Length; i ++ )
		{
			array[i] = new TaggedRandom<T>(lists[i], rand);
		}

		System.Array.Sort ( array, (TaggedRandom<T> rhs, TaggedRandom<T> lhs) => { return (rhs.m_r ).CompareTo (lhs.m_r); } );

		for( int i=0; i<array.Length; i ++ )
		{
			lists[i] = array[i].m_value;
		}
	}

    /// <summary>
    /// Tests the shuffle.
    /// </summary>
	public static void TestShuffle()
	{
		int cnt = 100;
		int loopCnt = 1000000;
		int[] array = new int[cnt];
		int[,] row = new int[cnt,cnt];

		for( int i =0; i<cnt; i ++ )
		{
			array[i] = i;
		}

		DateTime st = DateTime.Now;
		System.Random r = new System.Random();

		for( int k = 0; k<loopCnt; k ++ )
		{
			int[] shuffle = array.Clone() as int[];
			Shuffle( ref shuffle, r);
			for( int j =0; j<cnt; j ++ )
			{
				int pos = shuffle[j];
				// row[position, value] counts hits. With 100 values and a million runs, each cell
				// should be near 10000 for an even shuffle.
				row[j,pos] ++;
			}
		}

		DateTime et = DateTime.Now;
		TimeSpan delta = et - st;

		for( int i=0; i<cnt; i ++ )
		{
			string msg ="Shuffle test "+ i + "=";
			for( int j=0; j<cnt; j ++ )
			{
				msg +=j+"=" + row[i,j] +"; ";
			}

			Debug.Log( msg );
		}

		Debug.Log( "it took " + delta);
	}

	public static T RandomSelect<T>(IList<T> list,int param, System.Random rand) where T : IChance
	{
		if( list == null || list.Count == 0 )
		{
			return default(T);
		}
		else if( list.Count == 1 )
		{
			return list[0];
		}

		int pieChart = 0;
		foreach( T item in list )
		{
			// GetChance is called again in the second pass with the same param. It must return the
			// same value both times for the pick to land on an item.
			pieChart += item.GetChance(param);
		}

		// Example: chances 3 and 1 give pieChart 4. An idx of 0 to 2 falls in the first item. An
		// idx of 3 passes the first item (3-3=0) and hits the second (0-1=-1).
		int idx = rand.Next( pieChart );
		foreach( T item in list )
		{
			idx -= item.GetChance(param);
			if( idx < 0 )
			{
				return item;
			}
		}

		// Reached when every chance is zero: idx starts at 0 and never drops below zero, so the
		// first item is returned.
		return list[0];
	}


    public static T RandomSelect<T>(IList<T> list, System.Random rand)
    {
        // Uniform pick. For an empty list, rand.Next(0) gives 0 and the list access throws.
        return list[ rand.Next(list.Count) ];
    }
}
