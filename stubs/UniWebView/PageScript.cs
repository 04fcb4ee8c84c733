// Stand-in for the web view's JavaScript engine: runs the small part of JavaScript that page
// scripts use (var, if, return, assignment to window.location, + and comparisons, indexOf, length,
// [i], innerHTML, encodeURIComponent, getElementsByTagName/ClassName) against a page's url and html.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

internal class PageScript
{
	private class Host
	{
		public string kind;
		public string html;
	}

	private readonly List<string> tokens = new List<string> ();
	private readonly Dictionary<string, object> vars = new Dictionary<string, object> ();
	private readonly string href;
	private readonly string html;
	private int at;
	private bool returned;
	private string location;

	private PageScript (string script, string href, string html)
	{
		this.href = href;
		this.html = html;
		foreach (Match m in Regex.Matches (script, @"'(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*""|\d+(?:\.\d+)?|[A-Za-z_$][\w$]*|==|!=|<=|>=|\S")) {
			tokens.Add (m.Value);
		}
	}

	// Runs the script; returns the address it sends the page to (window.location = ...), or null.
	public static string Run (string script, string href, string html)
	{
		script = script.Trim ();
		if (script.StartsWith ("(function")) {
			script = script.Substring (script.IndexOf ('{') + 1, script.LastIndexOf ('}') - script.IndexOf ('{') - 1);
		}
		PageScript s = new PageScript (script, href, html);
		while (s.at < s.tokens.Count) {
			s.Statement (true);
		}
		return s.location;
	}

	private string Peek (int ahead)
	{
		return at + ahead < tokens.Count ? tokens [at + ahead] : "";
	}

	private string Next ()
	{
		return at < tokens.Count ? tokens [at++] : "";
	}

	private bool Take (string t)
	{
		if (Peek (0) != t) {
			return false;
		}
		at++;
		return true;
	}

	private void Statement (bool run)
	{
		run = run && !returned;
		if (Take (";")) {
			return;
		}
		if (Take ("{")) {
			while (at < tokens.Count && !Take ("}")) {
				Statement (run);
			}
			return;
		}
		if (Take ("if")) {
			Take ("(");
			bool yes = Truth (Expression (run));
			Take (")");
			Statement (run && yes);
			if (Take ("else")) {
				Statement (run && !yes);
			}
			return;
		}
		if (Take ("return")) {
			if (Peek (0) != ";" && Peek (0) != "}") {
				Expression (run);
			}
			returned |= run;
			Take (";");
			return;
		}
		Take ("var");
		// An assignment target: a name or a dotted path followed by "=".
		int n = 0;
		while (Peek (n + 1) == ".") {
			n += 2;
		}
		if (Peek (n + 1) == "=" && Regex.IsMatch (Peek (0), @"^[A-Za-z_$]")) {
			string target = string.Join ("", tokens.GetRange (at, n + 1));
			at += n + 2;
			object value = Expression (run);
			if (run && (target.EndsWith ("location") || target.EndsWith ("location.href"))) {
				location = Text (value);
			} else if (run) {
				vars [target] = value;
			}
		} else {
			Expression (run);
		}
		Take (";");
	}

	private object Expression (bool run)
	{
		object left = Sum (run);
		while (Regex.IsMatch (Peek (0), @"^(==|!=|<|>|<=|>=)$")) {
			string op = Next ();
			object right = Sum (run);
			if (!run) {
				continue;
			}
			int c = left is double && right is double ? ((double)left).CompareTo ((double)right) : string.CompareOrdinal (Text (left), Text (right));
			left = op == "==" ? c == 0 : op == "!=" ? c != 0 : op == "<" ? c < 0 : op == ">" ? c > 0 : op == "<=" ? c <= 0 : c >= 0;
		}
		return left;
	}

	private object Sum (bool run)
	{
		object left = Unary (run);
		while (Take ("+")) {
			object right = Unary (run);
			if (run) {
				left = left is double && right is double ? (double)left + (double)right : (object)(Text (left) + Text (right));
			}
		}
		return left;
	}

