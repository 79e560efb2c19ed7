// Replacement for the missing value kinds of the SimpleJSON library (object, array, string,
// number, boolean, null and the empty node a missing key gives), written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>A JSON object: keys in insertion order.</summary>
    public partial class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

        public override int Count { get { return m_Dict.Count; } }

        private int IndexOf(string aKey)
        {
            for (int i = 0; i < m_Dict.Count; i++)
            {
                if (m_Dict[i].Key == aKey)
                    return i;
            }
            return -1;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                int i = IndexOf(aKey);
                return i >= 0 ? m_Dict[i].Value : new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_Dict.Count ? null : m_Dict[aIndex].Value; }
            set
            {
                if (aIndex >= 0 && aIndex < m_Dict.Count)
                    m_Dict[aIndex] = new KeyValuePair<string, JSONNode>(m_Dict[aIndex].Key, value ?? JSONNull.CreateOrGet());
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = JSONNull.CreateOrGet();
            if (aKey == null)
                aKey = Guid.NewGuid().ToString();
            int i = IndexOf(aKey);
            if (i >= 0)
                m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
            else
                m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }

        public override JSONNode Remove(string aKey)
        {
            int i = IndexOf(aKey);
            if (i < 0)
                return null;
            JSONNode removed = m_Dict[i].Value;
            m_Dict.RemoveAt(i);
            return removed;
        }

        public override bool HasKey(string aKey) { return IndexOf(aKey) >= 0; }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
                    yield return pair.Value;
            }
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            // This walks a copy, so the object can change inside a foreach here. SimpleJSON
            // enumerates its dictionary directly, which throws when the object changes mid-loop.
            return new List<KeyValuePair<string, JSONNode>>(m_Dict).GetEnumerator();
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                if (!first)
                    aSB.Append(',');
                first = false;
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine().Append(' ', aIndent + aIndentInc);
                aSB.Append('\"').Append(Escape(pair.Key)).Append('\"');
                aSB.Append(aMode == JSONTextMode.Compact ? ":" : " : ");
                pair.Value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent && m_Dict.Count > 0)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append('}');
        }
    }

    /// <summary>A JSON array.</summary>
    public partial class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override int Count { get { return m_List.Count; } }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator(this) : m_List[aIndex]; }
            set
            {
                if (value == null)
                    value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { Add(value); }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem ?? JSONNull.CreateOrGet());
        }

        public override IEnumerable<JSONNode> Children { get { return m_List.ToArray(); } }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode node in m_List.ToArray())
                yield return new KeyValuePair<string, JSONNode>(string.Empty, node);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    aSB.Append(',');
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine().Append(' ', aIndent + aIndentInc);
                m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent && m_List.Count > 0)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append(']');
        }
    }

    /// <summary>A JSON string.</summary>
    public partial class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData) { m_Data = aData; }

        public override string Value { get { return m_Data; } set { m_Data = value; } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('\"').Append(Escape(m_Data)).Append('\"');
        }
    }

    /// <summary>A JSON number.</summary>
    public partial class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public override string Value
        {
            get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    m_Data = v;
            }
        }

        public override double AsDouble { get { return m_Data; } set { m_Data = value; } }
        public override long AsLong { get { return (long)m_Data; } set { m_Data = value; } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(Value);
        }
    }

    /// <summary>A JSON boolean.</summary>
    public partial class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        /// <summary>
        /// Value reads "true"/"false" here, whereas SimpleJSON's JSONBool gives bool.ToString(),
        /// which is "True"/"False". Setting an unparsable Value resets the flag to false here,
        /// where SimpleJSON keeps the old value.
        /// </summary>
        public override string Value { get { return m_Data ? "true" : "false"; } set { bool.TryParse(value, out m_Data); } }
        public override bool AsBool { get { return m_Data; } set { m_Data = value; } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(Value);
        }
    }

    /// <summary>The JSON null value.</summary>
    public partial class JSONNull : JSONNode
    {
        private static readonly JSONNull instance = new JSONNull();

        public static JSONNull CreateOrGet() { return instance; }

        /// <summary>
        /// Value is the inherited "" here, whereas SimpleJSON's JSONNull reads "null".
        /// </summary>
        public override bool IsNull { get { return true; } }
        public override bool AsBool { get { return false; } set { } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append("null");
        }
    }

    /// <summary>
    /// The node a missing key or index gives: equal to null, empty when read; setting a value
    /// through it adds that value to the node it came from.
    /// </summary>
    internal partial class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode, string aKey = null)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private T Set<T>(T aVal) where T : JSONNode
        {
            if (m_Key == null)
                m_Node.Add(aVal);
            else
                m_Node.Add(m_Key, aVal);
            m_Node = null;
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Set(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // An empty or null key makes an array here. In SimpleJSON only Add without a key does
            // that, and Add with "" makes an object holding that key.
            if (aKey == null || aKey.Length == 0)
                Set(new JSONArray()).Add(aItem);
            else
                Set(new JSONObject()).Add(aKey, aItem);
        }

        /// <summary>
        /// These getters only return defaults here. SimpleJSON's lazy creator also stores that
        /// default (false or 0) into the parent node when it is read.
        /// </summary>
        public override bool AsBool { get { return false; } set { Set(new JSONBool(value)); } }
        public override int AsInt { get { return 0; } set { Set(new JSONNumber(value)); } }
        public override float AsFloat { get { return 0f; } set { Set(new JSONNumber(value)); } }
        public override double AsDouble { get { return 0.0; } set { Set(new JSONNumber(value)); } }
        public override long AsLong { get { return 0L; } set { Set(new JSONNumber(value)); } }
        /// <summary>
        /// This gives a detached new array here, while SimpleJSON attaches the new array to the
        /// parent node.
        /// </summary>
        public override JSONArray AsArray { get { return new JSONArray(); } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append("null");
        }
    }
}
