// Stand-in for Redemption (not Redemption code): MAPITable (a contents table over an Outlook Items collection:
// columns, sort, cursor, rows), its TableFilter with the restriction tree (FindFirst / FindNext), and MAPIUtils.
// Rows are computed from the items of the Outlook stand-in through the tag mapping of MapiProps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OutlookStandIn;
using Ol = Microsoft.Office.Interop.Outlook;

namespace Redemption
{
	public enum RestrictionKind
	{
		RES_AND = 0, RES_OR = 1, RES_NOT = 2, RES_CONTENT = 3, RES_PROPERTY = 4, RES_EXIST = 8
	}

	[Flags]
	public enum ContentFuzzyLevel
	{
		FL_FULLSTRING = 0, FL_SUBSTRING = 1, FL_PREFIX = 2, FL_IGNORECASE = 0x10000
	}

	public enum PropsRelop
	{
		RELOP_LT = 0, RELOP_LE = 1, RELOP_GT = 2, RELOP_GE = 3, RELOP_EQ = 4
	}

	public enum MAPITYPE
	{
		PT_BOOLEAN = 0x000B, PT_STRING8 = 0x001E, PT_SYSTIME = 0x0040
	}

	/// <summary>MAPI helpers.</summary>
	public class MAPIUtils
	{
		/// <summary>The name of the MAPI profile Outlook runs with.</summary>
		public string CurrentProfileName { get { return Session.ProfileName; } }

		/// <summary>A binary property (PR_ENTRYID) as its hex string, which is the Outlook EntryID.</summary>
		public string HrArrayToString(object value)
		{
			byte[] b = value as byte[];
			if (b == null)
				throw new ArgumentException("not a binary property value: " + (value == null ? "null" : value.ToString()));
			return MapiProps.HexString(b);
		}

		/// <summary>A UTC time (as table rows hold them) in local time.</summary>
		public DateTime HrGMTToLocal(DateTime gmt)
		{
			return DateTime.SpecifyKind(gmt, DateTimeKind.Utc).ToLocalTime();
		}
	}

	public class MAPIUtilsClass : MAPIUtils
	{
	}

	/// <summary>
	/// A table over the items of an Outlook Items collection (or folder). Rows follow the Items order until
	/// Sort is called; GetRow returns the current row's values in column order and moves to the next row.
	/// A property an item lacks comes back as the int MAPI_E_NOT_FOUND, as in MAPI.
	/// </summary>
	public class MAPITable
	{
		IItemList source;
		int[] columns = new int[0];
		int[] sortTags;
		bool[] sortDescending;
		List<IStoredItem> rows;	// the rows in table order; null when they must be read again
		int position;
		readonly TableFilter filter;

		public MAPITable() { filter = new TableFilter(this); }

		/// <summary>The Outlook Items collection (or MAPIFolder) the table shows.</summary>
		public object Item
		{
			set {
				Ol.MAPIFolder folder = value as Ol.MAPIFolder;
				IItemList list = (folder != null ? folder.Items : value) as IItemList;
				if (list == null)
					throw new ArgumentException("MAPITable.Item takes an Outlook Items collection or folder");
				source = list;
				sortTags = null;
				Reset();
			}
		}

		/// <summary>The property tags GetRow returns, in order.</summary>
		public int[] Columns { set { columns = value == null ? new int[0] : (int[])value.Clone(); } }

		public TableFilter Filter { get { return filter; } }

		public int RowCount { get { return Rows.Count; } }

		public void GoToFirst() { Reset(); }

		public void GoTo(int row)
		{
			Reset();
			position = Math.Max(0, Math.Min(row, Rows.Count));
		}

		/// <summary>The current row (an object[] of the column values) and moves on; an empty array past the end.</summary>
		public object GetRow()
		{
			List<IStoredItem> all = Rows;
			if (position >= all.Count)
				return new object[0];
			return RowOf(all[position++]);
		}

		public void Sort(int tag, bool descending) { Sort(new[] { tag }, new[] { descending }); }

		/// <summary>Sorts by several tags (stable; text without case; a missing value sorts first).</summary>
		public void Sort(int[] tags, bool[] descending)
		{
			sortTags = (int[])tags.Clone();
			sortDescending = new bool[tags.Length];
			for (int i = 0; i < tags.Length && descending != null && i < descending.Length; i++)
				sortDescending[i] = descending[i];
			Reset();
		}

