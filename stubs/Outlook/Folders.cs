// Stand-in for Outlook's folders and item collections (not Outlook code): MAPIFolder, Folders, Items, with the
// Jet-style filters of Items.Restrict and the ordering of Items.Sort evaluated on the items' property bags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using OutlookStandIn;

namespace Microsoft.Office.Interop.Outlook
{
	public class MAPIFolder
	{
		internal readonly FolderData data;
		internal ItemsEvents_ItemAddEventHandler itemAdd;	// ItemAdd subscribers of every Items of this folder

		internal MAPIFolder(FolderData data)
		{
			this.data = data;
		}

		public string Name { get { return data.Name; } }
		public string EntryID { get { return data.EntryID; } }
		public string StoreID { get { return data.Store.StoreID; } }
		public Folders Folders { get { return new Folders(data); } }
		/// <summary>The folder's items (a new Items each time, following the folder's content).</summary>
		public Items Items { get { return new Items(this, null); } }
		public string FolderPath { get { return (data.Parent == null ? "\\" : Session.Wrap(data.Parent).FolderPath) + "\\" + data.Name; } }
		public bool WebViewOn { set { data.WebViewOn = value; Session.WriteTree(data.Store); } }
		public string WebViewURL { set { data.WebViewURL = value; Session.WriteTree(data.Store); } }

		public override string ToString() { return data.Name; }
	}

	/// <summary>The sub-folders of a folder, or (for NameSpace.Folders) the top folders of the stores.</summary>
	public class Folders
	{
		readonly FolderData parent;	// null: the stores
		int cursor = -1;	// GetNext on a fresh collection gives the first folder

		internal Folders(FolderData parent)
		{
			this.parent = parent;
		}

		List<FolderData> List { get { return parent == null ? Session.Roots.ToList() : parent.Folders; } }

		public int Count { get { return List.Count; } }

		/// <summary>By 1-based position or by name.</summary>
		public MAPIFolder Item(object Index)
		{
			List<FolderData> list = List;
			FolderData f = Index is string ? list.FirstOrDefault(d => string.Equals(d.Name, (string)Index, StringComparison.OrdinalIgnoreCase))
				: Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= list.Count ? list[Convert.ToInt32(Index) - 1] : null;
			if (f == null)
				throw new COMException("The folder " + Index + " could not be found.");
			return Session.Wrap(f);
		}

		public MAPIFolder GetFirst() { cursor = 0; return At(cursor); }
		public MAPIFolder GetNext() { cursor++; return At(cursor); }

		MAPIFolder At(int i)
		{
			List<FolderData> list = List;
			return i >= 0 && i < list.Count ? Session.Wrap(list[i]) : null;
		}
	}

	/// <summary>
	/// The items of a folder: either the folder's own collection (it follows the folder: new items join it) or the
	/// result of Restrict (a snapshot). Both lose the items that leave the folder (deleted, moved), and GetNext goes on
	/// from the right place when the current item is deleted.
	/// </summary>
	public class Items : IItemList
	{
		readonly MAPIFolder folder;
		readonly bool live;
		readonly List<PropertyData> list;
		int version;
		int cursor = -1;	// the position of the item GetFirst/GetNext gave last
		string sortField;
		bool sortDescending;

		internal Items(MAPIFolder folder, List<PropertyData> snapshot)
		{
			this.folder = folder;
			live = snapshot == null;
			list = snapshot ?? new List<PropertyData>(folder.data.Items);
			version = Session.Version;
		}

		/// <summary>Brings the list in step with the folder after items were added, moved or deleted.</summary>
		void Sync()
		{
			if (version == Session.Version)
				return;
			version = Session.Version;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (Session.LocationOf(list[i]) != folder.data)
					list.RemoveAt(i);
			}
			if (live)
			{
				HashSet<PropertyData> have = new HashSet<PropertyData>(list);
				int before = list.Count;
				list.AddRange(folder.data.Items.Where(d => !have.Contains(d)));
				if (list.Count > before && sortField != null)
					Order();
			}
		}

		public int Count { get { Sync(); return list.Count; } }

