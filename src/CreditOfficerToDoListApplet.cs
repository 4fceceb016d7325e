/*
 * Builds and runs the credit officer's to-do list of collections accounts, a single-select grid
 * whose column names all carry a Cr suffix, which keeps them distinct from the manager list's
 * columns. InitializeToDoListGrid renames the grid and builds its columns, and
 * InitCollectionsAccountsGrid loads data through the inherited PopulateGrid with the first flag
 * true. UpdateToDoListGrid and the Refresh command call PopulateGrid again. Only View Bills and
 * Refresh are offered; both handlers find the grid state by id through GetGridState and report
 * problems as returned Results.
 */
namespace Welririx.Billing
{
	using System;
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
	/// Unlike the manager list, this class saves no grid id in state, has no assign-to step and
	/// does not override CleanUpStateSettings.
	/// </summary>
	public class CreditOfficerToDoListApplet : CollectionsToDoListApplet
	{
		private const string m_AccountMoniker = "Welririx.Billing.Account";
		private const string m_ACCOUNTSMoniker = "Welririx.Billing.AccountCollection";
		private const string m_COLLECTIONMoniker = "Welririx.Billing.Collections";
		/// <summary>
		/// Moniker of the bills applet opened by OnClickViewCollectionsAccountBills.
		/// </summary>
		private const string m_COLLECTIONSACCOUNTBILLSMoniker = "Welririx.Billing.CollectionsAccountBillsApplet";

		#region Error Codes
		/// <summary>
		/// GetGridState uses NOTFOUNDControl; the handlers use FAILEDOperation when the grid id is
		/// null or empty.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NOTFOUNDControl=1;
			public const long FAILEDOperation=2;
			public static long NULLComponent;
		}
		#endregion Error Codes

		#region Applet Methods and Event Handlers
		
		public Result InitView(object key )
		{
			Result lr_Result = Result.Success;

			return lr_Result;
		}

		/// <summary>
		/// The aliases return the Cr-suffixed column names created in InitCollectionsAccountsGrid;
		/// changing one side without the other breaks the match.
		/// </summary>
		protected override string AccountKeyAlias
		{
			get { return "COLLACCOUNTKEYCr"; }
		}

		protected override string CycleAlias
		{
			get { return "COLLCycleCr"; }
		}

		protected override string RouteAlias
		{
			get { return "COLLROUTECr"; }
		}

		/// <summary>
		/// Replaces the grid id with grdCollectionsAccountsCr and clears the columns before
		/// rebuilding them. Single selection suits View Bills, which acts on exactly one row.
		/// </summary>
		public override Result InitializeToDoListGrid(
			Grid p_grid,
			IAccessUser p_user,
			StringDictionary p_parameters
			)
		{
			Result lr_Result = Result.Success;
			
			p_grid.ID = "grdCollectionsAccountsCr";
			p_grid.Columns.Clear();
			p_grid.MultiSelect = false;
			p_grid.CanSort = true;
      
			lr_Result = InitCollectionsAccountsGrid(p_grid);

			return lr_Result;
		}