		object[] RowOf(IStoredItem item)
		{
			object[] row = new object[columns.Length];
			for (int i = 0; i < columns.Length; i++) {
				bool found;
				object v = MapiProps.Get(item, columns[i], out found);
				row[i] = found ? v : (object)MapiProps.MAPI_E_NOT_FOUND;
			}
			return row;
		}

		/// <summary>Reads the items again (they may have changed since) and goes back to the first row.</summary>
		void Reset()
		{
			rows = null;
			position = 0;
		}

		internal List<IStoredItem> Rows
		{
			get {
				if (rows != null)
					return rows;
				if (source == null)
					throw new InvalidOperationException("MAPITable.Item is not set");
				List<IStoredItem> list = new List<IStoredItem>(source.ItemList);
				if (sortTags != null && sortTags.Length > 0) {
					IOrderedEnumerable<IStoredItem> sorted = null;
					for (int k = 0; k < sortTags.Length; k++) {
						int tag = sortTags[k];
						Func<IStoredItem, object> key = it => SortKey(it, tag);
						if (sorted == null)
							sorted = sortDescending[k] ? list.OrderByDescending(key, KeyComparer.Instance) : list.OrderBy(key, KeyComparer.Instance);
						else
							sorted = sortDescending[k] ? sorted.ThenByDescending(key, KeyComparer.Instance) : sorted.ThenBy(key, KeyComparer.Instance);
					}
					list = sorted.ToList();
				}
				rows = list;
				return rows;
			}
		}

		internal int Position { set { position = value; } }

		static object SortKey(IStoredItem item, int tag)
		{
			bool found;
			object v = MapiProps.Get(item, tag, out found);
			return found ? v : null;
		}
	}

	public class MAPITableClass : MAPITable
	{
	}

	/// <summary>Orders property values: missing first, text case-insensitively, others by their own order.</summary>
	internal class KeyComparer : IComparer<object>
	{
		public static readonly KeyComparer Instance = new KeyComparer();

