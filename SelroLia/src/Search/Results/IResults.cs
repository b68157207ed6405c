/*
 * Declares returning the result columns and the headers, each as an ArrayList.
 */
using System.Collections;

namespace SelroLia.Search.Results
{
  public interface IResults
  {
    ArrayList getResultColumns();
    ArrayList getHeaders();
  }
}
