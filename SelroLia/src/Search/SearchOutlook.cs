using System;
using System.Collections; 
using SelroLia.Exceptions;

namespace SelroLia.Search
{
    /// <summary>
    /// Encapsulates methods used for any kind of search in Outlook.  This is an abstract class.
    /// </summary>
    public abstract class SearchOutlook : BaseSearch
    {
        public SearchOutlook()
        {
        }

        #region ISearch implementation

        /// <summary>
        /// Performs AND search based on all added search criteria.
        /// Typically will be called after addAndCriteria method.
        /// To perform an or search, call doOrSearch.
        /// </summary>
        /// <returns>array of matching MAPIRow objects</returns>
        /// <see cref="SelroLia.Search.BaseSearch.addAndCriteria"/>
        /// <see cref="SelroLia.Search.BaseSearch.doOrSearch"/>
        /// <see cref="SelroLia.Search.ISearch.doOrSearch"/>
        public override ArrayList doAndSearch()
        {
            // With no and-criteria the filter is not built and an empty list is returned, never
            // every row in the folder.
            ArrayList result = new ArrayList();

            Redemption.MAPITable mapiTable = getMapiTable();
            Redemption.TableFilter tf = mapiTable.Filter;
            if (getAndFilter(tf))
            {
                // FindFirst and FindNext step through the matches. GetRow reads the row at the
                // current match, so each hit adds exactly one row.
                if (tf.FindFirst(true))
                {
                    do
                    {
                        result.Add(mapiTable.GetRow());
                    }
                    while (tf.FindNext(true));
                }
            }
            return result;
        }

        /// <summary>
        /// Performs OR search based on all added search criteria.
        /// Typically will be called after addOrCriteria method.
        /// To perform an and search, call doAndSearch.
        /// </summary>
        /// <returns>array of matching MAPIRow objects</returns>
        /// <see cref="SelroLia.Search.BaseSearch.addOrCriteria"/>
        /// <see cref="SelroLia.Search.BaseSearch.doAndSearch"/>
        /// <see cref="SelroLia.Search.ISearch.doAndSearch"/>
        public override ArrayList doOrSearch()
        {
            // As with the and search, no or-criteria yields an empty list.
            ArrayList result = new ArrayList();

            Redemption.MAPITable mapiTable = getMapiTable();
            Redemption.TableFilter tf = mapiTable.Filter;
            if (getOrFilter(tf))// <<== filter is applied to mapiTable here
            {
                if (tf.FindFirst(true))
                {
                    do
                    {
                        result.Add(mapiTable.GetRow());
                    }
                    while (tf.FindNext(true));
                }
            }
            return result;
        }
        #endregion

        #region inherited private & protected methods

        protected abstract Redemption.MAPITable getMapiTable();

        /// <summary>
        /// This routine creates a set of "and" columns to the TableFilter passed in as a parameter.  It uses
        /// any SearchCriteria that has been added to the calling object (calls getAndCriteria).   
        /// This filter will be used to build an Items collection.
        /// </summary>
        protected bool getAndFilter(Redemption.TableFilter filter) 
        {
            // Returns false and leaves the filter untouched when there are no criteria. Callers
            // rely on this to skip the search.
            Redemption._Restriction rest;
            Redemption.RestrictionAnd andRestCollection = null;
            
            ArrayList restCriteria = getAndCriteria();
            bool res = false; //assume no criteria for and filter

            if (restCriteria.Count > 0 )
            {
                //if we do have criteria for and filtering, dont accidently return a MapiTable with
                //all rows in the collection by setting the TableFilter restriction kind to None.
                res = true; 

                // A single criterion sets the filter's kind directly. Two or more go under one
                // RES_AND node, with one child per criterion in insertion order.
                if (restCriteria.Count > 1)
                {
                    andRestCollection = (Redemption.RestrictionAnd)filter.SetKind( Redemption.RestrictionKind.RES_AND );
                    foreach (SelroLia.Search.SearchCriteria sc in restCriteria)
                    {
                        if (sc.getNot())
                        {
                            // For a negated criterion the RES_NOT node is added first, and only
                            // its inner restriction is passed to setupRestriction.
                            rest = andRestCollection.Add(Redemption.RestrictionKind.RES_NOT);
                            rest = ((Redemption.RestrictionNot)rest).SetKind(getRestrictionKind(sc.getColumn()));
                        }
                        else
                        {
                            rest = andRestCollection.Add(getRestrictionKind(sc.getColumn()));
                        }
                        setupRestriction(rest, sc);
                    }
                }
                else
                {
                    // Both branches require every entry to be a SearchCriteria; any other entry
                    // throws.
                    SelroLia.Search.SearchCriteria sc = restCriteria[0] as SelroLia.Search.SearchCriteria;
                    if (sc.getNot())
                    {
                        rest = filter.SetKind(Redemption.RestrictionKind.RES_NOT);
                        rest = ((Redemption.RestrictionNot)rest).SetKind(getRestrictionKind(sc.getColumn()));
                    }
                    else
                    {
                        rest = filter.SetKind(getRestrictionKind(sc.getColumn()));
                    }
                    setupRestriction(rest, sc);
                }
            }
            return res;
        }

        
        /// <summary>
        /// This routine creates a set of "or" columns to the TableFilter passed in as a parameter.  It uses
        /// any SearchCriteria that has been added to the calling object (calls getOrCriteria method).   
        /// This filter will be used to build an Items collection.
        /// </summary>
        protected bool getOrFilter(Redemption.TableFilter filter)
        {
            Redemption._Restriction rest;
            Redemption.RestrictionOr orRestCollection = null;
            ArrayList restCriteria = getOrCriteria();
            bool res = false; //assume no criteria for or filter

            if (restCriteria.Count > 0 )
            {
                //if we do have criteria for or filtering, dont accidently return a MapiTable with
                //all rows in the collection by setting the TableFilter restriction kind to None.
                res = true; 
                // Under RES_OR, a row is selected when any one child matches. A single criterion
                // skips the OR node.
                if (restCriteria.Count > 1)
                {
                    orRestCollection = (Redemption.RestrictionOr)filter.SetKind(Redemption.RestrictionKind.RES_OR );
                    foreach (SelroLia.Search.SearchCriteria sc in restCriteria)
                    {
                        if (sc.getNot())
                        {
                            rest = orRestCollection.Add(Redemption.RestrictionKind.RES_NOT);
                            rest = ((Redemption.RestrictionNot)rest).SetKind(getRestrictionKind(sc.getColumn()));
                        }
                        else
                        {
                            rest = orRestCollection.Add(getRestrictionKind(sc.getColumn()));
                        }
                        setupRestriction(rest, sc);
                    }
                }
                else
                {
                    SelroLia.Search.SearchCriteria sc = restCriteria[0] as SelroLia.Search.SearchCriteria;
                    if (sc.getNot())
                    {
                        rest = filter.SetKind(Redemption.RestrictionKind.RES_NOT );
                        rest = ((Redemption.RestrictionNot)rest).SetKind(getRestrictionKind(sc.getColumn()));
                    }
                    else
                    {
                        rest = filter.SetKind(getRestrictionKind(sc.getColumn()));
                    }
                    setupRestriction(rest, sc);
                }
            }
            return res;
        }