		/// <summary>
		/// Uses the same columns, order, widths and formats as the manager list, with every name
		/// suffixed Cr, including the sort-provider names, the zoom column and the key column.
		/// Handlers read cells by these suffixed names.
		/// </summary>
		private Result InitCollectionsAccountsGrid(Grid gAccounts)
		{
			Result lr_Result = Result.Success;
			GridColumn gcCOLLACCOUNTKEYCr = new GridColumn("COLLACCOUNTKEYCr", "Account Key");
			gcCOLLACCOUNTKEYCr.DataType = DataType.Integer;
			gcCOLLACCOUNTKEYCr.Format = EditBox.TextFormats.Integer;
			gcCOLLACCOUNTKEYCr.HideAlways = true;
			gcCOLLACCOUNTKEYCr.ToolTip = "Account Key";
			gAccounts.Columns.Add(gcCOLLACCOUNTKEYCr);

			GridColumn gcCOLLAccountNumberCr = new GridColumn("COLLAccountNumberCr", "Account #");
			gcCOLLAccountNumberCr.DataType = DataType.String;
			gcCOLLAccountNumberCr.Width = new System.Web.UI.WebControls.Unit(175, System.Web.UI.WebControls.UnitType.Pixel);
			gcCOLLAccountNumberCr.Format = EditBox.TextFormats.Text;
			gcCOLLAccountNumberCr.ToolTip = "Customer Account";
			gcCOLLAccountNumberCr.ZoomAccessID = 36321;
			// The account zoom takes its value from the hidden COLLACCOUNTKEYCr cell of the same
			// row.
			gcCOLLAccountNumberCr.ZoomColumn = "COLLACCOUNTKEYCr";
			gcCOLLAccountNumberCr.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
			gcCOLLAccountNumberCr.SortProviderAs = "COLLECTIONACCOUNT.COLLAccountNumberCr";
			gAccounts.Columns.Add(gcCOLLAccountNumberCr);

			GridColumn gcCUSTDESCCr = new GridColumn("CUSTDESCCr", "Customer");
			gcCUSTDESCCr.DataType = DataType.String;
			gcCUSTDESCCr.Format = EditBox.TextFormats.Text;
			gcCUSTDESCCr.ToolTip = "Customer";
			gcCUSTDESCCr.SortProviderAs="COLLECTIONACCOUNT.CUSTDESCCr";
			gAccounts.Columns.Add(gcCUSTDESCCr);

			GridColumn gcCollectionsKeyCr = new GridColumn("CollectionsKeyCr", "Collections Key");
			gcCollectionsKeyCr.DataType = DataType.Integer;
			gcCollectionsKeyCr.Format = EditBox.TextFormats.Integer;
			gcCollectionsKeyCr.HideAlways = true;
			gAccounts.Columns.Add(gcCollectionsKeyCr);
			// CollectionsKeyCr becomes the row identity that SelectedKey reports in
			// OnClickViewCollectionsAccountBills.
			gAccounts.KeyColumn = "CollectionsKeyCr";

			GridColumn gcCollectionsDateCr = new GridColumn("CollectionsDateCr", "Collections Date");
			gcCollectionsDateCr.DataType = DataType.DateTime;
			gcCollectionsDateCr.Format = EditBox.TextFormats.ShortDate;
			gcCollectionsDateCr.ToolTip = "Collections Start Date";
			gcCollectionsDateCr.SortProviderAs = "COLLECTIONACCOUNT.CollectionsDateCr";
			gAccounts.Columns.Add(gcCollectionsDateCr);

			GridColumn gcLIENEXEMPTCr = new GridColumn("LIENEXEMPTCr", "Lien Exempt");
			gcLIENEXEMPTCr.DataType = DataType.String;
			gcLIENEXEMPTCr.Format = EditBox.TextFormats.Text;
			gcLIENEXEMPTCr.ToolTip = "Is Exempt from Lien";
			gcLIENEXEMPTCr.SortProviderAs = "COLLECTIONACCOUNT.LIENEXEMPTCr";
			gAccounts.Columns.Add(gcLIENEXEMPTCr);

			GridColumn gcDELINQUENCYLEVELCr = new GridColumn("DELINQUENCYLEVELCr", "Collections Level");
			gcDELINQUENCYLEVELCr.DataType = DataType.String;
			gcDELINQUENCYLEVELCr.Format = EditBox.TextFormats.Text;
			gcDELINQUENCYLEVELCr.ToolTip = "Collections Level";
			gcDELINQUENCYLEVELCr.SortProviderAs = "COLLECTIONACCOUNT.DELINQUENCYLEVELCr";
			gAccounts.Columns.Add(gcDELINQUENCYLEVELCr);

			GridColumn gcMilestoneEntryDateCr = new GridColumn("MilestoneEntryDateCr", "Milestone Entry Date");
			gcMilestoneEntryDateCr.DataType = DataType.DateTime;
			gcMilestoneEntryDateCr.Format = EditBox.TextFormats.ShortDate;
			gcMilestoneEntryDateCr.ToolTip = "Milestone Entry Date";
			gcMilestoneEntryDateCr.SortProviderAs = "COLLECTIONACCOUNT.MilestoneEntryDateCr";
			gAccounts.Columns.Add(gcMilestoneEntryDateCr);

			GridColumn gcMilestoneDueDateCr = new GridColumn("MilestoneDueDateCr", "Milestone Due Date");
			gcMilestoneDueDateCr.DataType = DataType.DateTime;
			gcMilestoneDueDateCr.Format = EditBox.TextFormats.ShortDate;
			gcMilestoneDueDateCr.ToolTip = "Milestone Due Date";
			gcMilestoneDueDateCr.SortProviderAs = "COLLECTIONACCOUNT.MilestoneDueDateCr";
			gAccounts.Columns.Add(gcMilestoneDueDateCr);

			GridColumn gcAgencyNameCr = new GridColumn("FullNameCr", "Collections Agency");
			gcAgencyNameCr.DataType = DataType.String;
			gcAgencyNameCr.Format = EditBox.TextFormats.Text;
			gcAgencyNameCr.ToolTip = "Collections Agency";
			gcAgencyNameCr.SortProviderAs = "COLLECTIONACCOUNT.FullNameCr";
			gAccounts.Columns.Add(gcAgencyNameCr);

			GridColumn gcCreditOfficerCr = new GridColumn("COLLECTIONSCREDITOFFICERCr", "Credit Officer");
			gcCreditOfficerCr.DataType = DataType.String;
			gcCreditOfficerCr.Format = EditBox.TextFormats.Text;
			gcCreditOfficerCr.ToolTip = "Credit Officer";
			gcCreditOfficerCr.SortProviderAs = "COLLECTIONACCOUNT.COLLECTIONSCREDITOFFICERCr";
			gAccounts.Columns.Add(gcCreditOfficerCr);

			GridColumn gcCollectionsManagerCr = new GridColumn("CollectionsManagerCr", "Collections Manager");
			gcCollectionsManagerCr.DataType = DataType.String;
			gcCollectionsManagerCr.Format = EditBox.TextFormats.Text;
			gcCollectionsManagerCr.ToolTip = "Collections manager";
			gcCollectionsManagerCr.SortProviderAs = "COLLECTIONACCOUNT.CollectionsManagerCr";
			gAccounts.Columns.Add(gcCollectionsManagerCr);

			GridColumn gcCollBalanceCr = new GridColumn("COLLBALANCECr", "Collections Balance");
			gcCollBalanceCr.DataType = DataType.Money;
			gcCollBalanceCr.Format = EditBox.TextFormats.Currency;
			gcCollBalanceCr.DecimalPlaces = 2;
			gcCollBalanceCr.ToolTip = "Collections Balance";
			gcCollBalanceCr.SortProviderAs = "COLLECTIONACCOUNT.COLLBALANCECr";
			gAccounts.Columns.Add(gcCollBalanceCr);

			// Cycle and route columns are added only when CanShowRoutesAndCycles is true, and they
			// sort by name; their names match CycleAlias and RouteAlias.
			if (this.CanShowRoutesAndCycles)
			{
				GridColumn gcCycleCr = new GridColumn("COLLCycleCr", "Cycle");
				gcCycleCr.DataType = DataType.String;
				gcCycleCr.Format = EditBox.TextFormats.Text;
				gcCycleCr.Width = new System.Web.UI.WebControls.Unit(70, System.Web.UI.WebControls.UnitType.Pixel);
				gcCycleCr.HideAlways = false;
				gcCycleCr.ToolTip = "Cycle";
				gcCycleCr.SortMethod = GridColumnSortMethod.ByName;
				gAccounts.Columns.Add(gcCycleCr);

				GridColumn gcRouteCr = new GridColumn("COLLROUTECr", "Route");
				gcRouteCr.DataType = DataType.String;
				gcRouteCr.Format = EditBox.TextFormats.Text;
				gcRouteCr.Width = new System.Web.UI.WebControls.Unit(70, System.Web.UI.WebControls.UnitType.Pixel);
				gcRouteCr.HideAlways = false;
				gcRouteCr.ToolTip = "Route";
				gcRouteCr.SortMethod = GridColumnSortMethod.ByName;
				gAccounts.Columns.Add(gcRouteCr);
			}

			GridColumn gcAddressCr = new GridColumn("CollAddressCr", "Service Address");
			gcAddressCr.DataType = DataType.String;
			gcAddressCr.Width = new System.Web.UI.WebControls.Unit(200, System.Web.UI.WebControls.UnitType.Pixel);
			gcAddressCr.Format = EditBox.TextFormats.Text;
			gcAddressCr.HideAlways = false;
			gcAddressCr.ToolTip = "Service Address";
			gcAddressCr.SortProviderAs = "COLLECTIONACCOUNT.CollAddressCr";
			gAccounts.Columns.Add(gcAddressCr);

			// The grid starts sorted by account number, descending.
			gAccounts.SortColumn     = "COLLAccountNumberCr";
			gAccounts.SortAscending  = false;

			// Loads data once the columns exist, with the first flag true and the second false;
			// the Refresh handler sets both to true.
			lr_Result += PopulateGrid(true, false, gAccounts);

			return lr_Result;
		}

