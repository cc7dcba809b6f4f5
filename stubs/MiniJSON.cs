// Working replacement for the MiniJSON library: JsonEncode and JsonDecode. Arrays decode to ArrayList,
// objects to Hashtable, numbers to double; text that does not parse decodes to null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	public static object JsonDecode(string json)
	{
		try {
			int i = 0;
			object value = Parse(json, ref i);
			Skip(json, ref i);
			return i == json.Length ? value : null;
		}
		catch (Exception) {
			return null;
		}
	}

	public static string JsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder();
		Encode(json, sb);
		return sb.ToString();
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
	}

	static bool Next(string s, ref int i, char c)
	{
		Skip(s, ref i);
		if (s[i] != c) return false;
		i++;
		return true;
	}

	static object Parse(string s, ref int i)
	{
		Skip(s, ref i);
		char c = s[i];
		if (c == '{') {
			Hashtable table = new Hashtable();
			i++;
			if (Next(s, ref i, '}')) return table;
			do {
				Skip(s, ref i);
				string key = (string)Parse(s, ref i);
				if (!Next(s, ref i, ':')) throw new FormatException();
				table[key] = Parse(s, ref i);
			} while (Next(s, ref i, ','));
			if (!Next(s, ref i, '}')) throw new FormatException();
			return table;
		}
		if (c == '[') {
			ArrayList list = new ArrayList();
			i++;
			if (Next(s, ref i, ']')) return list;
			do {
				list.Add(Parse(s, ref i));
			} while (Next(s, ref i, ','));
			if (!Next(s, ref i, ']')) throw new FormatException();
			return list;
		}
		if (c == '"') {
			StringBuilder sb = new StringBuilder();
			for (i++; s[i] != '"'; i++) {
				if (s[i] != '\\') { sb.Append(s[i]); continue; }
				char e = s[++i];
				if (e == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
				else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
			}
			i++;
			return sb.ToString();
		}
		foreach (string word in new[] { "true", "false", "null" }) {
			if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0) {
				i += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
		return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static void Encode(object value, StringBuilder sb)
	{
		if (value == null) {
			sb.Append("null");
		}
		else if (value is string) {
			sb.Append('"');
			foreach (char c in (string)value) {
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
		else if (value is bool) {
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary) {
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)value) {
				if (!first) sb.Append(',');
				first = false;
				Encode(e.Key.ToString(), sb);
				sb.Append(':');
				Encode(e.Value, sb);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable) {
			sb.Append('[');
			bool first = true;
			foreach (object o in (IEnumerable)value) {
				if (!first) sb.Append(',');
				first = false;
				Encode(o, sb);
			}
			sb.Append(']');
		}
		else {
			sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
		}
	}
}
