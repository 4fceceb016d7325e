/*
 * Shows, in a modal window, the bills of one account that have line items currently assigned to
 * one collections record, with the line items of the selected bill beneath them. InitView saves
 * the account and collections keys to state and opens the page. InitialLoad reads the keys back
 * and builds a bill summary table from a SQL query plus per-bill component loads. It then fills
 * the bills grid, loads the first bill's line items and selects that bill. OnSelectCollectionsBill
 * reloads the line-item grid when another bill is picked, and CleanUpStateSettings removes both
 * keys; each step adds its Result to a running result that is returned.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

#endregion

namespace Welririx.Billing
{
	public class CollectionsAccountBillsApplet: ChildVisualApplet
	{
		#region Private Constants

        private const string m_COLLECTIONSACCOUNTBILLS_PageTitle = "Collections Account Bills";
        
        // Page Handles
		private const string m_COLLECTIONSACCOUNTBILLSPage = "CollectionsAccountBills.aspx";

		// Control Ids
        private const string m_COLLECTIONSACCOUNTBILLSGrid = "grdCollectionsAccountBills";
		/// <summary>
		/// Grid ids are looked up by FindControl during the first load and through GetGridState on
		/// later selections.
		/// </summary>
		private const string m_COLLECTIONSLINEITEMSGrid = "grdCollectionsLineItems";

		// Component Monikers
		private const string m_LINEITEMMoniker = "Welririx.Billing.LineItem";
		/// <summary>
		/// Monikers passed to NewComponent; the component returned is cast with "as" to the
		/// matching interface, and a null cast is handled as a missing component.
		/// </summary>
		private const string m_BILL_Moniker = "Welririx.Billing.Bill";
		private const string m_LINEITEMSMoniker = "Welririx.Billing.LineItemCollection";
        private const string m_DEPOSITTRANSACTIONS_Moniker = "Welririx.Billing.DepositTransactionCollection";
		private const string m_ACCOUNTTRANSACTIONS_Moniker = "Welririx.Billing.AccountTransactionCollection";

		// View State
		private const string m_SVAccountKey = "AccountKey";
		/// <summary>
		/// State keys are written by InitView, read by InitialLoad and OnSelectCollectionsBill, and
		/// cleared by CleanUpStateSettings.
		/// </summary>
		private const string m_SVCollectionsKey = "CollectionsKey";

        // Width
        private const int m_WIDTHPage = 808;

        // Height
        private const int m_HEIGHTPage = 780;

		#endregion Private Constants

		#region Custom Enums

		#region ResultCodesApplet
		/// <summary>
		/// Result Codes
		/// 3 - ResultCodesApplet.FAILEDOperation
		/// </summary>
		public struct ResultCodesApplet
		{
            /// <summary>
            /// These values go into the code argument of Result.
            /// </summary>
            public const long FAILEDLoad = 1;
            /// <summary>
            /// NOTFOUNDControl marks absent grids, FAILEDOperation marks missing state keys and
            /// query errors, NULLComponent marks a line-item collection that cannot be created, and
            /// FAILEDLoad marks a line-item component that cannot be created.
            /// </summary>
            public const long NOTFOUNDControl = 2;
			public const long FAILEDOperation = 3;
			public const long NULLComponent = 4;
		}
		#endregion

		#endregion

        #region Protected Properties

        /// <summary>
        /// PageUrl
        /// </summary>
        /// <!-- SUMMARY: Based Visual Applet overridden property. This is the page url. Used for 
        /// loading. -->
        protected override string PageUrl
        {
            // InitView opens this URL as the modal window; it is PagePath followed by the page
            // name.
            get { return PagePath + "/" + m_COLLECTIONSACCOUNTBILLSPage; }
        }

        #endregion

        #region Protected Methods

        #region SetDefaultValues()
        /// <summary>
        /// SetDefaultValues
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            // Adds nothing of its own; the base result replaces the initial Success.
            Result result = Result.Success;
            result = base.SetDefaultValues();
            return result;
        }
        #endregion

        #region CleanUpStateSettings
        /// <summary>
        /// CleanUpStateSettings
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Removes both keys InitView saved, after the base cleanup has run.
            base.CleanUpStateSettings();
            ClearStateValue(m_SVAccountKey);
            ClearStateValue(m_SVCollectionsKey);
        }
        #endregion

        #endregion

        #region Public Methods

        #region InitView
        /// <summary>
        /// Opens the Collections Account Bills window.
        /// </summary>
        /// <param name="p_iAccountKey">integer</param>
        /// <param name="p_iCollectionskey">integer</param>
        /// <returns>Result</returns>
        public Result InitView(int p_iAccountKey, int p_iCollectionskey)
        {
            Result result = Result.Success;

            // The keys must be in state before the window opens, because InitialLoad reads them
            // back and reports FAILEDOperation for either one that is absent.
            SaveStateValue(m_SVAccountKey, p_iAccountKey);
            SaveStateValue(m_SVCollectionsKey, p_iCollectionskey);

            // Opens the page at the fixed width, height and title; InitView returns this call's
            // result.
            result = OpenModalWindow(PageUrl, m_WIDTHPage, m_HEIGHTPage, m_COLLECTIONSACCOUNTBILLS_PageTitle);

            return result;
        }
        #endregion

        #region InitialLoad
        /// <summary>
        /// InitialLoad
        /// </summary>
        /// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // State keys are read only when the base load succeeded; otherwise its result is
            // returned unchanged.
            result = base.InitialLoad();

            if ( result.IsSuccess )
            {
                object svAK = GetStateValue(m_SVAccountKey);
                if ( svAK != null )
                {
                    int iAK = Core.Converter.CastToInt(svAK);

                    object svCK = GetStateValue(m_SVCollectionsKey);
                    if ( svCK != null )
                    {
                        int iCK = Core.Converter.CastToInt(svCK);

                        DataTable dtCollectionsAccountBills = null;
                        // The out table is always a non-null DataTable, so the row count below can
                        // be read after this call.
                        result += GetCollectionsAccountBills(iAK, iCK, out dtCollectionsAccountBills);

                        // Any failure so far, or a row count not above NullDefault.IntDefault,
                        // falls to the else branch, which shows the AccountOutOfCollection message
                        // and closes the window.
                        if ( result.IsSuccess && dtCollectionsAccountBills.Rows.Count > Core.Business.NullDefault.IntDefault )
                        {
                            Grid grdCollectionsAccountBills = FindControl(m_COLLECTIONSACCOUNTBILLSGrid) as Grid;
                            if ( grdCollectionsAccountBills != null )
                            {
                                result += grdCollectionsAccountBills.AddData(dtCollectionsAccountBills);
                                if ( result.IsSuccess )
                                {
                                    // Row zero holds the highest bill key in the table, because
                                    // the bills query sorts by bill key descending and rows are
                                    // appended in that order; with bills 105 and 98, the line
                                    // items of bill 105 load first.
                                    int iBillKey = Core.Converter.CastToInt(dtCollectionsAccountBills.Rows[0][0]);
                                    // true sends the rows to the line-item Grid control found by
                                    // FindControl rather than through its grid state.
                                    result += LoadCollectionsLineItems(iBillKey, iCK, true);

                                    if ( result.IsSuccess )
                                    {
                                        // Marks the same bill row as selected, so the highlighted
                                        // bill matches the line items just loaded.
                                        result += grdCollectionsAccountBills.State.SelectRowByKey(iBillKey, true);
                                    }
                                }
                            }
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                    "Grid Control " + m_COLLECTIONSACCOUNTBILLSGrid + " NOT FOUND in InitialLoad.");
                            }
                        }
                        else
                        {
                            result += DisplayMessage("AccountOutOfCollection");
                            result += CloseWindow();
                        }
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                            "FAILED to get CollectionKey value from session in InitialLoad.");
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                        "FAILED to get AccountKey value from session in InitialLoad.");
                }
            }
            return result;
        }
        #endregion

        #region OnSelectCollectionsBill
        /// <summary>
        /// OnSelectCollectionsBill
        /// </summary>
        /// <returns></returns>
        public Result OnSelectCollectionsBill()
        {
            // Reloads the line-item grid for the bill the user selected; with no selected row, or
            // no collections key in state, it returns GetGridState's result and loads nothing.
            Result result = Result.Success;

            GridState grdState;
            result = GetGridState(m_COLLECTIONSACCOUNTBILLSGrid, out grdState);
            if ( result.IsSuccess && grdState.SelectedRows.Count > 0 )
            {
                object svCK = GetStateValue(m_SVCollectionsKey);
                if ( svCK != null )
                {
                    int iCK = Core.Converter.CastToInt(svCK);
                    // Cell 0 of the first selected row is gcBillKey; false routes the new rows
                    // through the line-item grid state instead of the Grid control.
                    result += LoadCollectionsLineItems(Core.Converter.CastToInt(grdState.SelectedRows[0].Cells[0].Value), iCK, false);
                }
            }
            return result;
        }
        #endregion

        #region GetCollectionsAccountBills
        /// <summary>
        /// GetCollectionsAccountBills
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_iCollectionsKey"></param>
        /// <param name="p_dtCollectionsAccountBills"></param>
        /// <returns></returns>
        private Result GetCollectionsAccountBills(int p_iAccountKey, int p_iCollectionsKey, out DataTable p_dtCollectionsAccountBills)
        {
            // Builds the bill summary table: each line item returned by GetCollectionsBills is
            // loaded, and each distinct bill behind a loaded line item is loaded once to compute
            // principal, penalty, other and unpaid totals. The out table has no columns when the
            // account key is not above 1, and has columns but no rows when nothing qualifies.
            Result result = Result.Success;

            DataTable dtCollectionsAccountBills = new DataTable();

            DataTable dtBillsUnderCollections = null;

            if ( p_iAccountKey > 1 )
            {
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcBillKey", typeof(int)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcBillType", typeof(string)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcDueDate", typeof(DateTime)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcPrincipal", typeof(decimal)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcPenalty", typeof(decimal)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcOther", typeof(decimal)));
                dtCollectionsAccountBills.Columns.Add(new DataColumn("gcTotalUnpaid", typeof(decimal)));
                

                // If this collection component cannot be created, no bills are queried and a
                // NULLComponent result is returned with the empty table.
                ILineItemCollection oLineItems = NewComponent(m_LINEITEMSMoniker, CurrentUser) as ILineItemCollection;
                if ( oLineItems != null )
                {
                    // Rows come back one per line item, so a bill with three qualifying line items
                    // appears three times; the columns read here are line item key, bill key, bill
                    // type and due date, in that order.
                    result += GetCollectionsBills(p_iAccountKey, p_iCollectionsKey,out dtBillsUnderCollections);
               
                    if ( result.IsSuccess )
                    {
                        int iLBillKey = Core.Business.NullDefault.IntDefault;

                        if ( dtBillsUnderCollections.Rows.Count > 0 )
                        {
                            iLBillKey = Core.Converter.CastToInt(dtBillsUnderCollections.Rows[0][1]);
                            
                            ILineItem oLineItem = NewComponent(m_LINEITEMMoniker, CurrentUser) as ILineItem;

                            if ( oLineItem != null )
                            {
                                // One ILineItem and one IBill are reused across all iterations,
                                // which is why each is cleared before its key is set.
                                IBill oBill = NewComponent(m_BILL_Moniker, CurrentUser) as IBill;
                                if ( oBill != null )
                                {
                                    for ( int i = 0; i < dtBillsUnderCollections.Rows.Count; i ++ )
                                    {
                                        // Clearing first keeps the previous row's values from
                                        // carrying into this load.
                                        result += oLineItem.Clear();
                                        oLineItem.LineItemKey = Core.Converter.CastToLong(dtBillsUnderCollections.Rows[i][0]);

                                        // Now load the lineitem given its key; each is judged by its own load.
                                        Result resultLineItem = oLineItem.LoadByKey();
                                        result += resultLineItem;

                                        // A line item that loads without data is skipped, so its
                                        // bill is listed only if another of its line items loads.
                                        if ( resultLineItem.IsSuccess && !resultLineItem.IsNoDataFound )
                                        {
                                            iLBillKey = Core.Converter.CastToInt(dtBillsUnderCollections.Rows[i][1]);
                                            // Deduplicates by bill: the filter reads, for example,
                                            // gcBillKey = 105, and a match means an earlier line
                                            // item already added this bill's row.
                                            DataRow[] dtrGetBillKey = dtCollectionsAccountBills.Select("gcBillKey = " + iLBillKey);
                                            if ( dtrGetBillKey.Length <= 0 )
                                            {
                                                // The bill's own load decides its row; a failure
                                                // from an earlier iteration is kept in result.
                                                Result resultBill = LoadBill(oBill, iLBillKey);
                                                result += resultBill;

                                                // Principal and penalty totals each add the base
                                                // amount, its adjustment and its payment as the bill
                                                // reports them.
                                                decimal dTotalPri = oBill.Principal + oBill.PRAdjustment + oBill.PRPayment;
                                                decimal dTotalPen = oBill.Penalty + oBill.PEAdjustment + oBill.PEPayment;
                                                // Get the total unpaid amount - will not include transfer amounts
                                                decimal dTotalUnpa = Math.Round(oBill.CurrentUnpaidAmount(false), 2);
                                                // Worked example: if the principal figures sum to
                                                // 60, the penalty figures to 5, and the unpaid
                                                // amount rounds to 72.35, then Other is 72.35 - 60 -
                                                // 5 = 7.35, so the three columns add up to Total
                                                // Unpaid.
                                                decimal dTotOtherAmt = dTotalUnpa - dTotalPri - dTotalPen;

                                                // Only a bill whose own load succeeded gets a row;
                                                // bill key, type and due date come from query
                                                // columns 1 to 3, and the totals come from the
                                                // loaded bill.
                                                if ( resultBill.IsSuccess )
                                                {
                                                    dtCollectionsAccountBills.Rows.Add(new object[] { dtBillsUnderCollections.Rows[i][1], dtBillsUnderCollections.Rows[i][2], dtBillsUnderCollections.Rows[i][3], dTotalPri, dTotalPen, dTotOtherAmt, dTotalUnpa});
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the reusable line-item component cannot be created,
                                // so no bills are examined.
                                result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                    "LineItem component load FAILED in GetCollectionsAccountBills.");
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "LineItems component is NULL in GetCollectionsAccountBills.");
                }
            }
            p_dtCollectionsAccountBills = dtCollectionsAccountBills;
            return result;
        }
        #endregion

        #region GetCollectionsBills
        /// <summary>
        /// GetCollectionsBills
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_iCollectionsKey"></param>
        /// <param name="p_dtBillsUnderCollections"></param>
        /// <returns></returns>
        private Result GetCollectionsBills(int p_iAccountKey, int p_iCollectionsKey,out DataTable p_dtBillsUnderCollections)
        {
            // Returns one row per line item of the account whose most recent pending-state record,
            // the one with the largest pending-state key for that line item, carries the given
            // collections key. A line item with pending-state rows 10 (collections 3) and 12
            // (collections 5) is returned for collections 5 only. Rows are ordered by bill key
            // descending.
            Result result = Result.Success;
            DataSet ds = new DataSet();
            try
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                s.Append(" SELECT LINEITEM.LINEITEMKEY, LINEITEM.BILLKEY, BILLTYPE.BILLTYPE, BILL.DUEDATE, BILL.PRINCIPALTOTALAMOUNT,BILL.PENAMT, BILL.LIENAMT, BILL.DLNQAMT ");
                s.Append(" FROM Billing.BILL BILL, Billing.LINEITEM LINEITEM, Billing.BILLTYPE BILLTYPE ");
                s.Append(" WHERE LINEITEM.BILLKEY = BILL.BILLKEY ");
                s.Append(" AND BILL.BILLTYPEKEY = BILLTYPE.BILLTYPEKEY  ");
                s.Append(" AND BILL.ACCOUNTKEY=" + Core.Converter.CastToString(p_iAccountKey));
                s.Append(" AND LINEITEM.LINEITEMKEY IN ( SELECT LINEITEMKEY FROM BILLING.LINEITEMPENDINGSTATES LIPendingState ");
                s.Append(" WHERE LIPendingState.LINEITEMPENDINGSTATESKEY =( SELECT MAX(LINEITEMPENDINGSTATESKEY) FROM BILLING.LINEITEMPENDINGSTATES LPS WHERE LPS.LINEITEMKEY = LIPendingState.LINEITEMKEY )");
                s.Append(" AND LIPendingState.COLLECTIONSKEY=" + Core.Converter.CastToString(p_iCollectionsKey)+")");
                s.Append(" ORDER BY BILL.BILLKEY DESC");

                result += ExecuteQuery(s.ToString(), CurrentUser, ref ds);
            }
            catch (Exception exp)
            {
                // An exception while building or running the query becomes an error Result
                // carrying its message, and ds stays the empty DataSet.
                result += new Result(this, 2432998L, ResultSeverity.Error, exp.Message);
            }

            // A DataSet with no tables yields null for the out table rather than an empty table.
            p_dtBillsUnderCollections = (ds != null && ds.Tables.Count > 0) ? ds.Tables[0] : null;
            return result;
        }
        #endregion

        #region GetCollectionsLineItems
        /// <summary>
        /// GetCollectionsLineItems
        /// </summary>
        /// <param name="p_iBillKey"></param>
        /// <param name="p_iCollectionsKey"></param>
        /// <param name="p_dtCollectionsLineItems"></param>
        /// <returns></returns>
        private Result GetCollectionsLineItems(int p_iBillKey, int p_iCollectionsKey,out DataTable p_dtCollectionsLineItems)
        {
            // Uses the same latest-pending-state filter as GetCollectionsBills, narrowed to one
            // bill. The service code comes from the account service's options, and the name, type
            // and description come from the line-item setup. Columns are line item key, line item,
            // type, code, description and amount, ordered by line item key ascending.
            Result result = Result.Success;
            DataSet ds = new DataSet();
            try
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                s.Append(" SELECT LINEITEM.LINEITEMKEY, D.LINEITEM, D.LINEITEMTYPE, C.Code, D.DESCRIPTION, LINEITEM.LINEITEMAMT");
            	s.Append(" FROM Billing.LINEITEM LINEITEM ");
                s.Append("    Inner Join billing.accountservice B on LINEITEM.accountserviceKey=B.AccountServicekey ");
                s.Append("    Inner Join Billing.ServiceOptions C on B.ServiceOptionsKey = C.ServiceOptionsKey  ");
                s.Append("    Inner Join Billing.LINEITEMSETUP D on  LINEITEM.LINEITEMSETUPKEY = D.LINEITEMSETUPKEY ");
                s.Append(" WHERE  ");
                s.Append(" LINEITEM.LINEITEMKEY IN ( SELECT LINEITEMKEY FROM BILLING.LINEITEMPENDINGSTATES LIPendingState ");
                s.Append(" WHERE LIPendingState.LINEITEMPENDINGSTATESKEY =( SELECT MAX(LINEITEMPENDINGSTATESKEY) FROM BILLING.LINEITEMPENDINGSTATES LPS WHERE LPS.LINEITEMKEY = LIPendingState.LINEITEMKEY )");
                s.Append(" AND LIPendingState.COLLECTIONSKEY=" + Core.Converter.CastToString(p_iCollectionsKey)+")");
                s.Append(" AND LINEITEM.BILLKEY=" + Core.Converter.CastToString(p_iBillKey));
                s.Append(" ORDER BY LINEITEM.LINEITEMKEY ASC");

                result += ExecuteQuery(s.ToString(), CurrentUser, ref ds);
            }
            catch (Exception exp)
            {
                result += new Result(this, 2432998L, ResultSeverity.Error, exp.Message);
            }

            p_dtCollectionsLineItems = (ds != null && ds.Tables.Count > 0) ? ds.Tables[0] : null;
            return result;
        }
        #endregion

        /// <summary>
        /// LoadBill
        /// </summary>
        /// <param name="p_objBill">Bill Collection Object.</param>
		/// <param name="p_iBillKey">Bill Key to be looked.</param>
        /// <returns>Result</returns>
        private Result LoadBill(IBill p_objBill,int p_iBillKey)
        {
            // Loads p_objBill in place for p_iBillKey by clearing it, setting the key, loading it
            // and then splitting its line items with GetLineItems. Each step runs only while the
            // running result reports success, and the caller reads the totals straight from the
            // same object.
            Result result = Result.Success;
            ArrayList arrAccountTranLineItemKey = new ArrayList();
            ArrayList arrDepositTranLineItemKey = new ArrayList();
            // Clear the IBill Interface object
            result += ClearBill(p_objBill);
            if(result.IsSuccess)
            {
                p_objBill.BillKey = p_iBillKey;
                result += p_objBill.LoadByKey();

                if(result.IsSuccess)
                {
				    result += GetLineItems(p_objBill, out arrAccountTranLineItemKey, out arrDepositTranLineItemKey);
                }
            }
            return result;
        }

        /// <summary>
        /// GetLineItems
        /// </summary>
        /// <param name="p_objBill"></param>
        /// <param name="p_arrAccountTranLineItemKey"></param>
        /// <param name="p_arrDepositTranLineItemKey"></param>
        /// <returns></returns>
		private Result GetLineItems(IBill p_objBill, out ArrayList p_arrAccountTranLineItemKey, out ArrayList p_arrDepositTranLineItemKey)
        {
            // Sorts the bill's line-item keys into two lists: the four deposit type indicators go
            // to the deposit list and every other type goes to the account list. It adds no
            // failure of its own.
            Result result = Result.Success;
            p_arrDepositTranLineItemKey = new ArrayList();
            p_arrAccountTranLineItemKey = new ArrayList();

            foreach(ILineItem oLineItem in p_objBill.LineItems)
            {
                if ( oLineItem.LineItemSetup.TypeIndicator == LineItemSetupTypeIndicator.DepositPayment
                   || oLineItem.LineItemSetup.TypeIndicator == LineItemSetupTypeIndicator.DepositCredit
                   || oLineItem.LineItemSetup.TypeIndicator == LineItemSetupTypeIndicator.InterestOnDeposit
                   || oLineItem.LineItemSetup.TypeIndicator == LineItemSetupTypeIndicator.DepositRefund )
                {
                    p_arrDepositTranLineItemKey.Add(oLineItem.LineItemKey);
                }
                else
                {
                    p_arrAccountTranLineItemKey.Add(oLineItem.LineItemKey);
                }
            }
			return result;
		}

        private Result ExecuteQuery(string p_sSqlQuery, IAccessUser p_objUser, ref DataSet p_SPReturn)
        {
            // Runs SQL through the user's data provider, filling p_SPReturn by reference. A query
            // of one character or fewer is rejected without running, and a failed run adds a
            // second error carrying the SQL text. An exception, including the one a null query
            // raises on Length, becomes a FAILEDOperation result.
            Result result = Result.Success;
            try
            {
                if(p_sSqlQuery.Length > 1)
                {
                    result += Core.DataServices.ExecSQL(p_objUser.GetProvider(), p_sSqlQuery, null, ref p_SPReturn);
                    if(!result.IsSuccess)
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                            "SQL query failed in ExecuteQuery(). SQL Query=" + p_sSqlQuery);
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
                        "SQL query is null or not defined ExecuteQuery(). SQL Query=" + p_sSqlQuery);
                }
            }
            catch(Exception exp)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
                    "Exception occurred in ExecuteQuery:" + exp.ToString() + " SQL Query=" + p_sSqlQuery, exp);
            }
            return result;
        }

        private Result GetGridState(string p_sGridId, out GridState p_gsGridState)
        {
            // Fetches a grid's state through GetControlValueContaining; a null control value gives
            // a NOTFOUNDControl error and a null out parameter.
            Result result = Result.Success;
            GridState gsGridState = null;

            // Find Grid Control in PageController
            object objGridState = GetControlValueContaining(p_sGridId);
            if ( objGridState != null )
            {
                gsGridState = objGridState as GridState;
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                        "Control " + p_sGridId + " NOT FOUND in GetGridState.");
            }

            p_gsGridState = gsGridState;

            return result;
        }
        private Result LoadCollectionsLineItems(int p_iBillKey, int p_iCollectionsKey, bool p_bInitialLoad)
        {
            // Builds the nine-column line-item table for one bill and pushes it to the line-item
            // grid. Each query row becomes one table row: the first five query columns are copied,
            // and the four amount columns come from loading that line item as a component.
            Result result = Result.Success;
            DataTable dtCollectionsLineItems = new DataTable();

            dtCollectionsLineItems.Columns.Add(new DataColumn("gcLineItemKey", typeof(long)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcLineItem", typeof(string)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcType", typeof(string)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcService", typeof(string)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcDescription", typeof(string)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcAmount", typeof(decimal)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcLiPenalty", typeof(decimal)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcLiOther", typeof(decimal)));
            dtCollectionsLineItems.Columns.Add(new DataColumn("gcLiUnPaid", typeof(decimal)));

            DataTable dtLineItems;
            result = GetCollectionsLineItems(p_iBillKey, p_iCollectionsKey, out dtLineItems);

            if(result.IsSuccess && dtLineItems != null)
            {
                foreach ( DataRow dr in dtLineItems.Rows )
                {
                    long lLineItemKey = Core.Converter.CastToLong(dr["LINEITEMKEY"]);

                    ILineItem oLineItem = Core.ServerApplication.NewComponent<ILineItem>();
                    oLineItem.LineItemKey = lLineItemKey;
                    // Each row creates and loads its own ILineItem, so a bill with 20 line items
                    // makes 20 loads.
                    result += oLineItem.LoadByKey();

                    // The gcAmount column is filled with this principal total; the query's
                    // LINEITEMAMT column is not copied.
                    decimal dPriTotal = oLineItem.Principal + oLineItem.PRAdjustment + oLineItem.PRPayment;
                    decimal dPenTotal = oLineItem.Penalty + oLineItem.PEAdjustment + oLineItem.PEPayment;
                    // Get the total unpaid amount - will not include transfer amounts
                    decimal dUnpaTotal = Math.Round(oLineItem.Unpaid, 2);
                    // Other is what remains of the rounded unpaid amount after principal and
                    // penalty, computed as for bills.
                    decimal dOthTotal = dUnpaTotal - dPriTotal - dPenTotal;

                    dtCollectionsLineItems.Rows.Add(new object[] { dr[0], dr[1], dr[2], dr[3], dr[4], dPriTotal, dPenTotal, dOthTotal, dUnpaTotal });
                }
            }

            if ( result.IsSuccess )
            {
                // On the first load the rows go to the Grid control found by FindControl; on a
                // selection they go to the grid state returned by GetGridState.
                if (p_bInitialLoad)
                {
                    Grid grdCollectionsLineItems = FindControl(m_COLLECTIONSLINEITEMSGrid) as Grid;
                    if ( grdCollectionsLineItems != null )
                    {
                        result += grdCollectionsLineItems.AddData(dtCollectionsLineItems);
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                            "Grid Control " + m_COLLECTIONSLINEITEMSGrid + " NOT FOUND in LoadCollectionsLineItems.");
                    }
                }
                else
                {
                    GridState grdState;
                    result += GetGridState(m_COLLECTIONSLINEITEMSGrid, out grdState);
                    if ( result.IsSuccess)
                    {
                        result += grdState.AddData(dtCollectionsLineItems);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Method created to clear Bill object in each loop
        /// </summary>
        /// <param name="p_objBill">Bill Collection Object.</param>
        /// <returns>Result</returns>
        private Result ClearBill(IBill p_objBill)
        {
            // Every bill load starts from the object cleared here.
            Result result = Result.Success;
            result += p_objBill.Clear();

            return result;
        }

        /// <summary>
        /// DisplayMessage
        /// </summary>
        /// <param name="p_sMsgID"></param>
        /// <returns></returns>
        private Result DisplayMessage(string p_sMsgID)
        {
            // When no string table is available, the message id itself is used as the text.
            // Otherwise LoadLocalString replaces sText, and nothing is shown if that lookup fails
            // or leaves the text null or empty.
            Result result = Result.Success;
            string sText = p_sMsgID;
            if ( ServerApplication.Strings != null )
            {
                result = ServerApplication.Strings.LoadLocalString(ref sText, this, p_sMsgID);
            }

            if ( result.IsSuccess && sText != null && sText.Length > 0 )
            {
                result += OpenMessageBox(sText, CmdShowMessageBox.MessageBoxType.Information);
            }
            return result;
        }

        #endregion
	}
}