		/// <summary>By 1-based position, or the first item whose Subject is the text given.</summary>
		public object Item(object Index)
		{
			Sync();
			if (Index is string)
				return Session.Wrap(list.FirstOrDefault(d => string.Equals(Jet.Value(d, "Subject") as string, (string)Index, StringComparison.OrdinalIgnoreCase)));
			int i = Convert.ToInt32(Index);
			if (i < 1 || i > list.Count)
				throw new COMException("Array index out of bounds.");
			return Session.Wrap(list[i - 1]);
		}

		public object GetFirst() { Sync(); cursor = 0; return At(cursor); }
		public object GetNext() { Sync(); cursor++; return At(cursor); }

		object At(int i)
		{
			if (i < 0)
				cursor = -1;
			if (i >= list.Count)
				cursor = list.Count;
			return i >= 0 && i < list.Count ? Session.Wrap(list[i]) : null;
		}

		/// <summary>A new unsaved item (Type: a message class like "IPM.Contact", or an OlItemType; default: the folder's kind); Save() puts it here.</summary>
		public object Add(object Type = null)
		{
			string messageClass = Type as string;
			if (messageClass == null)
			{
				// Outlook also creates journal, note, post and distribution-list items from
				// OlItemType values 4 to 7. This stub makes every type other than 1, 2 and 3 an
				// "IPM.Note".
				int t = Type == null || Type is Missing ? folder.data.ItemType : Convert.ToInt32(Type);
				messageClass = t == 1 ? "IPM.Appointment" : t == 2 ? "IPM.Contact" : t == 3 ? "IPM.Task" : "IPM.Note";
			}
			return Session.NewItem(messageClass, folder.data);
		}

		/// <summary>The items that meet the filter (e.g. "[LastName] >= 'b' AND [RVCONTACTTYPE] = 'Buyer'"), in this collection's order.</summary>
		public Items Restrict(string Filter)
		{
			Func<PropertyData, bool> test = Jet.Parse(Filter);
			Sync();
			Items r = new Items(folder, list.Where(test).ToList());
			r.sortField = sortField;
			r.sortDescending = sortDescending;
			return r;
		}

		/// <summary>Orders the collection by a property ("[Start]"), ascending unless Descending is true.</summary>
		public void Sort(string Property, object Descending = null)
		{
			Sync();
			sortField = Property.Trim().TrimStart('[').TrimEnd(']');
			sortDescending = Descending is bool && (bool)Descending;
			Order();
			cursor = -1;
		}

		void Order()
		{
			List<PropertyData> sorted = sortDescending
				? list.OrderByDescending(d => Jet.Value(d, sortField), Jet.Ordering).ToList()
				: list.OrderBy(d => Jet.Value(d, sortField), Jet.Ordering).ToList();
			list.Clear();
			list.AddRange(sorted);
		}

		/// <summary>Fires when an item is saved, moved, copied or sent into the folder (for every Items of the folder).</summary>
		public event ItemsEvents_ItemAddEventHandler ItemAdd
		{
			add { folder.itemAdd += value; }
			remove { folder.itemAdd -= value; }
		}

		public IList<IStoredItem> ItemList
		{
			get { Sync(); return list.Select(d => (IStoredItem)Session.Wrap(d)).ToList(); }
		}
	}
}

namespace OutlookStandIn
{
	/// <summary>The Jet-style filters of Items.Restrict, and the property values and order Items.Sort uses.</summary>
	internal static class Jet
	{
		class Token
		{
			public char Kind;	// '[' field, 's' quoted text, 'd' #date#, 'w' word, 'o' operator, '(' and ')'
			public string Text;
		}

		class Parser
		{
			readonly string filter;
			readonly List<Token> tokens = new List<Token>();
			int pos;

			public Parser(string filter)
			{
				this.filter = filter;
				Tokenize(filter ?? "");
			}

			Exception Error(string what)
			{
				return new COMException("Cannot parse condition. Error at \"" + what + "\" in: " + filter);
			}

