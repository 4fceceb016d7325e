/*
 * Builds and runs the collections manager's to-do list, a multi-select grid of collections
 * accounts. This class sets up the grid's columns, default sort and menu commands, and the
 * inherited PopulateGrid loads the data. InitializeToDoListGrid saves the grid id it receives into
 * state, renames the grid and builds its columns; CleanUpStateSettings clears that saved value
 * again. Menu commands name their handlers by string, so each command's handler name must match a
 * public OnClick method here. Assign To opens a child applet on the selected collections keys, and
 * when that applet closes with a true flag, OnClickAssignToClose reloads the grid using the saved
 * id.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using Welririx.Billing;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.Pagers;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Column names built in InitCollectionsAccountsGrid must match the alias properties and the
	/// cell names the click handlers read; renaming one without the others breaks those lookups.
	/// </summary>
	public class CollectionsManagerToDoListApplet : CollectionsToDoListApplet
	{
		private const string m_AccountMoniker = "Welririx.Billing.Account";
		private const string m_ACCOUNTSMoniker = "Welririx.Billing.AccountCollection";
		private const string m_LINEITEMMoniker = "Welririx.Billing.LineItem";
		private const string m_COLLECTIONMoniker = "Welririx.Billing.Collections";
		/// <summary>
		/// CallChildApplet opens the bills applet and the assign-to applet by these two moniker
		/// strings.
		/// </summary>
		private const string m_COLLECTIONSACCOUNTBILLSMoniker = "Welririx.Billing.CollectionsAccountBillsApplet";
		private const string m_COLLECTIONSACCOUNTLINEITEMSASSIGNTOMoniker = "Welririx.Billing.CollectionsAccountLineItemsAssignToApplet";

		/// <summary>
		/// State key under which InitializeToDoListGrid stores the caller's grid id;
		/// OnClickAssignToClose reads it back and CleanUpStateSettings clears it.
		/// </summary>
		private const string m_SVGridId = "GridId";

		/// <summary>
		/// Access id checked in PopulateToDoListActionCommands; users without it get no View Bills
		/// command.
		/// </summary>
		private const int accessId_ViewBills   = 8468;

		#region Error Codes
		/// <summary>
		/// Codes attached to the Results this applet builds: GetGridState uses NOTFOUNDControl, and
		/// the handlers use FAILEDOperation when a grid id is missing or its state cannot be read.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NOTFOUNDControl=1;
			public const long FAILEDOperation=2;
			public const long FAILEDLoad=3;
			public static long NULLComponent;
		}
		#endregion Error Codes



		/// <summary>
		/// Runs the base cleanup first, then removes the grid id saved by InitializeToDoListGrid.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_SVGridId);
		}

		#region Applet Methods and Event Handlers
		
		public Result InitView(object key )
		{
			Result lr_Result = Result.Success;

			return lr_Result;
		}

		/// <summary>
		/// The alias values match the grid column names COLLACCOUNTKEY, COLLCycle and COLLROUTE
		/// built in InitCollectionsAccountsGrid; the credit-officer list uses the same names with a
		/// Cr suffix.
		/// </summary>
		protected override string AccountKeyAlias
		{
			get { return "COLLACCOUNTKEY"; }
		}

		protected override string CycleAlias
		{
			get { return "COLLCycle"; }
		}

		protected override string RouteAlias
		{
			get { return "COLLROUTE"; }
		}

		/// <summary>
		/// Adds the columns in display order, sets the key column and the default sort, then loads
		/// data. Most columns sort through a COLLECTIONACCOUNT-qualified SortProviderAs name that
		/// must stay in step with the column name.
		/// </summary>
		private Result InitCollectionsAccountsGrid(Grid gAccounts)
		{
			Result lr_Result = Result.Success;
			GridColumn gcCOLLACCOUNTKEY = new GridColumn("COLLACCOUNTKEY", "Account Key");
			gcCOLLACCOUNTKEY.DataType = DataType.Integer;
			gcCOLLACCOUNTKEY.Format = EditBox.TextFormats.Integer;
			// Hidden but still present in each row, so the account-number zoom can take its value
			// from this column.
			gcCOLLACCOUNTKEY.HideAlways = true;
			gcCOLLACCOUNTKEY.ToolTip = "Account Key";
			gAccounts.Columns.Add(gcCOLLACCOUNTKEY);

			GridColumn gcCOLLAccountNumber = new GridColumn("COLLAccountNumber", "Account #");
			gcCOLLAccountNumber.DataType = DataType.String;
			gcCOLLAccountNumber.Width = new System.Web.UI.WebControls.Unit(175, System.Web.UI.WebControls.UnitType.Pixel);
			gcCOLLAccountNumber.Format = EditBox.TextFormats.Text;
			gcCOLLAccountNumber.ToolTip = "Customer Account";
			// The zoom opens the account information viewer, and ZoomColumn makes it take its
			// value from the hidden COLLACCOUNTKEY cell of the same row.
			gcCOLLAccountNumber.ZoomAccessID = 36321;
			gcCOLLAccountNumber.ZoomColumn = "COLLACCOUNTKEY";
			gcCOLLAccountNumber.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
			gcCOLLAccountNumber.SortProviderAs = "COLLECTIONACCOUNT.COLLAccountNumber";
			gAccounts.Columns.Add(gcCOLLAccountNumber);

			GridColumn gcCUSTDESC = new GridColumn("CUSTDESC", "Customer");
			gcCUSTDESC.DataType = DataType.String;
			gcCUSTDESC.Format = EditBox.TextFormats.Text;
			gcCUSTDESC.ToolTip = "Customer";
			gcCUSTDESC.SortProviderAs="COLLECTIONACCOUNT.CUSTDESC";
			gAccounts.Columns.Add(gcCUSTDESC);

			GridColumn gcCollectionsKey = new GridColumn("CollectionsKey", "Collections Key");
			gcCollectionsKey.DataType = DataType.Integer;
			gcCollectionsKey.Format = EditBox.TextFormats.Integer;
			gcCollectionsKey.HideAlways = true;
			gAccounts.Columns.Add(gcCollectionsKey);
			// KeyColumn marks the hidden collections key as each row's identity; OnClickAssignTo
			// and OnClickViewCollectionsAccountBills read cells by this same name.
			gAccounts.KeyColumn = "CollectionsKey";

			GridColumn gcCollectionsDate = new GridColumn("CollectionsDate", "Collections Date");
			gcCollectionsDate.DataType = DataType.DateTime;
			gcCollectionsDate.Format = EditBox.TextFormats.ShortDate;
			gcCollectionsDate.ToolTip = "Collections Start Date";
			gcCollectionsDate.SortProviderAs = "COLLECTIONACCOUNT.CollectionsDate";
			gAccounts.Columns.Add(gcCollectionsDate);

			GridColumn gcLIENEXEMPT = new GridColumn("LIENEXEMPT", "Lien Exempt");
			gcLIENEXEMPT.DataType = DataType.String;
			gcLIENEXEMPT.Format = EditBox.TextFormats.Text;
			gcLIENEXEMPT.ToolTip = "Is Exempt from Lien";
			gcLIENEXEMPT.SortProviderAs = "COLLECTIONACCOUNT.LIENEXEMPT";
			gAccounts.Columns.Add(gcLIENEXEMPT);

			GridColumn gcDELINQUENCYLEVEL = new GridColumn("DELINQUENCYLEVEL", "Collections Level");
			gcDELINQUENCYLEVEL.DataType = DataType.String;
			gcDELINQUENCYLEVEL.Format = EditBox.TextFormats.Text;
			gcDELINQUENCYLEVEL.ToolTip = "Collections Level";
			gcDELINQUENCYLEVEL.SortProviderAs = "COLLECTIONACCOUNT.DELINQUENCYLEVEL";
			gAccounts.Columns.Add(gcDELINQUENCYLEVEL);

			GridColumn gcMilestoneEntryDate = new GridColumn("MilestoneEntryDate", "Milestone Entry Date");
			gcMilestoneEntryDate.DataType = DataType.DateTime;
			gcMilestoneEntryDate.Format = EditBox.TextFormats.ShortDate;
			gcMilestoneEntryDate.ToolTip = "Milestone Entry Date";
			gcMilestoneEntryDate.SortProviderAs = "COLLECTIONACCOUNT.MilestoneEntryDate";
			gAccounts.Columns.Add(gcMilestoneEntryDate);

			GridColumn gcMilestoneDueDate = new GridColumn("MilestoneDueDate", "Milestone Due Date");
			gcMilestoneDueDate.DataType = DataType.DateTime;
			gcMilestoneDueDate.Format = EditBox.TextFormats.ShortDate;
			gcMilestoneDueDate.ToolTip = "Milestone Due Date";
			gcMilestoneDueDate.SortProviderAs = "COLLECTIONACCOUNT.MilestoneDueDate";
			gAccounts.Columns.Add(gcMilestoneDueDate);

			GridColumn gcAgencyName = new GridColumn("FullName", "Collections Agency");
			gcAgencyName.DataType = DataType.String;
			gcAgencyName.Format = EditBox.TextFormats.Text;
			gcAgencyName.ToolTip = "Collections Agency";
			gcAgencyName.SortProviderAs = "COLLECTIONACCOUNT.FullName";
			gAccounts.Columns.Add(gcAgencyName);

			GridColumn gcCreditOfficer = new GridColumn("COLLECTIONSCREDITOFFICER", "Credit Officer");
			gcCreditOfficer.DataType = DataType.String;
			gcCreditOfficer.Format = EditBox.TextFormats.Text;
			gcCreditOfficer.ToolTip = "Credit Officer";
			gcCreditOfficer.SortProviderAs = "COLLECTIONACCOUNT.COLLECTIONSCREDITOFFICER";
			gAccounts.Columns.Add(gcCreditOfficer);

			GridColumn gcCollectionsManager = new GridColumn("CollectionsManager", "Collections Manager");
			gcCollectionsManager.DataType = DataType.String;
			gcCollectionsManager.Format = EditBox.TextFormats.Text;
			gcCollectionsManager.ToolTip = "Collections manager";
			gcCollectionsManager.SortProviderAs = "COLLECTIONACCOUNT.CollectionsManager";
			gAccounts.Columns.Add(gcCollectionsManager);

			GridColumn gcCollBalance = new GridColumn("COLLBALANCE", "Collections Balance");
			gcCollBalance.DataType = DataType.Money;
			gcCollBalance.Format = EditBox.TextFormats.Currency;
			gcCollBalance.DecimalPlaces = 2;
			gcCollBalance.ToolTip = "Collections Balance";
			gcCollBalance.SortProviderAs = "COLLECTIONACCOUNT.COLLBALANCE";
			gAccounts.Columns.Add(gcCollBalance);

			// Cycle and route columns appear only when CanShowRoutesAndCycles is true. They sort
			// with GridColumnSortMethod.ByName instead of a SortProviderAs name, and their names
			// match CycleAlias and RouteAlias.
			if (this.CanShowRoutesAndCycles)
			{
				GridColumn gcCycle = new GridColumn("COLLCycle", "Cycle");
				gcCycle.DataType = DataType.String;
				gcCycle.Format = EditBox.TextFormats.Text;
				gcCycle.Width = new System.Web.UI.WebControls.Unit(70, System.Web.UI.WebControls.UnitType.Pixel);
				gcCycle.HideAlways = false;
				gcCycle.ToolTip = "Cycle";
				gcCycle.SortMethod = GridColumnSortMethod.ByName;
				gAccounts.Columns.Add(gcCycle);

				GridColumn gcRoute = new GridColumn("COLLROUTE", "Route");
				gcRoute.DataType = DataType.String;
				gcRoute.Format = EditBox.TextFormats.Text;
				gcRoute.Width = new System.Web.UI.WebControls.Unit(70, System.Web.UI.WebControls.UnitType.Pixel);
				gcRoute.HideAlways = false;
				gcRoute.ToolTip = "Route";
				gcRoute.SortMethod = GridColumnSortMethod.ByName;
				gAccounts.Columns.Add(gcRoute);
			}

			GridColumn gcAddress = new GridColumn("CollAddress", "Service Address");
			gcAddress.DataType = DataType.String;
			gcAddress.Width = new System.Web.UI.WebControls.Unit(200, System.Web.UI.WebControls.UnitType.Pixel);
			gcAddress.Format = EditBox.TextFormats.Text;
			gcAddress.HideAlways = false;
			gcAddress.ToolTip = "Service Address";
			gcAddress.SortProviderAs = "COLLECTIONACCOUNT.CollAddress";
			gAccounts.Columns.Add(gcAddress);

			// The grid starts sorted by account number, descending, until the user picks another
			// column.
			gAccounts.SortColumn     = "COLLAccountNumber";
			gAccounts.SortAscending  = false;

			// Loads data only after all columns exist. Both flags are false here;
			// OnClickRefreshAccounts repeats the call with the second flag set to true.
			lr_Result += PopulateGrid(false, false, gAccounts);

			return lr_Result;
		}

		/// <summary>
		/// Saves the incoming grid id before replacing it with grdCollectionsAccounts, so state
		/// holds the id the caller knows rather than the new one. OnClickAssignToClose later looks
		/// the grid up by that saved value.
		/// </summary>
		public override Result InitializeToDoListGrid(
			Grid p_grid,
			IAccessUser p_user,
			StringDictionary p_parameters
			)
		{
			Result lr_Result = Result.Success;

			SaveStateValue(m_SVGridId, p_grid.ID);

			p_grid.ID = "grdCollectionsAccounts";
			// Clears the existing columns so that a repeated initialisation does not stack
			// duplicates. Multi-select lets Assign To act on several accounts at once.
			p_grid.Columns.Clear();
			p_grid.MultiSelect = true;
			p_grid.CanSort = true;
      
			// Assigns rather than adds, so the returned Result is only the one from column setup
			// and population.
			lr_Result = InitCollectionsAccountsGrid(p_grid);

			return lr_Result;
		}

		/// <summary>
		/// Command texts are bound to handler method names by string. View Bills is added only for
		/// users holding accessId_ViewBills, while Assign To and Refresh are always added.
		/// </summary>
		public override Result PopulateToDoListActionCommands(MenuCommandCollection p_commands)
		{           
			Result lr_Result = Result.Success;

			if (CurrentUser.HasAccess(CollectionsManagerToDoListApplet.accessId_ViewBills))
			{
				p_commands.Add(new MenuCommand("View Bills", "OnClickViewCollectionsAccountBills"));
			}
			p_commands.Add(new MenuCommand("Assign To", "OnClickAssignTo"));
			p_commands.Add(new MenuCommand("Refresh", "OnClickRefreshAccounts"));

			return lr_Result;
		}

		/// <summary>
		/// Repopulates from the existing grid state with both flags false, the same as the initial
		/// load; the grid id, user and parameters are not read.
		/// </summary>
		public override Result UpdateToDoListGrid(
			string p_gridId,
			GridState p_gsState,
			IAccessUser p_user,
			StringDictionary p_parameters
			)
		{
			return PopulateGrid(false, false, p_gsState);
		}

		/// <summary>
		/// Looks up the grid state and reloads with the second flag true; the lookup result and the
		/// load result are added together.
		/// </summary>
		public Result OnClickRefreshAccounts(string sGridId)
		{
			GridState gsGridState = null;
			Result lr_Result = GetGridState(sGridId, out gsGridState);
			lr_Result += PopulateGrid(false, true, gsGridState);
			return lr_Result;
		}

		/// <summary>
		/// Collects the CollectionsKey of every selected row and passes the list as the single
		/// argument of the assign-to child applet. For example, three selected rows with keys 7, 15
		/// and 42 give an ArrayList of [7, 15, 42]. OnClickAssignToClose is registered as the close
		/// callback. No selection shows the AccountNotSelected message, and a null or empty grid id
		/// returns a critical FAILEDOperation result.
		/// </summary>
		public Result OnClickAssignTo(string sGridId)
		{
			Result lr_Result = Result.Success;

			if (sGridId != null && sGridId.Length > 0)
			{
				GridState gsGridState = null;
				lr_Result = GetGridState(sGridId, out gsGridState);
				if (lr_Result.IsSuccess)
				{
					if (gsGridState.SelectedRows.Count > 0)
					{
						ArrayList alCollectionsKeys = new ArrayList();
						for (int i = 0; i < gsGridState.SelectedRows.Count; i++)
						{
							alCollectionsKeys.Add(Converter.CastToInt(gsGridState.SelectedRows[i].Cells["CollectionsKey"].Value));
						}
						lr_Result += CallChildApplet(CollectionsManagerToDoListApplet.m_COLLECTIONSACCOUNTLINEITEMSASSIGNTOMoniker, new EventDelegate(OnClickAssignToClose), new object[] { alCollectionsKeys });
					}
					else
					{
						lr_Result += DisplayMessage("AccountNotSelected");
					}
				}
			}
			else
			{
				lr_Result = new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "FAILED to retrieve GridId in OnClickAssignTo.");
			}

			return lr_Result;
		}

		/// <summary>
		/// Close callback of the assign-to applet. It reloads only when the first argument, read as
		/// a string, converts to true; with no arguments or a false flag it returns Success and
		/// leaves the grid as it is. It finds the grid through the id saved in state, because no
		/// grid id is passed in.
		/// </summary>
		public Result OnClickAssignToClose(params object[] p_sInfo)
		{
			Result lr_Result = Result.Success;

			if (p_sInfo != null && p_sInfo.Length > 0 && Converter.StringToBoolean(Converter.CastToString(p_sInfo[0])))
			{
				// A null saved id ends the method with Success and no reload; an empty one gives a
				// FAILEDOperation result.
				object objGridIdSV = GetStateValue(m_SVGridId);
				if (objGridIdSV != null)
				{
					string sGridId = Converter.CastToString(objGridIdSV);
					if (sGridId.Length > 0)
					{
						GridState gsGridState = null;
						lr_Result = GetGridState(sGridId, out gsGridState);
						if (lr_Result.IsSuccess && gsGridState != null)
						{
							//Reload grid data
							gsGridState.ClearData();
							gsGridState.ClearSelections();
							// The data source is taken as an IPager; when it is null, neither the
							// page nor the grid is refreshed.
							IPager pagerData = (IPager)gsGridState.DataSource;
							if (pagerData != null)
							{
								pagerData.RefreshPage();
								gsGridState.Refresh(true);
							}
						}
						else
						{
							lr_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "FAILED to get GridState in OnClickAssignToClose().");
						}
					}
					else
					{
						lr_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "FAILED to retrieve GridId in OnClickAssignToClose.");
					}
				}
			}

			return lr_Result;
		}

		/// <summary>
		/// Requires exactly one selected row: no selection shows AccountNotSelected, and two or
		/// more show MultipleAccountsSelected. With one row, its COLLACCOUNTKEY and CollectionsKey
		/// values are passed, in that order, to the bills applet, with no close callback.
		/// </summary>
		public Result OnClickViewCollectionsAccountBills(string sGridId)
		{
			Result lr_Result = Result.Success;

			if (sGridId != null && sGridId.Length > 0)
			{
				GridState gsGridState = null;
				lr_Result = GetGridState(sGridId, out gsGridState);
				if (lr_Result.IsSuccess)
				{
						if (gsGridState.SelectedRows.Count < 1)
						{
							lr_Result += DisplayMessage("AccountNotSelected");
						}
						else if (gsGridState.SelectedRows.Count > 1)
						{
							lr_Result += DisplayMessage("MultipleAccountsSelected");
						}
						else
						{
							int iAccountKey = Converter.CastToInt(gsGridState.SelectedRows[0].Cells["COLLACCOUNTKEY"].Value);
							int iCollectionKey = Converter.CastToInt(gsGridState.SelectedRows[0].Cells["CollectionsKey"].Value);		
							lr_Result += this.CallChildApplet(CollectionsManagerToDoListApplet.m_COLLECTIONSACCOUNTBILLSMoniker, null, new object[] { iAccountKey, iCollectionKey });
						}
				}
			}
			else
			{
				lr_Result = new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "FAILED to retrieve GridId in OnClickViewCollectionsAccountBills.");
			}

			return lr_Result;
		}

		/// <summary>
		/// Uses the message id as the default text; when ServerApplication.Strings exists,
		/// LoadLocalString may replace it with a localised string. A failed lookup or an empty text
		/// opens no message box, and the lookup result is returned.
		/// </summary>
		private Result DisplayMessage(string p_sMsgID)
		{
			Result lr_Result = Result.Success;

			string sMsg = p_sMsgID;
			if (ServerApplication.Strings != null)
			{
				lr_Result = ServerApplication.Strings.LoadLocalString(ref sMsg, this, p_sMsgID);
			}
			if (lr_Result.IsSuccess && sMsg != null && sMsg.Length > 0)
			{
				lr_Result += OpenMessageBox(sMsg);
			}

			return lr_Result;
		}

		#region Helper Functions

		/// <summary>
		/// Get GridState from gridId value
		/// </summary>
		/// <param name="p_sGridId"></param>
		/// <param name="p_gsGridState"></param>
		/// <returns></returns>
		private Result GetGridState(string p_sGridId, out GridState p_gsGridState)
		{
			Result lr_Result = Result.Success;
			p_gsGridState = null;

			// Looks up the control value by grid id. A null value returns a critical
			// NOTFOUNDControl result with a null state; a value that is not a GridState also
			// leaves the state null, while the result stays Success.
			object objGsGridState = GetControlValueContaining(p_sGridId);
			if (objGsGridState != null)
			{
				p_gsGridState = objGsGridState as GridState;
			}
			else
			{
				lr_Result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Critical, "Control " + p_sGridId + " NOT FOUND in GetGridState.");
			}

			return lr_Result;
		}
		#endregion Helper Functions
		#endregion Applet Methods and Event Handlers
	}
}
