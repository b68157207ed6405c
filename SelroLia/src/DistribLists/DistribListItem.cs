/*
 * Holds one contact of a distribution list, its id, display name and email, set in the constructor
 * and read through getters.
 */
namespace SelroLia.DistribLists
{
   public class DistribListItem
   {
      string _id;
      string _name;
      string _email;

      public DistribListItem(string id, string name, string email)
      {
         _id = id;
         _name = name;
         _email = email;
      }

      public string getId()
      {
         return _id;
      }

      public string getName()
      {
         return _name;
      }

      public string getEmail()
      {
         return _email;
      }

   }
}