	private object Unary (bool run)
	{
		if (Take ("-")) {
			object v = Unary (run);
			return run ? -(double)v : v;
		}
		if (Take ("!")) {
			return !Truth (Unary (run));
		}
		object value = Primary (run);
		while (true) {
			if (Take (".")) {
				string name = Next ();
				if (Take ("(")) {
					List<object> args = Arguments (run);
					value = run ? Call (value, name, args) : null;
				} else {
					value = run ? Member (value, name) : null;
				}
			} else if (Take ("[")) {
				object index = Expression (run);
				Take ("]");
				List<Host> list = value as List<Host>;
				int i = run ? (int)(double)index : 0;
				value = list != null && i < list.Count ? list [i] : null;
			} else {
				return value;
			}
		}
	}

	private List<object> Arguments (bool run)
	{
		List<object> args = new List<object> ();
		while (at < tokens.Count && !Take (")")) {
			args.Add (Expression (run));
			Take (",");
		}
		return args;
	}

	private object Primary (bool run)
	{
		string t = Next ();
		if (t.Length == 0) {
			return null;
		}
		if (t == "(") {
			object v = Expression (run);
			Take (")");
			return v;
		}
		if (t [0] == '\'' || t [0] == '"') {
			return Regex.Unescape (t.Substring (1, t.Length - 2));
		}
		if (char.IsDigit (t [0])) {
			return double.Parse (t, CultureInfo.InvariantCulture);
		}
		if (t == "encodeURIComponent" && Take ("(")) {
			List<object> args = Arguments (run);
			return run ? Uri.EscapeDataString (Text (args [0])) : null;
		}
		if (t == "window" || t == "document" || t == "location") {
			Host h = new Host ();
			h.kind = t;
			return h;
		}
		object value;
		return vars.TryGetValue (t, out value) ? value : null;
	}

	private object Member (object value, string name)
	{
		Host h = value as Host;
		if (name == "location" && h != null) {
			Host l = new Host ();
			l.kind = "location";
			return l;
		}
		if (name == "href" && h != null && h.kind == "location") {
			return href;
		}
		if (name == "length") {
			List<Host> list = value as List<Host>;
			return (double)(list != null ? list.Count : Text (value).Length);
		}
		if ((name == "innerHTML" || name == "textContent") && h != null) {
			return h.html;
		}
		return null;
	}

	private object Call (object value, string name, List<object> args)
	{
		if (name == "indexOf") {
			return (double)Text (value).IndexOf (Text (args [0]), StringComparison.Ordinal);
		}
		List<Host> found = new List<Host> ();
		if (name == "getElementsByTagName") {
			foreach (Match m in Regex.Matches (html, "<" + Text (args [0]) + @"\b[^>]*>(.*?)</" + Text (args [0]) + ">", RegexOptions.Singleline | RegexOptions.IgnoreCase)) {
				found.Add (Element (m.Groups [1].Value));
			}
		} else if (name == "getElementsByClassName") {
			foreach (Match m in Regex.Matches (html, @"<(\w+)\b[^>]*\bclass=""([^""]*)""[^>]*>(.*?)</\1>", RegexOptions.Singleline)) {
				List<string> classes = new List<string> (m.Groups [2].Value.Split (' '));
				if (Array.TrueForAll (Text (args [0]).Split (' '), classes.Contains)) {
					found.Add (Element (m.Groups [3].Value));
				}
			}
		} else {
			return null;
		}
		return found;
	}

	private static Host Element (string inner)
	{
		Host h = new Host ();
		h.kind = "element";
		h.html = inner;
		return h;
	}

	private string Text (object v)
	{
		Host h = v as Host;
		if (h != null && h.kind == "location") {
			return href;
		}
		if (v is double) {
			return ((double)v).ToString (CultureInfo.InvariantCulture);
		}
		return v is bool ? ((bool)v ? "true" : "false") : v == null ? "undefined" : v.ToString ();
	}

	private static bool Truth (object v)
	{
		return v is bool ? (bool)v : v is double ? (double)v != 0 : v is string ? ((string)v).Length > 0 : v != null;
	}
}
