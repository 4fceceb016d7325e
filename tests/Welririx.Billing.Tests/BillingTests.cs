/*
 * Checks the billing data classes directly against the sample database: loading collections
 * accounts for each delinquency view, bill and line item amounts, saving a collections record's
 * officer or agency, and loading cycle routes under column names the caller chooses. LoadAccounts
 * and Balances are helpers for the first test: one fetches a filled pager, the other turns its
 * rows into pairs of key and balance. Each test relies on SampleData's constructor having reloaded
 * the sample first, so the rows changed by the update test do not carry into other tests.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>The Billing components' own rules, against the sample data.</summary>
	public class BillingTests : SampleData
	{
		/// <summary>
		/// Fails the test unless the load succeeds. The pager is passed by ref, so the call may
		/// fill it or replace it, and the method returns whatever it holds afterwards.
		/// </summary>
		private static FreeFormPager LoadAccounts(string employeeId, ManageDelinquencyView view)
		{
			FreeFormPager pager = new FreeFormPager();
			Assert.True(new AccountCollection().LoadCollectionsAccounts(employeeId, view, ref pager).IsSuccess);
			return pager;
		}

		private static Dictionary<int, decimal> Balances(FreeFormPager pager, string suffix)
		{
			// Keys each row by its collections key, and ToDictionary throws on a repeated key, so
			// a record listed twice fails the test. The suffix picks the column set: the officer
			// view's columns end in Cr, and the manager views use none.
			return pager.Rows.Cast<DataRow>().ToDictionary(r => (int)r["CollectionsKey" + suffix], r => (decimal)r["COLLBALANCE" + suffix]);
		}

		[Fact]
		public void EachViewListsItsCollectionsRecordsWithTheirBalance()
		{
			FreeFormPager officer = LoadAccounts("CO1", ManageDelinquencyView.SelectTab);
			Assert.Equal(new[] { 102, 100 }, officer.Rows.Cast<DataRow>().Select(r => (int)r["CollectionsKeyCr"]));
			Assert.True(officer.DataTable.Columns.Contains("COLLACCOUNTKEYCr") && officer.DataTable.Columns.Contains("COLLROUTECr"));
			Assert.Equal("Carl Owens", officer.Rows[0]["COLLECTIONSCREDITOFFICERCr"]);

			Dictionary<int, decimal> mine = Balances(LoadAccounts("MGR1", ManageDelinquencyView.MyAccounts), "");
			// 100 holds the line items whose latest pending state is 100, among them one that left 103.
			Assert.Equal(new Dictionary<int, decimal> { { 100, 197.00m }, { 101, 60.00m }, { 103, 0m } }, mine);

			// AllAccounts for the same manager adds a fourth record, 102, which MyAccounts leaves
			// out. Record 101's FullName is its agency's name, since 101 has agency 11 in the
			// sample.
			FreeFormPager all = LoadAccounts("MGR1", ManageDelinquencyView.AllAccounts);
			Assert.Equal(4, all.Rows.Count);
			Assert.Equal("Acme Recovery", all.Rows.Cast<DataRow>().Single(r => (int)r["CollectionsKey"] == 101)["FullName"]);
		}

		[Fact]
		public void BillAndLineItemAmountsLeaveTransfersOutUnlessAsked()
		{
			Bill bill = new Bill { BillKey = 1000 };
			Assert.True(bill.LoadByKey().IsSuccess);
			Assert.Equal(new[] { 5000L, 5001L }, bill.LineItems.Select(li => li.LineItemKey));
			Assert.Equal(new[] { 120.00m, -5.00m, -20.00m, 5.00m }, new[] { bill.Principal, bill.PRAdjustment, bill.PRPayment, bill.Penalty });
			// Principal net of the adjustment and the payment is 120.00 - 5.00 - 20.00 = 95.00.
			// Adding the 5.00 penalty and another 2.50 (the host test's gcOther) gives 102.50.
			// Passing true adds a further 10.00.
			Assert.Equal(102.50m, bill.CurrentUnpaidAmount(false));
			Assert.Equal(112.50m, bill.CurrentUnpaidAmount(true));

			LineItem lineItem = new LineItem { LineItemKey = 5000 };
			Assert.True(lineItem.LoadByKey().IsSuccess);
			Assert.Equal(67.50m, lineItem.Unpaid);

			// A key absent from the sample loads nothing and reports no data found.
			Assert.True(new Bill { BillKey = 999 }.LoadByKey().IsNoDataFound);
		}

		[Fact]
		public void UpdateStoresTheChosenSideAndNullForTheOther()
		{
			Collections collections = new Collections { CollectionsKey = 101 };
			Assert.True(collections.LoadByKey().IsSuccess);
			Assert.Equal(11, collections.CollectionsAgency.IdentityKey);
			collections.CollectionsCreditOfficer.EmployeeID = "CO2";
			// An identity key of 0 and an empty employee ID each mean "no choice" and are stored
			// as database null, as the two saves show.
			collections.CollectionsAgency.IdentityKey = 0;
			Assert.True(collections.Update().IsSuccess);
			DataRow row = Query("SELECT collectionscreditofficer, collectionsagency FROM billing.collections WHERE collectionskey = 101").Rows[0];
			Assert.Equal(new object[] { "CO2", System.DBNull.Value }, row.ItemArray);

			collections.CollectionsCreditOfficer.EmployeeID = "";
			collections.CollectionsAgency.IdentityKey = 12;
			Assert.True(collections.Update().IsSuccess);
			row = Query("SELECT collectionscreditofficer, collectionsagency FROM billing.collections WHERE collectionskey = 101").Rows[0];
			Assert.Equal(new object[] { System.DBNull.Value, 12 }, row.ItemArray);
		}

		[Fact]
		public void CycleRoutesComeUnderTheAliasesPassed()
		{
			DataSet ds = null;
			// ds starts null and comes back filled through ref. The two aliases become the column
			// names for cycle and route, and each of the two account keys gives one row.
			Assert.True(new Account().LoadCycleRoutes(new List<int> { 10, 11 }, "TheCycle", "TheRoute", ref ds).IsSuccess);
			DataRow row = ds.Tables[0].Select("AccountKey = 11")[0];
			Assert.Equal(new object[] { "C1", "R2" }, new[] { row["TheCycle"], row["TheRoute"] });
			Assert.Equal(2, ds.Tables[0].Rows.Count);
		}
	}
}
