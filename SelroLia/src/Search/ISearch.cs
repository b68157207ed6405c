/*
 * Declares adding criteria to AND or OR groups and running either group into an ArrayList.
 */
using System.Collections;

namespace SelroLia.Search
{
  public interface ISearch
  {
    void addAndCriteria(SearchCriteria sc);
    void addOrCriteria(SearchCriteria sc);
    ArrayList doAndSearch();
    ArrayList doOrSearch();
  }
}
