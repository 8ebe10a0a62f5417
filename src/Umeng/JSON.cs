/*
 * Implements the object node of a JSON tree on a string-keyed dictionary, plus a static Parse
 * entry point that hands off to JSONNode. Entries can be read and written by key or by position,
 * removed, enumerated and printed compactly or indented. Binary output is a tag byte, a count,
 * then key and child pairs. Null values are stored as JSONNull, so stored children are never null.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
	public class JSONObject : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override bool IsObject { get { return true; } }

		public override JSONNode this[string aKey]
		{
			// A missing key returns a new JSONLazyCreator tied to this object and key instead of
			// null. Nothing is added to m_Dict here.
			get{
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set{
				if (value == null)
					value = new JSONNull();
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		public override JSONNode this[int aIndex]
		{
			// Position follows the dictionary's enumeration order, and ElementAt walks it, so each
			// access is linear in Count. An out-of-range index gives null.
			get {
            	if (aIndex < 0 || aIndex >= m_Dict.Count)
               		return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set {
				if (value == null)
					value = new JSONNull();
            	if (aIndex < 0 || aIndex >= m_Dict.Count)
              		return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		/// <summary>
		/// A null or empty key stores the item under a new GUID string, so unnamed items never
		/// collide. An existing key is overwritten.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null)
				aItem = new JSONNull();

			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}

		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}

		/// <summary>
		/// Finds the first entry whose value is == aNode. When none matches, First throws and the
		/// catch returns null.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
			}
		}
        public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString()
		{
			string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// Before the first entry tmp holds only the opening brace, so a comma goes before
				// every later entry, e.g. {"a":1, "b":2}.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
			}
			tmp += "}";
			return tmp;
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// "{ " is two characters long, so this test is true only after an entry has been
				// written.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + aIndent + "\"" + JSONNode.Escape(N.Key) + "\" : ";
				tmp += N.Value.ToString(aIndent, aPrefix + aIndent);
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Object);
			aWriter.Write(m_Dict.Count);
			foreach (string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
