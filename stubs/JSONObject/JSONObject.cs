// Stand-in for the JSONObject plug-in: a JSON tree, parsed with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject> ();
	public List<string> keys = new List<string> ();
	public string str;
	public bool b;
	double num;

	public float n { get { return (float)num; } }
	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsBool { get { return type == Type.BOOL; } }

	public JSONObject ()
	{
	}

	public JSONObject (Type t)
	{
		type = t;
	}

	// Empty or invalid text gives a NULL object, as the game's callers expect.
	public JSONObject (string json)
	{
		if (string.IsNullOrEmpty (json))
			return;
		try {
			using (JsonDocument doc = JsonDocument.Parse (json))
				Read (doc.RootElement);
		} catch (JsonException) {
			type = Type.NULL;
			list.Clear ();
			keys.Clear ();
		}
	}

	JSONObject (JsonElement e)
	{
		Read (e);
	}

	void Read (JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject ()) {
				keys.Add (p.Name);
				list.Add (new JSONObject (p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement i in e.EnumerateArray ())
				list.Add (new JSONObject (i));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString ();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			num = e.GetDouble ();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.ValueKind == JsonValueKind.True;
			break;
		}
	}

	public void Add (JSONObject obj)
	{
		if (type != Type.ARRAY) {
			type = Type.ARRAY;
			list.Clear ();
			keys.Clear ();
		}
		list.Add (obj ?? new JSONObject ());
	}

	public void AddField (string name, JSONObject obj)
	{
		if (type != Type.OBJECT) {
			type = Type.OBJECT;
			list.Clear ();
			keys.Clear ();
		}
		keys.Add (name);
		list.Add (obj ?? new JSONObject ());
	}

	public void AddField (string name, string val)
	{
		JSONObject o = new JSONObject (Type.STRING);
		o.str = val;
		AddField (name, o);
	}

	public void AddField (string name, int val)
	{
		JSONObject o = new JSONObject (Type.NUMBER);
		o.num = val;
		AddField (name, o);
	}

	public void AddField (string name, float val)
	{
		JSONObject o = new JSONObject (Type.NUMBER);
		// Through the shortest text of the float, so 0.1f prints as 0.1.
		o.num = double.Parse (val.ToString ("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		AddField (name, o);
	}

	public void SetField (string name, JSONObject obj)
	{
		int i = type == Type.OBJECT ? keys.IndexOf (name) : -1;
		if (i < 0)
			AddField (name, obj);
		else
			list[i] = obj ?? new JSONObject ();
	}

	public JSONObject GetField (string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf (name) : -1;
		return i < 0 ? null : list[i];
	}

	public bool HasField (string name)
	{
		return type == Type.OBJECT && keys.Contains (name);
	}

	public bool HasFields (string[] names)
	{
		foreach (string name in names)
			if (!HasField (name))
				return false;
		return true;
	}

	public string Print (bool pretty)
	{
		StringBuilder sb = new StringBuilder ();
		Write (sb, pretty, 0);
		return sb.ToString ();
	}

	public override string ToString ()
	{
		return Print (false);
	}

	void Write (StringBuilder sb, bool pretty, int depth)
	{
		switch (type) {
		case Type.STRING:
			Quote (sb, str);
			break;
		case Type.NUMBER:
			sb.Append (double.IsNaN (num) || double.IsInfinity (num) ? "null" : num.ToString ("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append (b ? "true" : "false");
			break;
		case Type.OBJECT:
		case Type.ARRAY:
			bool obj = type == Type.OBJECT;
			sb.Append (obj ? '{' : '[');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0)
					sb.Append (',');
				Indent (sb, pretty, depth + 1);
				if (obj) {
					Quote (sb, keys[i]);
					sb.Append (pretty ? ": " : ":");
				}
				list[i].Write (sb, pretty, depth + 1);
			}
			if (list.Count > 0)
				Indent (sb, pretty, depth);
			sb.Append (obj ? '}' : ']');
			break;
		default:
			sb.Append ("null");
			break;
		}
	}

	static void Indent (StringBuilder sb, bool pretty, int depth)
	{
		if (pretty)
			sb.Append ('\n').Append ('\t', depth);
	}

	static void Quote (StringBuilder sb, string s)
	{
		if (s == null) {
			sb.Append ("null");
			return;
		}
		sb.Append ('"');
		foreach (char c in s) {
			if (c == '"' || c == '\\')
				sb.Append ('\\').Append (c);
			else if (c == '\n')
				sb.Append ("\\n");
			else if (c == '\r')
				sb.Append ("\\r");
			else if (c == '\t')
				sb.Append ("\\t");
			else if (c < ' ')
				sb.Append ("\\u").Append (((int)c).ToString ("x4"));
			else
				sb.Append (c);
		}
		sb.Append ('"');
	}
}