		/// <summary>
		/// No access check here: View Bills and Refresh are added for every user, each bound by
		/// string to a handler method below.
		/// </summary>
		public override Result PopulateToDoListActionCommands(MenuCommandCollection p_commands)
		{           
			Result lr_Result = Result.Success;

			p_commands.Add(new MenuCommand("View Bills", "OnClickViewCollectionsAccountBills"));
			p_commands.Add(new MenuCommand("Refresh", "OnClickRefreshAccounts"));

			return lr_Result;
		}

		/// <summary>
		/// Reloads from the given state with the first flag true, as on the initial load; the other
		/// arguments are not read.
		/// </summary>
		public override Result UpdateToDoListGrid(
			string p_gridId,
			GridState p_gsState,
			IAccessUser p_user,
			StringDictionary p_parameters
			)
		{
			return PopulateGrid(true, false, p_gsState);
		}

		/// <summary>
		/// Checks the grid id first, then looks up the state and reloads with both flags true; the
		/// lookup result and the load result are added together. A null or empty id gives a
		/// FAILEDOperation result and no reload.
		/// </summary>
		public Result OnClickRefreshAccounts(string sGridId)
		{
			Result lr_Result = Result.Success;

			if (sGridId != null && sGridId.Length > 0)
			{
				GridState gsGridState = null;
				lr_Result = GetGridState(sGridId, out gsGridState);
				lr_Result += PopulateGrid(true, true, gsGridState);
			}
			else
			{
				lr_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "FAILED to retrieve GridId in OnClickRefreshAccounts().");
			}

