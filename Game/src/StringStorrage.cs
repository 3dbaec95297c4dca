/*
 * Keeps a serializable list of unique strings: ensuring adds a value only when it is absent and
 * logs the new count, and clearing an absent value does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;



[DataContract]
[ProtoContract]
public class StringStorrage
{

	[DataMember(Name = "l")]
	[ProtoMember(1)]
	public List<string> m_ids = new List<string>();

	public bool HasId(string id)
	{
		return m_ids.Contains(id);
	}
	
	public void EnsureString(string id)
	{
		Debug.Log("IdStorrage.EnshureId " + id);
		if (!m_ids.Contains(id))
		{
			m_ids.Add(id);
			Debug.Log("StringStorrage.Count " + m_ids.Count);
		}
	}
	
	public void ClearString(string id)
	{
		if (m_ids.Contains(id))
		{
			m_ids.Remove(id);
		}
	}
}
