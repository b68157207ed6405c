/*
 * Outlook Restrict filter comparing one contact property with a value, using = unless another
 * operator is given; for example, ("City", "O'Neil") gives [City] = 'O''Neil'.
 */
using System;

namespace SelroLia.DistribLists.Criteria
{
	public class OutlookPropertyCriteria : DistribListCriteria
	{
		private string _outlookParam;
		private string _param;
		private string _op;

		public OutlookPropertyCriteria(string outlookParam, string param) : this(outlookParam, param, "=")
		{}

		public OutlookPropertyCriteria(string outlookParam, string param, string op)
		{
			_outlookParam = outlookParam;
			_param = param;
			_op = op;
		}

		public override DistribListCriteria.CriteriaType getCriteriaType()
		{
			return DistribListCriteria.CriteriaType.OUTLOOK;
		}

		public override string getCriteria()
		{
			string crit = "["+_outlookParam+"] " + _op;
			// date needs to have the # characters surrounding it
			if(_outlookParam.Equals("CreationTime"))
			{
				crit += " '#" + _param.Replace("'", "''") + "#'";
			}
			else
			{
				crit += " '" + _param.Replace("'", "''") + "'";
			}
			return crit;
		}

		/// <summary>
		/// Both parts must be non-empty. DistribListCriteriaGroup checks this before it calls
		/// getCriteria, so a null param never reaches the Replace calls there.
		/// </summary>
		public override bool useCriteria()
		{
			if(_outlookParam!=null && _outlookParam.Length>0 && _param!=null && _param.Length>0)
			{
				return true;
			}
			return false;
		}
	}
}
