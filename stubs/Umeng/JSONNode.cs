// Stand-in for the Umeng SDK's JSON helper: JSONNode with its parser, and the node types the game's JSON.cs does not declare.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

// JSON.cs in the game overrides the internal ToString(indent, prefix).
[assembly: InternalsVisibleTo("Assembly-CSharp")]

namespace Umeng
{
    public enum JSONNodeType
    {
        Array,
        Object,
        String,
        Number,
        NullValue,
        Boolean,
        None,
    }

    public enum JSONBinaryTag
    {
        Array,
        Object,
        Value,
        DoubleValue,
        BoolValue,
        NullValue,
    }

    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }

        public virtual bool IsObject { get { return false; } }
        public virtual bool IsArray { get { return false; } }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public void Add(JSONNode aItem) { Add("", aItem); }

        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public override string ToString() { return Value; }
        internal virtual string ToString(string aIndent, string aPrefix) { return ToString(); }

        public virtual void Serialize(BinaryWriter aWriter) { }

        public virtual int AsInt
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public JSONArray AsArray { get { return this as JSONArray; } }

        // JSONObject is declared by the game's own JSON.cs (Assembly-CSharp), so the parser makes
        // object nodes through that type, found at run time.
        static Type objectType;

        internal static JSONNode NewObject()
        {
            if (objectType == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = asm.GetType("Umeng.JSONObject");
                    if (t != null && typeof(JSONNode).IsAssignableFrom(t)) { objectType = t; break; }
                }
                if (objectType == null) objectType = Type.GetType("Umeng.JSONObject, Assembly-CSharp");
                if (objectType == null) throw new InvalidOperationException("Umeng.JSONObject is not loaded");
            }
            return (JSONNode)Activator.CreateInstance(objectType);
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return IsNullLike(d) ? null : d.Value;
        }

        // A missing key (lazy node) and JSON null compare equal to null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = IsNullLike(a);
            bool bNull = b == null || b is JSONNull || b is JSONLazyCreator;
            if (aNull && bNull) return true;
            return !aNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNullLike(JSONNode n)
        {
            return n is null || n is JSONNull || n is JSONLazyCreator;
        }

        public static string Escape(string aText)
        {
            var sb = new StringBuilder(aText.Length + 2);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        // Parses one JSON value; throws FormatException on malformed text.
        public static JSONNode Parse(string aJSON)
        {
            // This reader throws FormatException on any text that is not strict JSON, such as a
            // bare word or text after the value. The Umeng helper's own parser is looser: it keeps
            // bare words as string values and throws a plain Exception only for unbalanced
            // brackets or quotes.
            if (aJSON == null) throw new ArgumentNullException(nameof(aJSON));
            var reader = new JSONReader(aJSON);
            JSONNode node = reader.ReadValue();
            reader.SkipSpace();
            if (!reader.AtEnd) throw reader.Fail("unexpected text after the value");
            return node;
        }

        private class JSONReader
        {
            readonly string s;
            int pos;

            public JSONReader(string text) { s = text; }

            public bool AtEnd { get { return pos >= s.Length; } }

            public FormatException Fail(string what)
            {
                return new FormatException("JSON: " + what + " at " + pos);
            }

            public void SkipSpace()
            {
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            }

            char Peek()
            {
                SkipSpace();
                if (AtEnd) throw Fail("unexpected end");
                return s[pos];
            }

            void Expect(char c)
            {
                if (Peek() != c) throw Fail("expected '" + c + "'");
                pos++;
            }

            public JSONNode ReadValue()
            {
                char c = Peek();
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return new JSONString(ReadString());
                    case 't': ReadWord("true"); return new JSONBool(true);
                    case 'f': ReadWord("false"); return new JSONBool(false);
                    case 'n': ReadWord("null"); return new JSONNull();
                    default:
                        if (c == '-' || (c >= '0' && c <= '9')) return ReadNumber();
                        throw Fail("unexpected '" + c + "'");
                }
            }

            JSONNode ReadObject()
            {
                JSONNode obj = NewObject();
                Expect('{');
                if (Peek() == '}') { pos++; return obj; }
                while (true)
                {
                    if (Peek() != '"') throw Fail("expected a key");
                    string key = ReadString();
                    Expect(':');
                    obj[key] = ReadValue();
                    char c = Peek();
                    pos++;
                    if (c == '}') return obj;
                    if (c != ',') throw Fail("expected ',' or '}'");
                }
            }

            JSONNode ReadArray()
            {
                var arr = new JSONArray();
                Expect('[');
                if (Peek() == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ReadValue());
                    char c = Peek();
                    pos++;
                    if (c == ']') return arr;
                    if (c != ',') throw Fail("expected ',' or ']'");
                }
            }

            string ReadString()
            {
                Expect('"');
                var sb = new StringBuilder();
                while (true)
                {
                    if (AtEnd) throw Fail("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (AtEnd) throw Fail("unterminated string");
                    char e = s[pos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                                throw Fail("bad \\u escape");
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default: throw Fail("bad escape '\\" + e + "'");
                    }
                }
            }

            void ReadWord(string word)
            {
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) throw Fail("expected " + word);
                pos += word.Length;
            }

            JSONNode ReadNumber()
            {
                int start = pos;
                while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
                double v;
                if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    throw Fail("bad number");
                return new JSONNumber(v);
            }
        }
    }

    public class JSONArray : JSONNode, System.Collections.IEnumerable
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
        public override bool IsArray { get { return true; } }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? null : m_List[aIndex]; }
            set
            {
                if (value is null) value = new JSONNull();
                if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
                else m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return null; }
            set { Add(aKey, value); }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem is null ? new JSONNull() : aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Children { get { return m_List; } }

        public System.Collections.IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append(m_List[i].ToString());
            }
            return sb.Append(']').ToString();
        }

        internal override string ToString(string aIndent, string aPrefix)
        {
            var sb = new StringBuilder("[ ");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append('\n').Append(aPrefix).Append(aIndent).Append(m_List[i].ToString(aIndent, aPrefix + aIndent));
            }
            return sb.Append('\n').Append(aPrefix).Append(']').ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            foreach (JSONNode n in m_List) n.Serialize(aWriter);
        }
    }

    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override string Value { get { return m_Data; } set { m_Data = value; } }

        public override string ToString() { return "\"" + Escape(m_Data) + "\""; }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        public override string Value
        {
            get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_Data = v;
            }
        }

        public override double AsDouble { get { return m_Data; } set { m_Data = value; } }
        public override int AsInt { get { return (int)m_Data; } set { m_Data = value; } }
        public override float AsFloat { get { return (float)m_Data; } set { m_Data = value; } }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.DoubleValue);
            aWriter.Write(m_Data);
        }
    }

    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

        public override string Value
        {
            get { return m_Data ? "true" : "false"; }
            set
            {
                bool v;
                if (bool.TryParse(value, out v)) m_Data = v;
            }
        }

        public override bool AsBool { get { return m_Data; } set { m_Data = value; } }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.BoolValue);
            aWriter.Write(m_Data);
        }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override string Value { get { return "null"; } set { } }
        public override bool AsBool { get { return false; } set { } }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.NullValue);
        }
    }

    // What an object's indexer returns for a missing key: reads give empty values, and the first
    // write puts a real node under the key in the parent.
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Parent;
        private readonly string m_Key;

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            m_Parent = aParent;
            m_Key = aKey;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        private T Set<T>(T node) where T : JSONNode
        {
            if (!(m_Parent is null))
            {
                if (m_Key == null) m_Parent.Add(node);
                else m_Parent.Add(m_Key, node);
                m_Parent = null;
            }
            return node;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(NewObject()).Add(aKey, value); }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) Set(new JSONArray()).Add(aItem);
            else Set(NewObject()).Add(aKey, aItem);
        }

        public override string Value
        {
            get { return ""; }
            set { Set(new JSONString(value)); }
        }

        public override int AsInt { get { return 0; } set { Set(new JSONNumber(value)); } }
        public override float AsFloat { get { return 0f; } set { Set(new JSONNumber(value)); } }
        public override double AsDouble { get { return 0.0; } set { Set(new JSONNumber(value)); } }
        public override bool AsBool { get { return false; } set { Set(new JSONBool(value)); } }

        public override string ToString() { return ""; }
    }
}
