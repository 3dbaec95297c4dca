/*
 * Tracks item counts by id in a serialized list, with a dictionary index that is built lazily.
 * Adds, removals and count queries go through Lookup. Lookup rebuilds the index when it is missing
 * or out of step with the list, as after deserialization, and restores each item's back-reference.
 * Changes bump a version counter that callers can read to detect them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using System.Runtime.Serialization;

[ProtoContract]
[DataContract]
public class Inventory
{

	[ProtoContract]
	[DataContract]
	public class OwnedItem
	{
		[DataMember(Name = "id")]
		[ProtoMember(1)]
		public int m_itemId;
		
		[DataMember(Name = "c")]
		[ProtoMember(2)]
		public int m_count;

		public int ItemId
		{
			get
			{
				return m_itemId;
			}
		}

		public int Count
		{
			get
			{
				return m_count;
			}
			set
			{
				// Writes through Count bump the owning inventory's version; the back-reference
				// comes from CreateItem or RebuildLookup.
				m_inventroy.m_version++;
				m_count = value;
			}
		}



		public Inventory m_inventroy;
	}


	private Dictionary<int, OwnedItem> m_itemLookup;

	[ProtoMember(1)]
	[DataMember(Name = "l")]
	public List<OwnedItem> m_itemStorrage = new List<OwnedItem>();


	private ulong m_version = 1;



	public ulong Version
	{
		get
		{
			return m_version;
		}
		set
		{
			m_version = value;
		}
	}

	private void RebuildLookup()
	{
		if (m_itemLookup == null)
		{
			m_itemLookup = new Dictionary<int, OwnedItem>(m_itemStorrage.Count);
		}
		else
		{
			m_itemLookup.Clear();
		}

		foreach(OwnedItem item in m_itemStorrage)
		{
			m_itemLookup.Add(item.m_itemId, item);
			item.m_inventroy = this;
		}
	}

	private OwnedItem CreateItem(int id)
	{
		OwnedItem ret = new OwnedItem();
		ret.m_itemId = id;
		ret.m_inventroy = this;
		m_itemLookup.Add(id, ret);
		m_itemStorrage.Add(ret);
		return ret;
	}



	private OwnedItem Lookup(int id, bool create)
	{
		// A size mismatch means the list changed without the index, e.g. a freshly deserialized
		// list of 4 items against a null or empty lookup.
		if (m_itemLookup == null || m_itemLookup.Count != m_itemStorrage.Count)
		{
			RebuildLookup();
		}

		OwnedItem ret;
		if (m_itemLookup.TryGetValue(id, out ret))
		{
			return ret;
		}
		else if (create)
		{
			return CreateItem(id);
		}
		else
		{
			return null;
		}
	}

	private void CleanItem(OwnedItem item)
	{
		m_version++;
		m_itemStorrage.Remove(item);
		m_itemLookup.Remove(item.m_itemId);
	}

	public void AddItem(int id, int count)
	{
		m_version++;
		OwnedItem item = Lookup(id, true);
		item.m_count += count;
	}

	public void RemoveItem(int id, int count)
	{
		m_version++;
		OwnedItem item = Lookup(id, true);
		item.m_count -= count;
		
		// Only an exact zero removes the entry: 3 minus 3 drops it, while 3 minus 5 leaves -2
		// stored.
		if (item.m_count == 0)
		{
			CleanItem(item);
		}
	}

	public bool HasItem(int id, int count)
	{
		OwnedItem item = Lookup(id, false);
		if (item == null)
		{
			return false;
		}
		return item.m_count >= count;
	}

	public int ItemCount(int id)
	{
		OwnedItem item = Lookup(id, false);
		if (item == null)
		{
			return 0;
		}
		return item.m_count;
	}
	
	public void EnshureCount(int id, int count)
	{
		OwnedItem item = Lookup(id, true);
		// Only raises the count: 2 ensured to 5 becomes 5, while ensuring 1 leaves 2 and the
		// version unchanged.
		if (item.m_count < count)
		{
			m_version++;
			item.m_count = count;
		}
	}

	public IEnumerable<OwnedItem> List()
	{

		foreach (OwnedItem item in m_itemStorrage)
		{
			yield return item;
		}

	}
}
