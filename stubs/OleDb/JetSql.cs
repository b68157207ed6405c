// Stand-in for the Jet OLE DB provider (not Microsoft code): the part of Jet's behaviour the code relies on that
// SQLite lacks. Translate: Jet SQL -> SQLite (double-quoted string literals; date text written into or compared
// with date columns made ISO, as Jet parses it). Read: results as Jet returns them (column types by Jet's types,
// integer aggregates such as MAX(id)/COUNT(*) as Int32, lenient dates, "Table.Column" names for duplicate columns).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal static class JetSql
	{
		private enum Kind { Space, Word, Ident, Str, Sym }

		private struct Token
		{
			public Kind Kind;
			public string Text;   // source text (Str: the literal's value, unescaped)
			public Token(Kind kind, string text) { Kind = kind; Text = text; }
		}

		private const string IsoFormat = "yyyy-MM-dd HH:mm:ss";

		// ---------------------------------------------------------------- SQL translation

		public static string Translate(string sql, ICollection<string> dateColumns)
		{
			if (string.IsNullOrEmpty(sql))
			{
				return sql;
			}
			List<Token> t = tokenize(sql);
			if (dateColumns != null && dateColumns.Count > 0)
			{
				isoInsertValues(t, dateColumns);
				isoComparisons(t, dateColumns);
			}
			StringBuilder sb = new StringBuilder(sql.Length + 16);
			foreach (Token tok in t)
			{
				if (tok.Kind == Kind.Str)
				{
					sb.Append('\'').Append(tok.Text.Replace("'", "''")).Append('\'');
				}
				else
				{
					sb.Append(tok.Text);
				}
			}
			return sb.ToString();
		}

		private static List<Token> tokenize(string s)
		{
			List<Token> list = new List<Token>();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				int start = i;
				if (char.IsWhiteSpace(c))
				{
					while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
					list.Add(new Token(Kind.Space, s.Substring(start, i - start)));
				}
				else if (c == '\'' || c == '"')
				{
					// Jet: both quote characters delimit string literals; the quote doubled stands for itself.
					StringBuilder val = new StringBuilder();
					i++;
					while (i < s.Length)
					{
						if (s[i] == c)
						{
							if (i + 1 < s.Length && s[i + 1] == c) { val.Append(c); i += 2; continue; }
							i++;
							break;
						}
						val.Append(s[i++]);
					}
					// An unclosed quote ends the literal at the end of the text, and Translate
					// writes it back closed, so SQLite runs a statement that Jet would reject as a
					// syntax error.
					list.Add(new Token(Kind.Str, val.ToString()));
				}
				else if (c == '[')
				{
					while (i < s.Length && s[i] != ']') i++;
					i = Math.Min(i + 1, s.Length);
					list.Add(new Token(Kind.Ident, s.Substring(start, i - start)));
				}
				else if (char.IsLetterOrDigit(c) || c == '_' || c == '.')
				{
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.' || s[i] == '$')) i++;
					list.Add(new Token(Kind.Word, s.Substring(start, i - start)));
				}
				else
				{
					// Jet reads #...# as a date literal, but here '#' is an ordinary symbol: such
					// a literal reaches SQLite as written, and a date column compared with it is
					// not made ISO.
					i++;
					if (i < s.Length && (c == '<' || c == '>') && (s[i] == '=' || s[i] == '>')) i++;
					list.Add(new Token(Kind.Sym, s.Substring(start, i - start)));
				}
			}
			return list;
		}

		/// <summary>The column a Word/Ident token names: "[To]" -> "To", "cfv.rvX" -> "rvX".</summary>
		private static string columnName(Token tok)
		{
			if (tok.Kind != Kind.Word && tok.Kind != Kind.Ident) return null;
			string name = tok.Text;
			int dot = name.LastIndexOf('.');
			if (dot >= 0) name = name.Substring(dot + 1);
			return name.Trim('[', ']');
		}

		private static int next(List<Token> t, int i)
		{
			for (i++; i < t.Count; i++)
			{
				if (t[i].Kind != Kind.Space) return i;
			}
			return -1;
		}

		private static bool isWord(List<Token> t, int i, string word)
		{
			return i >= 0 && t[i].Kind == Kind.Word && t[i].Text.Equals(word, StringComparison.OrdinalIgnoreCase);
		}

		private static bool isSym(List<Token> t, int i, string sym)
		{
			return i >= 0 && t[i].Kind == Kind.Sym && t[i].Text == sym;
		}

		/// <summary>INSERT INTO t (c1,c2,..) VALUES (v1,v2,..): a text value for a date column becomes ISO.</summary>
		private static void isoInsertValues(List<Token> t, ICollection<string> dateColumns)
		{
			int i = next(t, -1);
			if (!isWord(t, i, "INSERT")) return;
			i = next(t, i);
			if (isWord(t, i, "INTO")) i = next(t, i);
			i = next(t, i);                       // past the table name
			if (!isSym(t, i, "(")) return;
			List<string> cols = new List<string>();
			for (i = next(t, i); i >= 0 && !isSym(t, i, ")"); i = next(t, i))
			{
				if (!isSym(t, i, ",")) cols.Add(columnName(t[i]));
			}
			i = next(t, i);
			if (!isWord(t, i, "VALUES")) return;
			i = next(t, i);
			if (!isSym(t, i, "(")) return;
			int col = 0, depth = 0, valueStart = -1, valueTokens = 0;
			for (i = next(t, i); i >= 0; i = next(t, i))
			{
				if (depth == 0 && (isSym(t, i, ",") || isSym(t, i, ")")))
				{
					if (valueTokens == 1 && t[valueStart].Kind == Kind.Str && col < cols.Count
						&& cols[col] != null && dateColumns.Contains(cols[col]))
					{
						t[valueStart] = new Token(Kind.Str, ToIso(t[valueStart].Text));
					}
					if (isSym(t, i, ")")) return;
					col++;
					valueTokens = 0;
					continue;
				}
				if (isSym(t, i, "(")) depth++;
				if (isSym(t, i, ")")) depth--;
				if (valueTokens++ == 0) valueStart = i;
			}
		}

		private static readonly string[] comparisons = { "=", "<>", "<", ">", "<=", ">=" };

		/// <summary>dateColumn =|<>|<|>|<=|>= 'text' (anywhere): the text becomes ISO.</summary>
		private static void isoComparisons(List<Token> t, ICollection<string> dateColumns)
		{
			for (int i = 0; i < t.Count; i++)
			{
				string name = columnName(t[i]);
				if (name == null || !dateColumns.Contains(name)) continue;
				int op = next(t, i);
				if (op < 0 || t[op].Kind != Kind.Sym || Array.IndexOf(comparisons, t[op].Text) < 0) continue;
				int val = next(t, op);
				if (val >= 0 && t[val].Kind == Kind.Str)
				{
					t[val] = new Token(Kind.Str, ToIso(t[val].Text));
				}
			}
		}

		/// <summary>Date text as Jet reads it (the user's locale, then invariant) -> ISO; other text unchanged.</summary>
		public static string ToIso(string text)
		{
			DateTime d;
			if (text.Trim().Length > 0 && (tryParseDate(text, out d)))
			{
				return d.ToString(IsoFormat, CultureInfo.InvariantCulture);
			}
			return text;
		}

		private static bool tryParseDate(string text, out DateTime d)
		{
			string[] iso = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
				"yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyyMMddHHmmss", "yyyyMMdd" };
			return DateTime.TryParseExact(text.Trim(), iso, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
				|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
				|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
		}

		// ---------------------------------------------------------------- results

		/// <summary>The .NET type Jet hands back for a declared column type; null for an expression (no type).</summary>
		public static Type ClrType(string declared)
		{
			string d = (declared ?? "").ToUpperInvariant();
			if (d.Length == 0) return null;
			if (d.Contains("BOOL") || d == "BIT" || d.Contains("YESNO")) return typeof(bool);
			if (d.Contains("DATE") || d.Contains("TIME")) return typeof(DateTime);
			if (d.Contains("SMALLINT")) return typeof(short);
			if (d.Contains("INT") || d == "COUNTER" || d == "LONG") return typeof(int);
			if (d.Contains("CURRENCY") || d.Contains("MONEY") || d.Contains("DEC") || d.Contains("NUMERIC")) return typeof(decimal);
			// Jet treats REAL as its 4-byte SINGLE type and returns Single, but here REAL gives
			// Double.
			if (d.Contains("DOUB") || d.Contains("REAL") || d.Contains("FLOA")) return typeof(double);
			// Declared types not matched above fall back to String, unlike Jet, which gives Byte
			// for BYTE, Single for SINGLE, Guid for GUID and byte[] for binary or OLE Object
			// columns; coerce then turns a byte[] value into UTF-8 text.
			return typeof(string);
		}

		public static DataTable Read(SqliteDataReader reader, string tableName)
		{
			int n = reader.FieldCount;
			Type[] types = new Type[n];
			string[] names = new string[n];
			Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < n; i++)
			{
				names[i] = reader.GetName(i);
				types[i] = ClrType(reader.GetDataTypeName(i));
				int c;
				counts.TryGetValue(names[i], out c);
				counts[names[i]] = c + 1;
			}

			// Jet names a column that occurs more than once "Table.Column" (e.g. SELECT * over a join).
			DataTable schema = null;
			for (int i = 0; i < n; i++)
			{
				if (counts[names[i]] < 2) continue;
				if (schema == null) schema = reader.GetSchemaTable();
				string baseTable = schema.Rows[i]["BaseTableName"] as string;
				if (!string.IsNullOrEmpty(baseTable)) names[i] = baseTable + "." + names[i];
			}

			List<object[]> rows = new List<object[]>();
			while (reader.Read())
			{
				object[] raw = new object[n];
				for (int i = 0; i < n; i++)
				{
					raw[i] = rawValue(reader, i);
				}
				rows.Add(raw);
			}

			DataTable table = new DataTable(tableName);
			for (int i = 0; i < n; i++)
			{
				if (types[i] == null) types[i] = expressionType(rows, i);
				string name = names[i];
				for (int k = 1; table.Columns.Contains(name); k++) name = names[i] + k;
				table.Columns.Add(name, types[i]);
			}
			table.BeginLoadData();
			foreach (object[] raw in rows)
			{
				object[] values = new object[n];
				for (int i = 0; i < n; i++) values[i] = coerce(raw[i], types[i]);
				table.Rows.Add(values);
			}
			table.EndLoadData();
			table.AcceptChanges();
			return table;
		}

		private static object rawValue(SqliteDataReader reader, int i)
		{
			if (reader.IsDBNull(i)) return DBNull.Value;
			try
			{
				return reader.GetValue(i);
			}
			catch (Exception)
			{
				// e.g. a DATETIME column holding text the provider cannot parse: take the text itself.
				try { return reader.GetString(i); }
				catch (Exception) { return DBNull.Value; }
			}
		}

		/// <summary>An aggregate or other expression: Jet's Long (Int32) for whole numbers that fit, else Double, else text.</summary>
		private static Type expressionType(List<object[]> rows, int i)
		{
			Type result = null;
			foreach (object[] raw in rows)
			{
				object v = raw[i];
				if (v == null || v is DBNull) continue;
				Type t;
				if (v is long || v is int || v is short)
				{
					long l = Convert.ToInt64(v);
					t = (l >= int.MinValue && l <= int.MaxValue) ? typeof(int) : typeof(long);
				}
				else if (v is double || v is float || v is decimal) t = typeof(double);
				else t = typeof(string);
				if (result == null || result == t) result = t;
				else if (result == typeof(string) || t == typeof(string)) result = typeof(string);
				else if (result == typeof(double) || t == typeof(double)) result = typeof(double);
				else result = typeof(long);
			}
			return result ?? typeof(int);
		}

		private static object coerce(object v, Type type)
		{
			if (v == null || v is DBNull) return type == typeof(bool) ? (object)false : DBNull.Value;   // Jet Yes/No is never Null
			if (type.IsInstanceOfType(v)) return v;
			try
			{
				if (type == typeof(string))
				{
					byte[] bytes = v as byte[];
					return bytes != null ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v, CultureInfo.InvariantCulture);
				}
				string s = v as string;
				if (s != null)
				{
					s = s.Trim();
					if (s.Length == 0) return DBNull.Value;
					if (type == typeof(DateTime))
					{
						DateTime d;
						return tryParseDate(s, out d) ? (object)d : DBNull.Value;
					}
					if (type == typeof(bool))
					{
						double num;
						if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out num)) return num != 0;
						string l = s.ToLowerInvariant();
						return l == "true" || l == "yes" || l == "on";
					}
				}
				if (type == typeof(bool)) return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
				return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return DBNull.Value;
			}
		}
	}
}
