/*
 * Keeps a serializable list of unique integer ids: adding an id that is already present does
 * nothing, so each id appears once, and clearing an absent id does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

[DataContract]
[ProtoContract]
public class IdStorrage
{
	[DataMember(Name = "l")]
	[ProtoMember(1)]
	public List<int> m_ids = new List<int>();

	public bool HasId(int id)
	{
		return m_ids.Contains(id);
	}

	public void EnsureId(int id)
	{
		Debug.Log("IdStorrage.EnshureId " + id);
		if (!m_ids.Contains(id))
		{
			m_ids.Add(id);
			Debug.Log("IdStorrage.Count " + m_ids.Count);
		}
	}

	public void ClearId(int id)
	{
		if (m_ids.Contains(id))
		{
			m_ids.Remove(id);
		}
	}
}