		public int Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is string || b is string)
				return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase);
			if (a is DateTime && b is DateTime)
				return Truncate((DateTime)a).CompareTo(Truncate((DateTime)b));
			if (a is byte[] && b is byte[])
				return string.CompareOrdinal(MapiProps.HexString((byte[])a), MapiProps.HexString((byte[])b));
			if (a.GetType() == b.GetType() && a is IComparable)
				return ((IComparable)a).CompareTo(b);
			try {
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			} catch (Exception) {
				return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
			}
		}

		/// <summary>Times compare to the second (Outlook hands times out to the second).</summary>
		static long Truncate(DateTime d)
		{
			long ticks = MapiProps.ToUtc(d).Ticks;
			return ticks - ticks % TimeSpan.TicksPerSecond;
		}
	}

	/// <summary>Finds rows of a MAPITable that meet a restriction (set up with SetKind).</summary>
	public class TableFilter
	{
		readonly MAPITable table;
		_Restriction root;
		int found = -1;

		internal TableFilter(MAPITable table) { this.table = table; }

		public void Clear()
		{
			root = null;
			found = -1;
		}

		/// <summary>Starts a new restriction of the given kind and returns it to be filled in.</summary>
		public _Restriction SetKind(RestrictionKind kind)
		{
			root = _Restriction.Create(kind);
			found = -1;
			return root;
		}

		/// <summary>Finds the first (forward) or last matching row and makes it the table's current row.</summary>
		public bool FindFirst(bool forward)
		{
			table.GoToFirst();
			return Find(forward ? 0 : table.Rows.Count - 1, forward);
		}

		/// <summary>Finds the next matching row after (or before) the one found last.</summary>
		public bool FindNext(bool forward)
		{
			if (found < 0)
				return FindFirst(forward);
			return Find(forward ? found + 1 : found - 1, forward);
		}

		bool Find(int start, bool forward)
		{
			List<IStoredItem> rows = table.Rows;
			for (int i = start; i >= 0 && i < rows.Count; i += forward ? 1 : -1) {
				if (root == null || root.Matches(rows[i])) {
					found = i;
					table.Position = i;
					return true;
				}
			}
			found = forward ? rows.Count : -1;
			return false;
		}
	}

	/// <summary>A node of a restriction tree.</summary>
	public abstract class _Restriction
	{
		readonly RestrictionKind kind;

		internal _Restriction(RestrictionKind kind) { this.kind = kind; }

		public RestrictionKind Kind { get { return kind; } }

		internal abstract bool Matches(IStoredItem item);

		internal static _Restriction Create(RestrictionKind kind)
		{
			switch (kind) {
			case RestrictionKind.RES_AND: return new RestrictionAnd();
			case RestrictionKind.RES_OR: return new RestrictionOr();
			case RestrictionKind.RES_NOT: return new RestrictionNot();
			case RestrictionKind.RES_CONTENT: return new RestrictionContent();
			case RestrictionKind.RES_PROPERTY: return new RestrictionProperty();
			case RestrictionKind.RES_EXIST: return new RestrictionExist();
			}
			throw new NotSupportedException("restriction kind " + kind);
		}

		/// <summary>The value of a property of the item, or null when it is missing.</summary>
		internal static object Value(IStoredItem item, int tag)
		{
			bool found;
			object v = MapiProps.Get(item, tag, out found);
			return found ? v : null;
		}
	}

	/// <summary>All of the added restrictions hold (true when none is added).</summary>
	public class RestrictionAnd : _Restriction
	{
		readonly List<_Restriction> parts = new List<_Restriction>();

		internal RestrictionAnd() : base(RestrictionKind.RES_AND) { }

		public _Restriction Add(RestrictionKind kind)
		{
			_Restriction r = Create(kind);
			parts.Add(r);
			return r;
		}

		internal override bool Matches(IStoredItem item) { return parts.All(p => p.Matches(item)); }
	}

	/// <summary>One of the added restrictions holds (false when none is added).</summary>
	public class RestrictionOr : _Restriction
	{
		readonly List<_Restriction> parts = new List<_Restriction>();

		internal RestrictionOr() : base(RestrictionKind.RES_OR) { }

		public _Restriction Add(RestrictionKind kind)
		{
			_Restriction r = Create(kind);
			parts.Add(r);
			return r;
		}

		internal override bool Matches(IStoredItem item) { return parts.Any(p => p.Matches(item)); }
	}

	/// <summary>The inner restriction does not hold.</summary>
	public class RestrictionNot : _Restriction
	{
		_Restriction inner;

		internal RestrictionNot() : base(RestrictionKind.RES_NOT) { }

		public _Restriction SetKind(RestrictionKind kind)
		{
			inner = Create(kind);
			return inner;
		}

		internal override bool Matches(IStoredItem item) { return inner == null || !inner.Matches(item); }
	}

	/// <summary>A text property equals, contains or starts with lpProp; false when the property is missing.</summary>
	public class RestrictionContent : _Restriction
	{
		int tag;
		object prop;
		ContentFuzzyLevel level;

		internal RestrictionContent() : base(RestrictionKind.RES_CONTENT) { }

		public int ulPropTag { set { tag = value; } }
		public object lpProp { set { prop = value; } }
		public ContentFuzzyLevel ulFuzzyLevel { set { level = value; } }

		internal override bool Matches(IStoredItem item)
		{
			string have = Value(item, tag) as string;
			string want = prop == null ? null : Convert.ToString(prop);
			if (have == null || want == null)
				return false;
			StringComparison cmp = (level & ContentFuzzyLevel.FL_IGNORECASE) != 0
				? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
			if ((level & ContentFuzzyLevel.FL_SUBSTRING) != 0)
				return have.IndexOf(want, cmp) >= 0;
			if ((level & ContentFuzzyLevel.FL_PREFIX) != 0)
				return have.StartsWith(want, cmp);
			return string.Equals(have, want, cmp);
		}
	}

	/// <summary>The property exists on the item.</summary>
	public class RestrictionExist : _Restriction
	{
		int tag;

		internal RestrictionExist() : base(RestrictionKind.RES_EXIST) { }

		public int ulPropTag { set { tag = value; } }

		internal override bool Matches(IStoredItem item) { return Value(item, tag) != null; }
	}

	/// <summary>The property compares with lpProp by relop; false when the property is missing.</summary>
	public class RestrictionProperty : _Restriction
	{
		int tag;
		object prop;
		PropsRelop op;

		internal RestrictionProperty() : base(RestrictionKind.RES_PROPERTY) { }

		public int ulPropTag { set { tag = value; } }
		public object lpProp { set { prop = value; } }
		public PropsRelop relop { set { op = value; } }

		internal override bool Matches(IStoredItem item)
		{
			object have = Value(item, tag);
			if (have == null || prop == null)
				return false;
			int c = KeyComparer.Instance.Compare(have, prop);
			switch (op) {
			case PropsRelop.RELOP_LT: return c < 0;
			case PropsRelop.RELOP_LE: return c <= 0;
			case PropsRelop.RELOP_GT: return c > 0;
			case PropsRelop.RELOP_GE: return c >= 0;
			case PropsRelop.RELOP_EQ: return c == 0;
			}
			return false;
		}
	}
}