			void Tokenize(string s)
			{
				int i = 0;
				while (i < s.Length)
				{
					char c = s[i];
					if (char.IsWhiteSpace(c))
						i++;
					else if (c == '(' || c == ')')
						Add(c, s.Substring(i++, 1));
					else if (c == '[' || c == '#')
					{
						int j = s.IndexOf(c == '[' ? ']' : '#', i + 1);
						if (j < 0)
							throw Error(s.Substring(i));
						Add(c == '[' ? '[' : 'd', s.Substring(i + 1, j - i - 1));
						i = j + 1;
					}
					else if (c == '\'' || c == '"')
					{
						System.Text.StringBuilder b = new System.Text.StringBuilder();
						for (i++; ; i++)
						{
							if (i >= s.Length)
								throw Error(s);
							if (s[i] == c && i + 1 < s.Length && s[i + 1] == c)
								b.Append(s[i++]);
							else if (s[i] == c)
								break;
							else
								b.Append(s[i]);
						}
						i++;
						Add('s', b.ToString());
					}
					else if (c == '<' || c == '>' || c == '=')
					{
						string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
						string op = two == "<>" || two == "<=" || two == ">=" ? two : c.ToString();
						Add('o', op);
						i += op.Length;
					}
					else
					{
						int k = i;
						while (k < s.Length && !char.IsWhiteSpace(s[k]) && "()[]'\"<>=#".IndexOf(s[k]) < 0)
							k++;
						Add('w', s.Substring(i, k - i));
						i = k;
					}
				}
			}

			void Add(char kind, string text)
			{
				tokens.Add(new Token { Kind = kind, Text = text });
			}

			Token Peek { get { return pos < tokens.Count ? tokens[pos] : null; } }

			Token Next()
			{
				if (pos >= tokens.Count)
					throw Error("end");
				return tokens[pos++];
			}

			bool IsWord(string w)
			{
				return Peek != null && Peek.Kind == 'w' && string.Equals(Peek.Text, w, StringComparison.OrdinalIgnoreCase);
			}

			public Func<PropertyData, bool> All()
			{
				Func<PropertyData, bool> f = Or();
				if (Peek != null)
					throw Error(Peek.Text);
				return f;
			}

			Func<PropertyData, bool> Or()
			{
				Func<PropertyData, bool> left = And();
				while (IsWord("OR"))
				{
					pos++;
					Func<PropertyData, bool> a = left, b = And();
					left = d => a(d) || b(d);
				}
				return left;
			}

			Func<PropertyData, bool> And()
			{
				Func<PropertyData, bool> left = Not();
				while (IsWord("AND"))
				{
					pos++;
					Func<PropertyData, bool> a = left, b = Not();
					left = d => a(d) && b(d);
				}
				return left;
			}

			Func<PropertyData, bool> Not()
			{
				if (!IsWord("NOT"))
					return Primary();
				pos++;
				Func<PropertyData, bool> x = Not();
				return d => !x(d);
			}

			Func<PropertyData, bool> Primary()
			{
				Token t = Next();
				if (t.Kind == '(')
				{
					Func<PropertyData, bool> inner = Or();
					if (Next().Kind != ')')
						throw Error("(");
					return inner;
				}
				if (t.Kind != '[')
					throw Error(t.Text);
				Token op = Next();
				if (op.Kind != 'o')
					throw Error(op.Text);
				Token lit = Next();
				if (lit.Kind != 's' && lit.Kind != 'd' && lit.Kind != 'w')
					throw Error(lit.Text);
				Literal value = new Literal(lit);
				string field = t.Text, relop = op.Text;
				if (relop == "<>")
					return d => !Values(d, field).Any(v => Test(v, "=", value));
				return d => Values(d, field).Any(v => Test(v, relop, value));
			}
		}

		/// <summary>The right side of a condition: text, a date ('#...#' or #...#) or yes/no (true, false, yes, no).</summary>
		class Literal
		{
			public readonly string Text;
			public readonly bool IsDate, IsBool, Bool;

