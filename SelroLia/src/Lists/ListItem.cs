/*
 * Holds the text, value and style of one drop-down option behind read-only getters. The
 * one-argument constructor reuses the text as the value. Constructors without a style argument set
 * it to "", so renderers can compare the style against the empty string.
 */
namespace SelroLia.Lists
{
	public class ListItem
	{
		private string _text;
		private string _val;
		private string _style;
		
		public ListItem(string txt)
		{
			_text = txt;
			_val = txt;
			_style = "";
		}
		
		public ListItem(string txt, string val)
		{
			_text = txt;
			_val = val;
			_style = "";
		}
		
		public ListItem(string txt, string val,string style)
		{
			_text = txt;
			_val = val;
			_style = style;
		}

		public string getText()
		{
			return _text;
		}
		
		public string getValue()
		{
			return _val;
		}
		
		public string getStyle()
		{
			return _style;
		}

	}
}
