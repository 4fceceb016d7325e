/*
 * Runs a modal picker of collections agencies. InitView keeps the current agency key in state and
 * opens the page. InitialLoad fills the grid with every contact flagged as an agency and
 * preselects that key. OnClickOK closes the window and passes the grid's value to whoever opened
 * it.
 */
using System.Data;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Modal lookup of the contacts that are collections agencies, the passed one preselected. OK hands
	/// the grid's state to the caller's close handler.
	/// </summary>
	public class IdentityLookupCollectionsAgencyPopupApplet : ChildVisualApplet
	{
		#region Private Constants

		private const string m_COLLECTIONSAGENCYPOPUP_PageTitle = "Collections Agencies";
		private const string m_COLLECTIONSAGENCYPOPUPPage = "IdentityLookupCollectionsAgencyPopup.aspx";
		private const string m_COLLECTIONSAGENCIESGrid = "grdCollectionsAgencies";
		private const string m_SVIdentityKey = "IdentityKey";
		private const int m_WIDTHPage = 400;
		private const int m_HEIGHTPage = 300;

		#endregion Private Constants

		protected override string PageUrl
		{
			get { return PagePath + "/" + m_COLLECTIONSAGENCYPOPUPPage; }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_SVIdentityKey);
		}

		public Result InitView(int p_iIdentityKey)
		{
			// The key is stored before opening because InitialLoad reads it back to preselect a
			// row.
			SaveStateValue(m_SVIdentityKey, p_iIdentityKey);

			return OpenModalWindow(PageUrl, m_WIDTHPage, m_HEIGHTPage, m_COLLECTIONSAGENCYPOPUP_PageTitle);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			Grid grdCollectionsAgencies = FindControl(m_COLLECTIONSAGENCIESGrid) as Grid;
			// A missing grid is reported as an error only when the base load succeeded; otherwise
			// the base failure stands alone.
			if (result.IsSuccess && grdCollectionsAgencies != null)
			{
				DataSet ds = null;
				// NULLIF turns a blank name part into NULL, and CONCAT_WS then skips it. For
				// example, "Ann", " " and "Lee" give "Ann Lee". ORDER BY 2 sorts by this full
				// name.
				result += DataServices.ExecSQL(CurrentUser.GetProvider(), "SELECT IDENTITYKEY AS \"ContactIdentity.IdentityKey\","
					+ " CONCAT_WS(' ', NULLIF(TRIM(FIRSTNAME), ''), NULLIF(TRIM(MIDDLENAME), ''), NULLIF(TRIM(LASTNAME), '')) AS \"FullName\""
					+ " FROM RESOURCES.CONTACTIDENTITY WHERE ISCOLLECTIONSAGENCY ORDER BY 2", null, ref ds);
				if (result.IsSuccess)
				{
					result += grdCollectionsAgencies.AddData(ds.Tables[0]);
					// A key that is no agency selects nothing.
					result += grdCollectionsAgencies.State.SelectRowByKey(GetStateValue(m_SVIdentityKey), true);
				}
			}
			else if (result.IsSuccess)
			{
				result += new Result(this, 2, ResultSeverity.Error, "Grid Control " + m_COLLECTIONSAGENCIESGrid + " NOT FOUND in InitialLoad.");
			}

			return result;
		}

		public Result OnClickOK()
		{
			// The grid's value goes to CloseModalView as the only element of the argument array.
			return CloseModalView(true, new object[] { GetControlValueContaining(m_COLLECTIONSAGENCIESGrid) });
		}
	}
}
