namespace SelroLia.Search
{
    /// <summary>
    /// Used to build search restrictions that are used to perform a search in Outlook.
    /// </summary>
    public class SearchCriteria
    {
        /// <summary>
        /// Values are stored as given and no argument is checked, so a null column or value reaches
        /// the search unchanged.
        /// </summary>
        private string _column;
        private string _val1;
        private string _val2;
        private Operation _op;
        private bool _not;

        /// <summary>
        /// Indicates the kind of search that will be performed.  It pretty obviously
        /// indicates whether we will be searching for contacts, an e-mail from Outlook
        /// inbox, appointments, and todo items, respectively.
        /// </summary>
        public enum CriteriaType {
            Contact = 0,
            Db,
            Calendar,
            Todo
        }


        /// <summary>
        /// This enumeration lists the type of operations able to be performed on a single
        /// piece of search criteria.  Currently this enumeration is not a 1:1 mapping to
        /// outlook constants - the SearchOutlook.getOperator will generate the actual outlook
        /// constant.
        /// </summary>
        public enum Operation { Equals, Contains, StartsWith, LessThan, LessThanEqualTo, GreaterThan, GreaterThanEqualTo}
        
        /// <summary>
        /// The short constructors set val2 to the empty string and not to false. Outlook searches
        /// accept only Equals, Contains and StartsWith; other operations throw when the filter is
        /// built.
        /// </summary>
        public SearchCriteria(string col, Operation op, string val) : this( col, op, val, "", false)
        {
        }   
    
        public SearchCriteria(string col, Operation op, string val, bool not) : this( col, op, val, "", not)
        {
        }   
        
        /// <summary>
        /// Constructor which takes all construction parameters.
        /// </summary>
        /// <param name="col">column name in the MAPI storage set we will be searching using this Criteria</param>
        /// <param name="op">SearchCriteria.Operation to use.  Used to indicate whether you are performing an
        /// equals type search, less than , greater than type search, etc</param>
        /// <param name="val">value you are searching for</param>
        /// <param name="val2">Currently just used for between Operators. There will be a future release where this
        /// may be used for LIKE operators</param>
        /// <param name="not">whether or not you want to match a "has" or "does not have" situation</param>
        public SearchCriteria(string col, Operation op, string val, string val2, bool not)
        {
            _column = col;
            _op = op;
            _val1 = val;
            _val2 = val2;
            _not = not;
        }

        #region internal members (accessed by search Functions)

        /// <summary>
        /// When true, the search wraps this criterion's restriction in a RES_NOT node.
        /// </summary>
        internal bool getNot()
        {
            return _not;
        }

        internal  string getColumn()
        {
            return _column;
        }
        
        internal  Operation getOperation()
        {
            return _op;
        }
        
        internal string getValue()
        {
            return _val1;
        }

        internal string getValue2()
        {
            return _val2;
        }        
        #endregion
    }
}
