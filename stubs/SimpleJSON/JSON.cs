// Stand-in for the SimpleJSON library (the subset the code calls): a small JSON tree, parser and compact writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		// A missing key or index reads as JSONNull, which equals null.
		public virtual JSONNode this[string key] { get { return JSONNull.instance; } set { } }
		/// <summary>
		/// Writing through a missing key or index does nothing here, because JSONNull and the other
		/// leaf nodes drop the set; in SimpleJSON the placeholder that a missing key returns
		/// creates the parent object or array when written to.
		/// </summary>
		public virtual JSONNode this[int index] { get { return JSONNull.instance; } set { } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }

		double as_double()
		{
			double v;
			return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
		}
		public int AsInt { get { return (int)as_double(); } }
		public float AsFloat { get { return (float)as_double(); } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		internal abstract void write(StringBuilder sb);

		public override string ToString()
		{
			var sb = new StringBuilder();
			write(sb);
			return sb.ToString();
		}

		public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.instance : new JSONString(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool a_null = a is JSONNull || ReferenceEquals(a, null);
			bool b_null = b is JSONNull || b == null;
			return a_null && b_null;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		internal static void write_string(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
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
			sb.Append('"');
		}
	}

	public class JSONObject : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		int find(string key)
		{
			for (int i = 0; i < items.Count; i++) if (items[i].Key == key) return i;
			return -1;
		}

		public override JSONNode this[string key] {
			get { int i = find(key); return i < 0 ? JSONNull.instance : items[i].Value; }
			set {
				int i = find(key);
				var v = value ?? JSONNull.instance;
				if (i < 0) items.Add(new KeyValuePair<string, JSONNode>(key, v));
				else items[i] = new KeyValuePair<string, JSONNode>(key, v);
			}
		}
		public override int Count { get { return items.Count; } }

		internal override void write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				write_string(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index] {
			get { return index < 0 || index >= items.Count ? JSONNull.instance : items[index]; }
			set {
				var v = value ?? JSONNull.instance;
				if (index < 0 || index >= items.Count) items.Add(v);
				else items[index] = v;
			}
		}
		public override int Count { get { return items.Count; } }

		internal override void write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				items[i].write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONString : JSONNode
	{
		string data;
		public JSONString(string s) { data = s; }
		public override string Value { get { return data; } set { data = value; } }
		internal override void write(StringBuilder sb) { write_string(sb, data); }
	}

	// Numbers and true/false keep their source text.
	public class JSONNumber : JSONNode
	{
		readonly string text;
		public JSONNumber(string text) { this.text = text; }
		public override string Value { get { return text; } }
		internal override void write(StringBuilder sb) { sb.Append(text); }
	}

	/// <summary>
	/// Its Value is the base class's empty string, whereas SimpleJSON's JSONNull gives "null", so
	/// an explicit null read as a string comes out empty in this stub.
	/// </summary>
	public class JSONNull : JSONNode
	{
		internal static readonly JSONNull instance = new JSONNull();
		internal override void write(StringBuilder sb) { sb.Append("null"); }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			int pos = 0;
			JSONNode node = parse_value(aJSON, ref pos);
			skip(aJSON, ref pos);
			if (pos != aJSON.Length) throw fail(pos);
			return node;
		}

		static Exception fail(int pos) { return new FormatException("JSON Parse: unexpected input at " + pos); }

		static void skip(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
		}

		static JSONNode parse_value(string s, ref int pos)
		{
			skip(s, ref pos);
			if (pos >= s.Length) throw fail(pos);
			char c = s[pos];
			if (c == '{') {
				var obj = new JSONObject();
				pos++;
				skip(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true) {
					skip(s, ref pos);
					if (pos >= s.Length) throw fail(pos);
					// As in SimpleJSON, a key may also be written without quotes.
					string key = s[pos] == '"' ? parse_string(s, ref pos) : parse_value(s, ref pos).Value;
					skip(s, ref pos);
					if (pos >= s.Length || s[pos] != ':') throw fail(pos);
					pos++;
					obj[key] = parse_value(s, ref pos);
					skip(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
					throw fail(pos);
				}
			}
			if (c == '[') {
				var arr = new JSONArray();
				pos++;
				skip(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true) {
					arr[-1] = parse_value(s, ref pos);
					skip(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
					throw fail(pos);
				}
			}
			if (c == '"') return new JSONString(parse_string(s, ref pos));
			int start = pos;
			while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.')) pos++;
			string word = s.Substring(start, pos - start);
			double d;
			if (word == "null") return JSONNull.instance;
			if (word == "true" || word == "false"
				|| double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
				return new JSONNumber(word);
			}
			// As in SimpleJSON, a word without quotes is a string.
			if (word.Length > 0) return new JSONString(word);
			throw fail(start);
		}

		static string parse_string(string s, ref int pos)
		{
			var sb = new StringBuilder();
			pos++;
			while (pos < s.Length) {
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e) {
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > s.Length) throw fail(pos);
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
					pos += 4;
					break;
				default: sb.Append(e); break;
				}
			}
			throw fail(pos);
		}
	}
}
