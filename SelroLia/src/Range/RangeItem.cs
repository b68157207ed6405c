namespace SelroLia.Range
{
    using System;
	
	/// <summary>
	/// This class is used to help render what is on the page in the GUI.  Used for 
	/// paging thru results (did you know that Outlook has a limit of 1500 items in 
	/// a folder!), as well as rendering the "next 25" type information on the screen.
	/// </summary>
	public class RangeItem
		{
		/// <summary>
		/// _top is the zero-based index of the first painted item, _span is how many are painted,
		/// and _max is the page size.
		/// </summary>
		private int _top;
		private int _total;
		private int _span;
		private int _max;
		
		/// <summary>
		/// sets the paint-able # of items
		/// </summary>
		public RangeItem( int max )
			{
			_top = 0;
			_total = 0;
			_span = 0;
			_max = max;
			}

		/// <summary>
		/// gets the first item to be painted in the bunch
		/// </summary>
		public int getTop()
			{
			return _top;
			}

		/// <summary>
		/// gets the total count of all items in the collection set
		/// </summary>
		public int getTotal()
			{
			return _total;
			}

		/// <summary>
		/// gets the total number of items we are displaying
		/// </summary>
		public int getSpan()
			{
			return _span;
			}

		/// <summary>
		/// sets the total count of all items in the collection set
		/// </summary>
		public void setTotal(int total)
			{
			_total = total;
			setSpan();
			}
			
		/// <summary>
		/// gets an item to show telling the GUI that there are more items displaying
		/// </summary>
		public int getMore()
			{
			// This counts the items after the current page, e.g. total 60, top 25, span 25 gives
			// 10.
			return (_total - (_top + _span));
			}
			
		/// <summary>
		/// fifo: to go back to the "first" page in the group
		/// </summary>
		public void resetTop()
			{
			_top = 0;
			setSpan();
			}
		
		/// <summary>
		/// fifo: to go the "next page" in the series
		/// </summary>
		public void pageDown()
			{
			// When another page would start at or past total, top stays put and span keeps the
			// remainder, e.g. max 25, total 60, top 50 gives span 10.
			if (_top + _max < _total)
				{
				_top += _max;
				setSpan();
				}
			else _span = _total - _top;
			}
	
		
		/// <summary>
		/// fifo: to go the "previous page" in the series
		/// </summary>
		public void pageUp()
			{					
			// Clamps at the first page rather than going below zero.
			if (_top - _max < 0)
				_top = 0;
			else
				{
				_top = _top - _max;
				}
			
			setSpan();
			}		
			

		private void setSpan()
			{
			// Span is the smaller of max and total minus top.
			if (_total - _top >= _max)
				_span = _max;
			else
				_span = _total - _top;
			}
		}
	}
