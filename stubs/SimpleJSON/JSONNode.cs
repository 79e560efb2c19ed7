// Replacement for the missing core of the SimpleJSON library (JSONNode and its value kinds),
// written from its callers in this project; JSON, JSONNodeType and JSONTextMode are in 005_LorlaRo/src/SimpleJSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON value. A missing key or index reads as an empty node that compares equal to null
    /// and reads as "" / 0 / false.
    /// </summary>
    public abstract partial class JSONNode : IEnumerable
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual bool IsNull { get { return false; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual bool HasKey(string aKey) { return false; }

        /// <summary>The children as values (objects give their values).</summary>
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        /// <summary>Enumerates key/value pairs; a pair converts to its value, so both iteration types work.</summary>
        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual int AsInt { get { return (int)AsDouble; } set { AsDouble = value; } }

        public virtual float AsFloat { get { return (float)AsDouble; } set { AsDouble = value; } }

        public virtual long AsLong
        {
            get
            {
                long v;
                // Text that is not a whole number falls back to truncating AsDouble here, so "3.7"
                // gives 3. SimpleJSON's AsLong gives 0 for such text.
                return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (long)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                    return v;
                return !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        public virtual string ToString(int aIndent)
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, aIndent, JSONTextMode.Indent);
            return sb.ToString();
        }

        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

        #region conversions

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.CreateOrGet() : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return d == null ? 0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return d == null ? 0 : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return d == null ? 0 : d.AsInt; }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n); }
        public static implicit operator long(JSONNode d) { return d == null ? 0L : d.AsLong; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return d == null ? false : d.AsBool; }
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> aKeyValue) { return aKeyValue.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
            bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
            if (aIsNull && bIsNull)
                return true;
            if (aIsNull || bIsNull)
                return false;
            // Comparing with a string matches on Value here, so a JSONString holding "a" equals
            // "a". SimpleJSON instead falls through to Equals, which is a reference check and is
            // false for a string.
            if (b is string)
                return a.Value == (string)b;
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        #endregion

        internal static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>Parses JSON text; throws a FormatException on malformed text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
                throw new ArgumentNullException(nameof(aJSON));
            JSONParser parser = new JSONParser(aJSON);
            JSONNode node = parser.ParseValue();
            parser.SkipWhite();
            // Malformed or trailing text throws a FormatException here. SimpleJSON's parser
            // accepts loose text and throws a plain Exception only when quotation marks are
            // unbalanced.
            if (!parser.AtEnd)
                throw new FormatException("JSON Parse: unexpected text at " + parser.Position);
            return node;
        }
    }

    /// <summary>Recursive-descent reader of JSON text.</summary>
    internal sealed class JSONParser
    {
        private readonly string text;
        private int pos;

        public JSONParser(string aText) { text = aText; }

        public bool AtEnd { get { return pos >= text.Length; } }

        public int Position { get { return pos; } }

        public void SkipWhite()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        private FormatException Error(string what)
        {
            return new FormatException("JSON Parse: " + what + " at " + pos);
        }

        public JSONNode ParseValue()
        {
            SkipWhite();
            if (AtEnd)
                throw Error("unexpected end of text");
            char c = text[pos];
            if (c == '{')
                return ParseObject();
            if (c == '[')
                return ParseArray();
            if (c == '"')
                return new JSONString(ParseString());
            return ParseLiteral();
        }

        private JSONObject ParseObject()
        {
            JSONObject obj = new JSONObject();
            pos++;
            SkipWhite();
            if (pos < text.Length && text[pos] == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                SkipWhite();
                if (AtEnd || text[pos] != '"')
                    throw Error("expected a key");
                string key = ParseString();
                SkipWhite();
                if (AtEnd || text[pos] != ':')
                    throw Error("expected ':'");
                pos++;
                obj.Add(key, ParseValue());
                SkipWhite();
                if (AtEnd)
                    throw Error("unclosed object");
                if (text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (text[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                throw Error("expected ',' or '}'");
            }
        }

        private JSONArray ParseArray()
        {
            JSONArray arr = new JSONArray();
            pos++;
            SkipWhite();
            if (pos < text.Length && text[pos] == ']')
            {
                pos++;
                return arr;
            }
            while (true)
            {
                arr.Add(ParseValue());
                SkipWhite();
                if (AtEnd)
                    throw Error("unclosed array");
                if (text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (text[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                throw Error("expected ',' or ']'");
            }
        }

        private string ParseString()
        {
            pos++;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (AtEnd)
                    throw Error("unclosed string");
                char c = text[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (AtEnd)
                    throw Error("unclosed string");
                char e = text[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length)
                            throw Error("bad \\u escape");
                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        private JSONNode ParseLiteral()
        {
            int start = pos;
            while (pos < text.Length && ",:]}[{\"".IndexOf(text[pos]) < 0 && !char.IsWhiteSpace(text[pos]))
                pos++;
            string token = text.Substring(start, pos - start);
            if (token.Length == 0)
                throw Error("unexpected character '" + text[pos] + "'");
            switch (token)
            {
                case "true": return new JSONBool(true);
                case "false": return new JSONBool(false);
                case "null": return JSONNull.CreateOrGet();
            }
            double d;
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new JSONNumber(d);
            // An unquoted token that is not true, false, null or a number throws here. SimpleJSON
            // returns such a token as a JSONString.
            throw Error("unknown literal '" + token + "'");
        }
    }
}
