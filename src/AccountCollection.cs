using System.Text;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Billing
{
	public interface IAccountCollection
	{
		Result LoadCollectionsAccounts(string p_sEmployeeID, ManageDelinquencyView p_enmView, ref FreeFormPager p_FFPAccounts);
	}

	/// <summary>
	/// The accounts in collections, one row per collections record, for the to-do lists.
	/// </summary>
	public class AccountCollection : Component, IAccountCollection
	{
		private const string m_COLLECTIONACCOUNTAlias = "COLLECTIONACCOUNT";

		/// <summary>
		/// Sets the pager's query for the view and reads its first page. With SelectTab every column
		/// alias ends in "Cr", as the credit officer grid's column IDs do. COLLBALANCE is the unpaid
		/// amount of the line items whose latest pending state is the record; COLLCycle and COLLROUTE
		/// are empty, to be filled later.
		/// </summary>
		public Result LoadCollectionsAccounts(string p_sEmployeeID, ManageDelinquencyView p_enmView, ref FreeFormPager p_FFPAccounts)
		{
			Result result = Result.Success;

			string sCr = p_enmView == ManageDelinquencyView.SelectTab ? "Cr" : NullDefault.StringDefault;

			StringBuilder s = new StringBuilder();
			s.Append(" SELECT A.ACCOUNTKEY AS COLLACCOUNTKEY{0}, A.ACCOUNTNUMBER AS COLLAccountNumber{0}, A.CUSTDESC AS CUSTDESC{0},");
			s.Append(" C.COLLECTIONSKEY AS CollectionsKey{0}, C.COLLECTIONSDATE AS CollectionsDate{0}, A.LIENEXEMPT AS LIENEXEMPT{0},");
			s.Append(" C.DELINQUENCYLEVEL AS DELINQUENCYLEVEL{0}, C.MILESTONEENTRYDATE AS MilestoneEntryDate{0}, C.MILESTONEDUEDATE AS MilestoneDueDate{0},");
			s.Append(" CONCAT_WS(' ', NULLIF(TRIM(CI.FIRSTNAME), ''), NULLIF(TRIM(CI.MIDDLENAME), ''), NULLIF(TRIM(CI.LASTNAME), '')) AS FullName{0},");
			s.Append(" COALESCE(OFFICER.NAME, '') AS COLLECTIONSCREDITOFFICER{0}, COALESCE(MANAGER.NAME, '') AS CollectionsManager{0},");
			s.Append(" COALESCE(( SELECT SUM(LI.LINEITEMAMT + LI.PRADJAMT + LI.PRPAYAMT + LI.PENAMT + LI.PEADJAMT + LI.PEPAYAMT + LI.OTHERAMT)");
			s.Append(" FROM BILLING.LINEITEM LI INNER JOIN BILLING.LINEITEMPENDINGSTATES LIPendingState ON LIPendingState.LINEITEMKEY = LI.LINEITEMKEY");
			s.Append(" WHERE LIPendingState.COLLECTIONSKEY = C.COLLECTIONSKEY AND LIPendingState.LINEITEMPENDINGSTATESKEY = ( SELECT MAX(LINEITEMPENDINGSTATESKEY)");
			s.Append(" FROM BILLING.LINEITEMPENDINGSTATES LPS WHERE LPS.LINEITEMKEY = LI.LINEITEMKEY ) ), 0) AS COLLBALANCE{0},");
			s.Append(" '' AS COLLCycle{0}, '' AS COLLROUTE{0}, A.SERVICEADDRESS AS CollAddress{0}");
			s.Append(" FROM BILLING.COLLECTIONS C INNER JOIN BILLING.ACCOUNT A ON A.ACCOUNTKEY = C.ACCOUNTKEY");
			s.Append(" LEFT JOIN RESOURCES.CONTACTIDENTITY CI ON CI.IDENTITYKEY = C.COLLECTIONSAGENCY");
			s.Append(" LEFT JOIN RESOURCES.EMPLOYEE OFFICER ON OFFICER.EMPLOYEEID = C.COLLECTIONSCREDITOFFICER");
			s.Append(" LEFT JOIN RESOURCES.EMPLOYEE MANAGER ON MANAGER.EMPLOYEEID = C.COLLECTIONSMANAGER");
			if (p_enmView == ManageDelinquencyView.SelectTab)
			{
				s.Append(" WHERE C.COLLECTIONSCREDITOFFICER = @employeeid");
			}
			else if (p_enmView == ManageDelinquencyView.MyAccounts)
			{
				s.Append(" WHERE C.COLLECTIONSMANAGER = @employeeid");
			}

			p_FFPAccounts.Provider = Provider;
			p_FFPAccounts.Query = string.Format(s.ToString(), sCr);
			p_FFPAccounts.Parameters["employeeid"] = p_sEmployeeID;
			p_FFPAccounts.Alias = m_COLLECTIONACCOUNTAlias;
			p_FFPAccounts.Ordering = m_COLLECTIONACCOUNTAlias + ".COLLAccountNumber" + sCr + " DESC";
			try
			{
				p_FFPAccounts.GetPage(1, p_FFPAccounts.PageSize, true);
			}
			catch (ResultException e)
			{
				result += e.Result;
			}

			return result;
		}
	}
}