			return lr_Result;
		}

		/// <summary>
		/// Needs a selected key and exactly one selected row; if either check fails, the
		/// AccountNotSelected message is shown. The row's COLLACCOUNTKEYCr and CollectionsKeyCr
		/// values go, in that order, to the bills applet, with no close callback.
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
					// A null SelectedKey is treated as no selection.
					object objSelectedKey = gsGridState.SelectedKey;
					if (objSelectedKey != null)
					{
						if (gsGridState.SelectedRows.Count == 1)
						{
							int iAccountKeyCr = Converter.CastToInt(gsGridState.SelectedRows[0].Cells["COLLACCOUNTKEYCr"].Value);
							int iCollectionKeyCr = Converter.CastToInt(gsGridState.SelectedRows[0].Cells["CollectionsKeyCr"].Value);
							
							lr_Result += this.CallChildApplet(CreditOfficerToDoListApplet.m_COLLECTIONSACCOUNTBILLSMoniker, null,
								new object[] { iAccountKeyCr, iCollectionKeyCr });
						}
						else
						{
							lr_Result += DisplayMessage("AccountNotSelected");
						}
					}
					else
					{
						lr_Result += DisplayMessage("AccountNotSelected");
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
		/// Uses the message id as the default text, which LoadLocalString may replace when
		/// ServerApplication.Strings exists. A failed lookup or an empty text opens no message box.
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

			// A null control value gives a critical NOTFOUNDControl result; a value that is not a
			// GridState leaves the state null while the result stays Success.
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
