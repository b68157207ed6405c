/*
 * Builds a SQL query that selects contactId from SearchCriterias where RVSCTYPEOFHOME contains any
 * of the pipe-separated home types; an empty input string marks the criteria as unused.
 */
namespace SelroLia.DistribLists.Criteria
{
   public class TypeOfHomeCriteria : DistribListCriteria
   {
      string[] _types;
      bool _valid;

      public TypeOfHomeCriteria(string types)
      {
         if (types.Length > 0)
         {
            _types = types.Split('|');
            _valid = true;
         }
         else
            _valid = false;
      }

      public override CriteriaType getCriteriaType()
      {
         return CriteriaType.DB;
      }

      public override string getCriteria()
      {
         string whereClause = "select contactId from SearchCriterias where ";

         foreach (string type in _types)
         {
            whereClause += "RVSCTYPEOFHOME LIKE '%" + type.Replace("'", "''") + "%' OR ";
         }
         // Removes the trailing "OR " so that "a|b" ends as "...LIKE '%a%' OR RVSCTYPEOFHOME LIKE
         // '%b%' ".
         whereClause = whereClause.Substring(0, whereClause.Length - 3);

         return whereClause;
      }

      public override bool useCriteria()
      {
         return _valid;
      }

   }
}