        /// <summary>
        /// This routine "builds" the search restriction. 
        /// Items passed in need to be "prepared" for searching i.e. they need to have operand and operator defined.
        /// </summary>
        protected void setupRestriction(Redemption._Restriction rest, SearchCriteria sc)
        {
            // Only RES_CONTENT restrictions are filled, and any other kind is left unset. Because
            // getRestrictionKind always returns RES_CONTENT, every criterion takes this branch.
            Redemption.RestrictionKind restKind = rest.Kind;
            switch(restKind)
            {
                case (Redemption.RestrictionKind.RES_CONTENT):
                    Redemption.RestrictionContent cRest = (Redemption.RestrictionContent)rest;
                    // Operations other than Equals, Contains and StartsWith throw here.
                    cRest.ulFuzzyLevel = getContentLevel(sc.getOperation());
                    // The column name must be one that OutlookConstants.getColId resolves. The
                    // value is always compared as a string.
                    cRest.ulPropTag = OutlookConstants.getColId(sc.getColumn());
                    cRest.lpProp = sc.getValue();
                    break;
            }
        }

        protected Redemption.PropsRelop getOperator(SearchCriteria.Operation operation) 
        {
            Redemption.PropsRelop op;
            // StartsWith has no case here and throws.
            switch (operation) 
            {
                case (SearchCriteria.Operation.Contains): 
                case (SearchCriteria.Operation.LessThan): op = Redemption.PropsRelop.RELOP_LT; break;
                case (SearchCriteria.Operation.LessThanEqualTo): op = Redemption.PropsRelop.RELOP_LE; break;
                case (SearchCriteria.Operation.GreaterThan): op = Redemption.PropsRelop.RELOP_GT; break;
                case (SearchCriteria.Operation.GreaterThanEqualTo): op = Redemption.PropsRelop.RELOP_GE; break;
                case (SearchCriteria.Operation.Equals): op =Redemption.PropsRelop.RELOP_EQ; break;
                default : throw new BaseException("Invalid search criteria operation: " + operation);
           }
           return op;
        }

        /// <summary>
        /// Returns a constant which indicates how "fuzzy" our search should be.  Current values are:
        ///     Equals
        ///     Contains
        ///     StartsWith
        /// Additionally, we will always want a case insensitive search.  So we always "OR" the value with 
        /// FL_IGNORECASE.
        /// </summary>
        protected Redemption.ContentFuzzyLevel getContentLevel(SearchCriteria.Operation op)
        {
            Redemption.ContentFuzzyLevel retVal;

            // For example, Contains gives FL_SUBSTRING | FL_IGNORECASE, so "main" matches "Main
            // St".
            switch (op)
            {
                case  (SearchCriteria.Operation.Equals) : retVal = Redemption.ContentFuzzyLevel.FL_FULLSTRING ; break;
                case (SearchCriteria.Operation.Contains) : retVal =  Redemption.ContentFuzzyLevel.FL_SUBSTRING ; break;
                case (SearchCriteria.Operation.StartsWith) : retVal = Redemption.ContentFuzzyLevel.FL_PREFIX; break;
                default: throw new BaseException("Invalid search criteria operation: " + op);
            }
            retVal = (Redemption.ContentFuzzyLevel) retVal | Redemption.ContentFuzzyLevel.FL_IGNORECASE;
            return retVal;
        }

        /// <summary>
        /// Given a column name, returns the restriction kind used to search it.  
        /// !! NOTE if adding support for column id's which are not type string you must create logic to
        /// set the appropriate ulPropTag in setupRestriction !!
        /// </summary>
        protected Redemption.RestrictionKind getRestrictionKind(string colName) 
        {
            // colName is not read. Every column gets a content restriction, and a content
            // restriction compares string values only.
            return Redemption.RestrictionKind.RES_CONTENT; // default/current kind
        }
        #endregion
    }
}
