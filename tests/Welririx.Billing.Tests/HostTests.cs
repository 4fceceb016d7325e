/*
 * Drives the billing applets through the test host as a signed-in user would: opening lists,
 * selecting rows, running commands, setting fields and calling handlers. It then checks what the
 * host shows and what reached the database. Start signs in with a set of access IDs, opens an
 * applet and marks the current end of the host log. Logged returns only the entries written since
 * that mark and moves the mark, so each call sees an entry once. Grid, Keys and Value read
 * controls from the top window's applet page, and Collections reads a record's officer and agency
 * straight from the table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>Every job, through the host's acts as the example uses them.</summary>
	public class HostTests : SampleData
	{
		private const string Manager = "Welririx.Billing.CollectionsManagerToDoListApplet";
		private int m_Logged;

		private void Start(string employeeId, string moniker, params int[] accessIds)
		{
			// For the manager list, the tests that use View Bills pass 8468, and the one passing
			// none finds the command missing. Zoom succeeds with 36321 and fails without it.
			Assert.True(Host.SignIn(employeeId, accessIds).IsSuccess);
			Assert.True(Host.Open(moniker).IsSuccess);
			m_Logged = Host.Log.Count;
		}

		private static void Ok(Result result)
		{
			Assert.True(result.IsSuccess, result.ToString());
		}

		/// <summary>What the host logged since the last call.</summary>
		private List<string> Logged()
		{
			List<string> entries = Host.Log.Skip(m_Logged).ToList();
			m_Logged = Host.Log.Count;
			return entries;
		}

		private static Grid Grid(string id)
		{
			// Single fails the test if the page has no control with this ID or more than one, and
			// the cast fails if the control is not a grid.
			return (Grid)Host.Controls(Host.Top.Applet.Page).Single(c => c.ID == id);
		}

		private static object[] Keys(string gridId)
		{
			Grid grid = Grid(gridId);
			// Values come in the grid's current row order from its own key column. They are ints
			// for collections and bills and longs for line items, which is how the asserts compare
			// them.
			return grid.State.Rows.Select(r => r[grid.KeyColumn]).ToArray();
		}

		private static string Value(string id)
		{
			return (string)Host.ValueOf(Host.Controls(Host.Top.Applet.Page).Single(c => c.ID == id));
		}

		private static DataRow Collections(int key)
		{
			// Returns the officer, then the agency, so tests compare ItemArray with DBNull for the
			// side that is not set. Rows[0] throws if the record no longer exists.
			return Query("SELECT collectionscreditofficer, collectionsagency FROM billing.collections WHERE collectionskey = " + key).Rows[0];
		}

		[Fact]
		public void ManagerListPagesSortsAndRefreshesTheManagersRecords()
		{
			Start("MGR1", Manager, 8468, 36321);
			Assert.Equal(new[] { "View Bills", "Assign To", "Refresh" }, Host.Commands.Select(c => c.Text));
			// Highest account number first; 100 and 103 share theirs.
			Assert.Equal(new object[] { 101, 100, 103 }, Keys("grdCollectionsAccounts").Take(1).Concat(Keys("grdCollectionsAccounts").Skip(1).OrderBy(k => k)));
			// The licence server refuses, so there are no cycle and route columns.
			Assert.DoesNotContain(Host.ToDoGrid.Columns, c => c.ID == "COLLCycle");
			Ok(Host.Sort("CUSTDESC", true));
			Assert.Equal(101, Keys("grdCollectionsAccounts").Last());
			// Rows past those shown are read again from the pager, in the grid's order.
			Exec("UPDATE billing.account SET custdesc = 'Zed Brown' WHERE accountkey = 11");
			Ok(Host.Rows(2, 2));
			Assert.Equal("Zed Brown", Host.ToDoGrid.State.Rows[2]["CUSTDESC"]);
			Exec("UPDATE billing.collections SET collectionsmanager = 'MGR2' WHERE collectionskey = 103");
			// Moving 103 to another manager and updating drops it from the list. Record 102 stays
			// out because the manager's default view lists only that manager's records, until it
			// is assigned to MGR1 below.
			Ok(Host.Update());
			Assert.Equal(new object[] { 101, 100 }, Keys("grdCollectionsAccounts"));
			Exec("UPDATE billing.collections SET collectionsmanager = 'MGR1' WHERE collectionskey = 102");
			// Refresh picks up the reassignment and puts 102 first, since the list orders by
			// account number, highest first.
			Ok(Host.Command("Refresh"));
			Assert.Equal(new object[] { 102, 101, 100 }, Keys("grdCollectionsAccounts"));
		}

		[Fact]
		public void OfficerListShowsTheOfficersRecordsAndTheirBills()
		{
			Start("CO1", "Welririx.Billing.CreditOfficerToDoListApplet");
			Assert.Equal(new[] { "View Bills", "Refresh" }, Host.Commands.Select(c => c.Text));
			Assert.Equal(new object[] { 102, 100 }, Keys("grdCollectionsAccountsCr"));
			Ok(Host.Command("View Bills"));
			// With nothing selected the command still succeeds and only logs an information box.
			Assert.Equal("message box (Information): Select an account first.", Logged().Single());
			Ok(Host.Select("grdCollectionsAccountsCr", "102"));
			Ok(Host.Command("View Bills"));
			Assert.Equal(new object[] { 1003 }, Keys("grdCollectionsAccountBills"));
		}

		[Fact]
		public void ViewBillsShowsTheBillsAndTheSelectedBillsLineItems()
		{
			Start("MGR1", Manager, 8468);
			Ok(Host.Select("grdCollectionsAccounts", "100"));
			Ok(Host.Command("View Bills"));
			Assert.Equal("Collections Account Bills", Host.Top.Title);
			Assert.Equal(new object[] { 1001, 1000 }, Keys("grdCollectionsAccountBills"));
			// Opening the window selects the first bill, 1001, and loads its line item 5002
			// without a click. Selecting 1000 swaps in that bill's items.
			Assert.Equal(1001, Grid("grdCollectionsAccountBills").State.SelectedKey);
			Assert.Equal(new object[] { 5002L }, Keys("grdCollectionsLineItems"));
			Ok(Host.Select("grdCollectionsAccountBills", "1000"));
			Assert.Equal(new object[] { 5000L, 5001L }, Keys("grdCollectionsLineItems"));
			DataRow bill = Grid("grdCollectionsAccountBills").State.Rows[1];
			// Row 1 is bill 1000, given the 1001, 1000 order. Its 95.00 principal is the 120.00
			// principal net of the 5.00 adjustment and the 20.00 payment. Then 95.00 + 5.00 + 2.50
			// gives the 102.50 total, the same as CurrentUnpaidAmount(false).
			Assert.Equal(new object[] { 95.00m, 5.00m, 2.50m, 102.50m }, new[] { bill["gcPrincipal"], bill["gcPenalty"], bill["gcOther"], bill["gcTotalUnpaid"] });
			Ok(Host.Close());
			Assert.Equal("Dashboard", Host.Top.Title);
		}

		[Fact]
		public void ViewBillsOfARecordWithNothingLeftSaysSoAndCloses()
		{
			Start("MGR1", Manager, 8468);
			Ok(Host.Select("grdCollectionsAccounts", "103"));
			Ok(Host.Command("View Bills"));
			// Record 103's balance is 0 in the sample. The bills window opens, shows the message
			// and closes itself, as the order of the log shows.
			Assert.Equal(new[] { "open Collections Account Bills", "message box (Information): The account is no longer in this collection.",
				"close Collections Account Bills" }, Logged());
			Assert.Equal("Dashboard", Host.Top.Title);
		}

		[Fact]
		public void ListCommandsNeedTheGridAndTheRightSelection()
		{
			Start("MGR1", Manager, 8468);
			CollectionsManagerToDoListApplet applet = (CollectionsManagerToDoListApplet)Host.Applet;
			Result result = applet.OnClickAssignTo("");
			Assert.True(result.HasFailed);
			// Called directly, the assign handler fails with code 2 on an empty argument, and the
			// bills handler fails on null. Through the host, the same commands succeed and only
			// log messages.
			Assert.Equal(2, result.Code);
			Assert.True(applet.OnClickViewCollectionsAccountBills(null).HasFailed);
			Ok(Host.Command("View Bills"));
			Ok(Host.Command("Assign To"));
			Ok(Host.Select("grdCollectionsAccounts", "100", "101"));
			Ok(Host.Command("View Bills"));
			Assert.Equal(new[] { "Select an account first.", "Select an account first.", "Select only one account to view its bills." },
				Logged().Select(e => e.Substring(e.IndexOf(": ") + 2)));
			Assert.Single(Host.Windows);
		}

		[Fact]
		public void AssignToSavesTheOfficerOnEverySelectedRecord()
		{
			Start("MGR1", Manager);
			Ok(Host.Select("grdCollectionsAccounts", "100", "101"));
			Ok(Host.Command("Assign To"));
			// The agency is set first and the officer second. Choosing the officer clears the
			// agency and its name, so the form ends up holding just the officer.
			Ok(Host.Set("ebCollectionsAgency", "12"));
			Ok(Host.Set("ebCollectionsCreditOfficer", "CO2"));
			Assert.Equal(new[] { "Dana Reyes", "", "" }, new[] { Value("ebCollectionsCreditOfficerName"), Value("ebCollectionsAgency"), Value("ebCollectionsAgencyName") });
			// Saving writes the officer to both selected records with a null agency, closes the
			// window and refreshes the list, which then shows the officer's name.
			Ok(Host.Call("OnClickSave"));
			Assert.Equal("Dashboard", Host.Top.Title);
			Assert.Equal(new object[] { "CO2", System.DBNull.Value }, Collections(100).ItemArray);
			Assert.Equal(new object[] { "CO2", System.DBNull.Value }, Collections(101).ItemArray);
			Assert.Equal(new[] { "Dana Reyes", "Dana Reyes" }, Host.ToDoGrid.State.Rows.Where(r => (int)r["CollectionsKey"] != 103).Select(r => r["COLLECTIONSCREDITOFFICER"]));
			// A record closed meanwhile fails the save, though a record after it is saved: the window stays.
			Ok(Host.Select("grdCollectionsAccounts", "100", "101"));
			Ok(Host.Command("Assign To"));
			// Removes record 100 and its pending states while the assign window is still open.
			Exec("DELETE FROM billing.lineitempendingstates WHERE collectionskey = 100; DELETE FROM billing.collections WHERE collectionskey = 100");
			Ok(Host.Set("ebCollectionsAgency", "12"));
			Assert.True(Host.Call("OnClickSave").HasFailed);
			Assert.Equal("Collections Account LineItems Assign To", Host.Top.Title);
			Assert.Equal(new object[] { System.DBNull.Value, 12 }, Collections(101).ItemArray);
		}

		[Fact]
		public void AgencyLookupFillsTheAgencyThatIsSaved()
		{
			Start("MGR1", Manager);
			Ok(Host.Select("grdCollectionsAccounts", "100"));
			Ok(Host.Command("Assign To"));
			Ok(Host.Set("ebCollectionsCreditOfficer", "CO2"));
			Ok(Host.Call("OnClickCollectionsAgencyPopup"));
			// The popup lists both sample agencies, 11 and 12.
			Assert.Equal(new object[] { 11, 12 }, Keys("grdCollectionsAgencies"));
			Ok(Host.Select("grdCollectionsAgencies", "12"));
			// OK copies agency 12 and its name into the form and clears the officer set earlier,
			// so the save stores only the agency.
			Ok(Host.Call("OnClickOK"));
			Assert.Equal(new[] { "", "12", "Baxter and Sons" }, new[] { Value("ebCollectionsCreditOfficer"), Value("ebCollectionsAgency"), Value("ebCollectionsAgencyName") });
			Ok(Host.Call("OnClickSave"));
			Assert.Equal(new object[] { System.DBNull.Value, 12 }, Collections(100).ItemArray);
			// The list row's FullName follows the newly saved agency.
			Assert.Equal("Baxter and Sons", Host.ToDoGrid.State.Rows.Single(r => (int)r["CollectionsKey"] == 100)["FullName"]);
		}

		[Fact]
		public void AssignToRejectsUnknownsSearchesPatternsAndNeedsAChoice()
		{
			Start("MGR1", Manager);
			Ok(Host.Select("grdCollectionsAccounts", "100"));
			Ok(Host.Command("Assign To"));
			// Each Set is checked on entry. An unknown ID or identity key gives a validation
			// message, and a trailing * asks for a search instead. With both sides cleared, Save
			// only shows a message.
			Ok(Host.Set("ebCollectionsCreditOfficer", "NOBODY"));
			Ok(Host.Set("ebCollectionsCreditOfficer", "CO*"));
			Ok(Host.Set("ebCollectionsAgency", "99"));
			Ok(Host.Set("ebCollectionsCreditOfficer", ""));
			Ok(Host.Set("ebCollectionsAgency", ""));
			Ok(Host.Call("OnClickSave"));
			Assert.Equal(new[] { "open Collections Account LineItems Assign To",
				"validation message on ebCollectionsCreditOfficer: No employee has this ID.",
				"search request: Welririx.Billing.Collections Collections.CollectionsCreditOfficer.EmployeeID",
				"validation message on ebCollectionsAgency: No contact has this identity key.",
				"message box (Information): Choose a credit officer or a collections agency, not both." }, Logged());
			// Record 100 keeps the sample's officer CO1 because nothing was saved. Changes from
			// other tests are absent because the sample is reloaded for each test.
			Assert.Equal(new object[] { "CO1", System.DBNull.Value }, Collections(100).ItemArray);
		}

		[Fact]
		public void PreferenceViewTwoShowsEveryAccount()
		{
			Start("MGR1", "Welririx.Billing.EditMyWelririxCollectionsManagerApplet");
			// The preference form starts on view 1. Saving 2 makes the reopened list show all four
			// records: 102 and 101 first, then 100 and 103, which tie on account number and so are
			// compared as a set.
			Assert.Equal("1", Value("ebView"));
			Ok(Host.Set("ebView", "2"));
			Ok(Host.Call("OnClickSave"));
			Ok(Host.Open(Manager));
			Assert.Equal(new object[] { 102, 101, 100, 103 }, Keys("grdCollectionsAccounts").Take(2).Concat(Keys("grdCollectionsAccounts").Skip(2).OrderBy(k => k)));
		}

		[Fact]
		public void TaskSettingsPageHasNoSettings()
		{
			Start("MGR1", "Welririx.Billing.CreateCollectionsRunTaskManagerApplet");
			// The task applet shows only a message, names its config page and reports an empty
			// config string.
			Assert.Equal("This task has no settings.", Value("lblMessage"));
			ITaskApplet task = (ITaskApplet)Host.Applet;
			Assert.Equal("CreateCollectionsRunTaskManager.ascx", task.TaskConfigPageName);
			Assert.Equal("", task.TaskConfig);
		}

		[Fact]
		public void ZoomShowsTheAccountOnlyWithItsAccess()
		{
			Start("MGR1", Manager, 36321);
			// With 36321, zooming on 101 fills in the account number, customer and service
			// address.
			Ok(Host.Zoom("101"));
			Assert.Equal(new[] { "100-0011", "Bob Brown", "34 Oak Ave" }, new[] { Value("ebAccountNumber"), Value("ebCustomer"), Value("ebServiceAddress") });
			// Signing in again without access IDs makes Zoom fail, and View Bills is missing from
			// the commands and refused when called, leaving the Dashboard on top.
			Start("MGR1", Manager);
			Assert.True(Host.Zoom("101").HasFailed);
			Assert.DoesNotContain("View Bills", Host.Commands.Select(c => c.Text));
			Assert.True(Host.Command("View Bills").HasFailed);
			Assert.Equal("Dashboard", Host.Top.Title);
		}
	}
}
