// Stand-in for SimpleJSON (JSON.Parse, JSONNode, JSONArray), as UnitySoundEvent and UnitySoundImpl
// call it. Parsing is handed on to Newtonsoft.Json; the nodes wrap its JTokens. A key that is not
// there gives a node that compares equal to null, and reads as "", false, 0 or an empty array.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	/// <summary>
	/// A string other than "true" or "false" reads as false here, and so does a zero number.
	/// SimpleJSON parses the value text as a bool and gives true for any other non-empty text, so 0
	/// or "yes" read as true there.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				return new JSONNode(JToken.ReadFrom(reader));
			}
		}
	}

	public class JSONNode
	{
		/// <summary>Null for a missing key.</summary>
		internal readonly JToken m_token;

		internal JSONNode(JToken token)
		{
			m_token = token;
		}

		private bool IsMissing
		{
			get { return m_token == null; }
		}

		public JSONNode this[string key]
		{
			get
			{
				JObject obj = m_token as JObject;
				return new JSONNode(obj != null ? obj[key] : null);
			}
		}

		public string Value
		{
			get
			{
				JValue value = m_token as JValue;
				if (value != null)
				{
					if (value.Value == null)
						return "";
					if (value.Type == JTokenType.Boolean)
						return (bool)value.Value ? "true" : "false";
					return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
				}
				return m_token == null ? "" : m_token.ToString(Formatting.None);
			}
		}

		public bool AsBool
		{
			get
			{
				if (m_token == null)
					return false;
				switch (m_token.Type)
				{
					case JTokenType.Boolean:
						return (bool)m_token;
					case JTokenType.Integer:
					case JTokenType.Float:
						return (double)m_token != 0;
					case JTokenType.String:
						bool result;
						return bool.TryParse((string)m_token, out result) && result;
				}
				return false;
			}
		}

		public float AsFloat
		{
			get
			{
				if (m_token == null)
					return 0f;
				switch (m_token.Type)
				{
					case JTokenType.Integer:
					case JTokenType.Float:
						return (float)m_token;
					case JTokenType.String:
						float result;
						return float.TryParse((string)m_token, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
				}
				return 0f;
			}
		}

		/// <summary>The node as an array; empty when it is not one.</summary>
		public JSONArray AsArray
		{
			// SimpleJSON itself casts the node here, so a node that is not an array gives null
			// there.
			get { return new JSONArray(m_token as JArray); }
		}

		public static implicit operator string(JSONNode node)
		{
			return IsNull(node) ? null : node.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = IsNull(a);
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsMissing);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b) || (b is JSONNode && ReferenceEquals(a.m_token, ((JSONNode)b).m_token));
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return m_token == null ? 0 : m_token.GetHashCode();
		}

		public override string ToString()
		{
			return m_token == null ? "" : m_token.ToString(Formatting.None);
		}

		private static bool IsNull(JSONNode node)
		{
			return ReferenceEquals(node, null) || node.IsMissing;
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JArray array) : base(array ?? new JArray())
		{
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			foreach (JToken item in (JArray)m_token)
				yield return new JSONNode(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
