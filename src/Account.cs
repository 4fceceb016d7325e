/*
 * Reads account data by key. LoadByKey fills one account's number, customer description and
 * service address from a single row. LoadCycleRoutes fills a caller's DataSet with the cycle and
 * route of many accounts at once, under column names the caller chooses.
 */
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	public interface IAccount : IReadOnlyComponent
	{
		int AccountKey { get; set; }
		string AccountNumber { get; }
		string CustomerDescription { get; }
		string ServiceAddress { get; }
		Result LoadCycleRoutes(List<int> p_lstAccountKeys, string p_sCycleAlias, string p_sRouteAlias, ref DataSet p_dsCycleRoutes);
	}

	/// <summary>
	/// Account component: the account's details, and the cycle and route of a set of accounts.
	/// </summary>
	public class Account : Component, IAccount
	{
		public int AccountKey { get; set; }
		public string AccountNumber { get; private set; } = NullDefault.StringDefault;
		public string CustomerDescription { get; private set; } = NullDefault.StringDefault;
		public string ServiceAddress { get; private set; } = NullDefault.StringDefault;

		public override Result LoadByKey()
		{
			DataRow row;
			Result result = LoadRow("SELECT ACCOUNTNUMBER, CUSTDESC, SERVICEADDRESS FROM BILLING.ACCOUNT WHERE ACCOUNTKEY = @accountkey",
				new Dictionary<string, object> { { "accountkey", AccountKey } }, out row);
			// With no row, each property is set from a null value through Converter.CastToString
			// instead of keeping its earlier text.
			AccountNumber = Converter.CastToString(row == null ? null : row["ACCOUNTNUMBER"]);
			CustomerDescription = Converter.CastToString(row == null ? null : row["CUSTDESC"]);
			ServiceAddress = Converter.CastToString(row == null ? null : row["SERVICEADDRESS"]);
			return result;
		}

		/// <summary>
		/// One row per account: AccountKey, its cycle under p_sCycleAlias and its route under p_sRouteAlias.
		/// </summary>
		public Result LoadCycleRoutes(List<int> p_lstAccountKeys, string p_sCycleAlias, string p_sRouteAlias, ref DataSet p_dsCycleRoutes)
		{
			// The two aliases are put into the SQL text inside double quotes, not passed as
			// parameters. COALESCE turns a NULL cycle or route into an empty string.
			string sSql = "SELECT ACCOUNTKEY AS \"AccountKey\", COALESCE(CYCLE, '') AS \"" + p_sCycleAlias + "\", COALESCE(ROUTE, '') AS \""
				+ p_sRouteAlias + "\" FROM BILLING.ACCOUNT WHERE ACCOUNTKEY = ANY(@accountkeys)";
			// The key list is passed as one array parameter matched with = ANY, so a key that has
			// no account simply gives no row. The rows land in the caller's DataSet through the
			// ref argument.
			return DataServices.ExecSQL(Provider, sSql, new Dictionary<string, object> { { "accountkeys", p_lstAccountKeys.ToArray() } }, ref p_dsCycleRoutes);
		}
	}
}