			public Literal(Token t)
			{
				Text = t.Text;
				IsDate = t.Kind == 'd';
				if (t.Kind == 's' && Text.Length >= 2 && Text[0] == '#' && Text[Text.Length - 1] == '#')
				{
					Text = Text.Substring(1, Text.Length - 2);
					IsDate = true;
				}
				if (t.Kind == 'w')
				{
					string w = Text.ToLowerInvariant();
					IsBool = w == "true" || w == "false" || w == "yes" || w == "no";
					Bool = w == "true" || w == "yes";
				}
			}
		}

		public static Func<PropertyData, bool> Parse(string filter)
		{
			return new Parser(filter).All();
		}

		/// <summary>A missing property compares as empty text: it equals '' and no date, number or yes/no.</summary>
		static bool Test(object v, string op, Literal lit)
		{
			int? c = CompareTo(v, lit);
			if (c == null)
				return false;
			switch (op)
			{
				case "=": return c == 0;
				case "<": return c < 0;
				case ">": return c > 0;
				case "<=": return c <= 0;
				default: return c >= 0;
			}
		}

		static int? CompareTo(object v, Literal lit)
		{
			if (lit.IsBool)
			{
				if (v is bool)
					return ((bool)v).CompareTo(lit.Bool);
				return v is string ? string.Compare((string)v, lit.Text, StringComparison.OrdinalIgnoreCase) : (int?)null;
			}
			if (v is DateTime)
			{
				DateTime t;
				if (!DateTime.TryParse(lit.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out t)
					&& !DateTime.TryParse(lit.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
					return null;
				return ((DateTime)v).CompareTo(t);
			}
			if (lit.IsDate)
				return null;
			if (v is bool)
			{
				string w = lit.Text.Trim().ToLowerInvariant();
				if (w == "true" || w == "yes" || w == "-1" || w == "1")
					return ((bool)v).CompareTo(true);
				if (w == "false" || w == "no" || w == "0")
					return ((bool)v).CompareTo(false);
				return null;
			}
			if (IsNumber(v))
			{
				double x;
				if (!double.TryParse(lit.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out x))
					return null;
				return Convert.ToDouble(v).CompareTo(x);
			}
			return string.Compare(v == null ? "" : Convert.ToString(v), lit.Text, StringComparison.OrdinalIgnoreCase);
		}

		static bool IsNumber(object v)
		{
			return v is int || v is long || v is short || v is double || v is float || v is decimal;
		}

		/// <summary>
		/// The values a field name stands for: the built-in property of that name, else the user property; [From] is the
		/// sender's name or address; [City], [State], [Street], [PostalCode] the mailing address (home, else business).
		/// </summary>
		static object[] Values(PropertyData d, string field)
		{
			switch (field.Trim().ToLowerInvariant())
			{
				case "from":
					return new[] { Get(d, "SenderName"), Get(d, "SenderEmailAddress") };
				case "city":
				case "state":
				case "street":
				case "postalcode":
					string part = field.Trim();
					return new[] { Get(d, "MailingAddress" + part) ?? Get(d, "HomeAddress" + part) ?? Get(d, "BusinessAddress" + part) };
				// Outlook's Restrict does not accept EntryID in a filter, but this stub matches
				// it.
				case "entryid":
					return new object[] { d.EntryID };
				case "messageclass":
					return new object[] { d.MessageClass };
				default:
					return new[] { Get(d, field.Trim()) };
			}
		}

		static object Get(PropertyData d, string name)
		{
			object v;
			if (d.Props.TryGetValue(name, out v) || d.UserProps.TryGetValue(name, out v))
				return v;
			return null;
		}

		/// <summary>The value a field has on an item (for Sort), null when it is missing.</summary>
		public static object Value(PropertyData d, string field)
		{
			return Values(d, field).FirstOrDefault(v => v != null);
		}

		/// <summary>Sort order: missing first, then dates, yes/no, numbers by value, text ignoring case.</summary>
		public static readonly IComparer<object> Ordering = Comparer<object>.Create((a, b) =>
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is DateTime && b is DateTime)
				return ((DateTime)a).CompareTo((DateTime)b);
			if (a is bool && b is bool)
				return ((bool)a).CompareTo((bool)b);
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase);
		});
	}
}
