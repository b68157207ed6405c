using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Each table stays null until assigned; callers must check or initialize first.
/// </summary>
internal class SharedTables {
  internal static Hashtable FirstTable;
  internal static Hashtable SecondTable;
  internal static Hashtable ThirdTable;
  internal static Hashtable FourthTable;
}
