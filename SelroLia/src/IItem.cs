/*
 * Declares looking up a string property by its string name.
 */
namespace SelroLia
{
  public interface IItem
  {
    string getProperty(string propName);
  }
}
