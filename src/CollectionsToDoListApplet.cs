/*
 * Base for collections to-do lists that fill a grid with the current employee's collections
 * accounts, loaded into a free-form pager. PopulateGrid picks the view, loads the accounts, hooks
 * lazy paging through the grid state's record-selection delegate and pushes the first data to the
 * grid. That first push and every later page go through PopulateCollectionGrid, which adds cycle
 * and route values when both required licenses are held. Subclasses supply grid setup, commands
 * and the column aliases for account key, cycle and route.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Collections.Specialized;
using Welririx.UI;
using Welririx.Core.Prefs;
using Welririx.Core.AccessControl;
using System.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Billing
{
    public abstract class CollectionsToDoListApplet : VisualApplet, IToDoList
    {

        #region abstract methods

        public abstract Result InitializeToDoListGrid(Grid oGrid, Core.AccessControl.IAccessUser oUser
            , StringDictionary oParameters);
        public abstract Result UpdateToDoListGrid(string sGridId
            , Welririx.UI.Web.Controls.GridState oGridState, Core.AccessControl.IAccessUser oUser
            , StringDictionary oParameters);
        public abstract Result PopulateToDoListActionCommands(Welririx.UI.Web.Controls.MenuCommandCollection oCommands);

        /// <summary>
        /// Column names in the pager's rows: PopulateCollectionGrid reads the account key through
        /// the first alias and writes cycle and route through the other two.
        /// </summary>
        protected abstract string AccountKeyAlias { get; }
        protected abstract string CycleAlias { get; }
        protected abstract string RouteAlias { get; }

        #endregion

        #region properties

        /// <summary>
        /// Cycle and route columns are filled only when the user holds both named server licenses.
        /// </summary>
        protected bool CanShowRoutesAndCycles
        {
            get
            {
                // only if they all have the right licenses
                return CurrentUser.HasPurchasedServerLicense("Utility Billing")
                    && CurrentUser.HasPurchasedServerLicense("Water Meter Management");
            }
        }
        
        #endregion

        #region CollectionsToDoList Event Handlers
        #region OnValidate
        /// <summary>
        /// OnValidate
        /// </summary>
        /// <returns></returns>
        public Result OnValidate()
        {
            // Adds no checks and always returns Success.
            Result result = Result.Success;
            
            return result;
        }
        #endregion
        #endregion

        /// <summary>
        /// PopulateGrid for the collections manager and credit officer lists
        /// </summary>
        /// <returns></returns>
        protected Result PopulateGrid(bool isCollectionsOfficerView, bool refresh, object grid)
        {
            // grid may be a Grid control, a GridState or null; with null the accounts are still
            // loaded and given cycles and routes, but they are shown nowhere.
            Result result = Result.Success;

            FreeFormPager FFPAccounts = new FreeFormPager();

            IAccountCollection oAccountCollection = NewComponent<IAccountCollection>();

            try
            {


                GridState oGridState = null;
                if (grid != null)
                {
                    if (grid is Grid)
                    {
                        oGridState = ((Grid)grid).State;
                    }
                    else if (grid is GridState)
                    {
                        oGridState = grid as GridState;
                    }
                }

                if (oGridState != null)
                {
                    // Refresh clears existing data and selections only when a grid state was
                    // found.
                    if (refresh)
                    {
                        oGridState.ClearData();
                        oGridState.ClearSelections();
                    }

                    // Pages are served lazily. The AfterPage handler is detached while the grid
                    // pulls a page and reattached after; the delegate fills cycle and route on the
                    // rows it returns itself, so that filling is not run a second time.
                    oGridState.RecordSelectionDelegate = delegate(Welririx.UI.Web.Controls.RecordSelectionArgs args)
                    {
                        FFPAccounts.AfterPage -= new EventHandler<PagerEventArgs>(AfterDataSourcePage);
                        // For a request with From 0 and To 49, the pager is asked for 50 rows
                        // starting at position 1.
                        IList list = FFPAccounts.GetPage(args.From + 1, args.To - args.From + 1, true);
                        AfterDataSourcePage(FFPAccounts, new PagerEventArgs(FFPAccounts));
                        FFPAccounts.AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);

                        return  list;
                    };
                }

                ManageDelinquencyView enmView = ManageDelinquencyView.SelectTab;
                if (!isCollectionsOfficerView)
                {
                    // A manager view reads the saved preference, defaulting to "1", and parses it
                    // into ManageDelinquencyView; a value that does not parse throws and ends in
                    // the catch below. The officer view always uses SelectTab.
                    string sSelectedCollectionsView = CurrentUser.Preferences.Get(EditMyWelririxCollectionsManagerApplet.ManageCollectionsManagerPreferenceView) as string ?? "1";
                    enmView = (ManageDelinquencyView)Enum.Parse(typeof(ManageDelinquencyView), sSelectedCollectionsView);
                }

                // Loads the accounts for the current employee's ID and the chosen view into the
                // pager by reference.
                result += oAccountCollection.LoadCollectionsAccounts(CurrentUser.Employee.EmployeeID, enmView, ref FFPAccounts);

                // The page handler is attached only after this load.
                FFPAccounts.AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);

                // Auto paging stays off while the grid is filled and is switched back on in
                // finally, even after an exception.
                FFPAccounts.DisableAutoPage();

                result += PopulateCollectionGrid(FFPAccounts, grid);
            }
            catch (Exception e)
            {
                result += new Result(this, 3, ResultSeverity.Error, e);
            }
            finally
            {
                FFPAccounts.EnableAutoPage();
            }
            
            return result;
        }

        /// <summary>
        /// Runs after each page the pager serves and adds cycles and routes to that page's rows
        /// without touching any grid. Because an event handler cannot return a Result, a failure is
        /// thrown as a ResultException.
        /// </summary>
        private void AfterDataSourcePage(object sender, PagerEventArgs e)
        {
            Result result = Result.Success;

            result += PopulateCollectionGrid(e.Pager, null);

            if (result.HasFailed)
            {
                throw new ResultException(result);
            }
        }

        /// <summary>
        /// Collects the account key of every pager row, loads cycle and route for those accounts
        /// and writes them into each matching row, then hands the pager to the grid if one was
        /// given.
        /// </summary>
        private Result PopulateCollectionGrid(FreeFormPager FFPAccounts, object grid)
        {
            Result result = Result.Success;

            IAccount oAccount = NewComponent<IAccount>();

            List<int> lstAccountKeys = new List<int>();
            for (int i = 0; i < FFPAccounts.Rows.Count; i++)
            {
                lstAccountKeys.Add(Converter.CastToInt(FFPAccounts.Rows[i][AccountKeyAlias]));
            }

            // Nothing is loaded when the key count is not above NullDefault.IntDefault or when the
            // licenses are missing.
            if (lstAccountKeys.Count > NullDefault.IntDefault && CanShowRoutesAndCycles)
            {
                DataSet dsCycles = null;
                result += oAccount.LoadCycleRoutes(lstAccountKeys, CycleAlias, RouteAlias, ref dsCycles);
                if (result.IsSuccess)
                {
                    if (dsCycles != null && dsCycles.Tables.Count > NullDefault.IntDefault)
                    {
                        for (int i = 0; i < dsCycles.Tables[0].Rows.Count; i++)
                        {
                            DataRow dtCRow = dsCycles.Tables[0].Rows[i];
                            int accountKey = Converter.CastToInt(dtCRow["AccountKey"]);

                            // we have to find the rows
                            DataRow[] dtRows = FFPAccounts.DataTable.Select(AccountKeyAlias + " = '" + accountKey + "'");
                            foreach (DataRow dtAccountRow in dtRows)
                            {
                                dtAccountRow[CycleAlias] = Converter.CastToString(dtCRow[CycleAlias]);
                                dtAccountRow[RouteAlias] = Converter.CastToString(dtCRow[RouteAlias]);
                            }
                        }
                    }
                    // Accepting the changes records the written cycle and route values as
                    // unmodified data on both the table and the pager.
                    FFPAccounts.DataTable.AcceptChanges();
                    FFPAccounts.AcceptChanges();
                }
            }

            if (grid != null)
            {
                // A Grid control only receives the data, while a grid state also gets the pager
                // marked clean and is refreshed.
                if (grid is Grid)
                {
                    result += ((Grid)grid).AddData(FFPAccounts);
                }
                else
                {
                    result += ((GridState)grid).AddData(FFPAccounts);

                    FFPAccounts.SetClean();

                    ((GridState)grid).Refresh(true);
                }
            }

            return result;
        }

        
    }
}
