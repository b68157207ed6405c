using System.Collections;

namespace SelroLia.Search.Results
{
    /// <summary>
    /// Subclasses supply both the selected columns and their header names.
    /// </summary>
    public abstract class BaseResults : IResults
    {
        #region IResults members
        /// <summary>
        /// Gets the columns which the user has selected to see in the results
        /// </summary>
        public abstract ArrayList getResultColumns();

        /// <summary>
        /// Gets the names of the columns in the order in which the user wants to see them
        /// </summary>
        public abstract ArrayList getHeaders();

        #endregion
    }

    public class ContactResults : BaseResults
    {
        public ContactResults()
        {
        }

        /// <summary>
        /// Gets the columns which the user has selected to see in the results
        /// </summary>
        public override ArrayList getResultColumns()
        {
            return null;
        }

        /// <summary>
        /// Gets the names of the columns in the order in which the user wants to see them
        /// </summary>
        public override ArrayList getHeaders()
        {
            return null;
        }

    }

    public class ResultsFactory
    {
        public ResultsFactory()
        {
        }
    }
}
