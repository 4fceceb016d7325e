/*
 * Shows an account's details in a modal window, in two steps. InitView keeps the account key in
 * state and opens the page. InitialLoad, run when the page loads, reads the key back, loads the
 * account and fills three edit boxes. CleanUpStateSettings removes the key again.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Billing
{
	/// <summary>
	/// Modal viewer of an account's number, customer and service address: the zoom of the to-do lists'
	/// account number column.
	/// </summary>
	public class AccountInformationViewerApplet : ChildVisualApplet
	{
		#region Private Constants

		private const string m_ACCOUNTINFORMATION_PageTitle = "Account Information";
		private const string m_ACCOUNTINFORMATIONPage = "AccountInformationViewer.aspx";
		private const string m_ACCOUNTNUMBEREditBox = "ebAccountNumber";
		private const string m_CUSTOMEREditBox = "ebCustomer";
		private const string m_SERVICEADDRESSEditBox = "ebServiceAddress";
		private const string m_SVAccountKey = "AccountKey";
		private const int m_WIDTHPage = 500;
		private const int m_HEIGHTPage = 250;

		#endregion Private Constants

		protected override string PageUrl
		{
			get { return PagePath + "/" + m_ACCOUNTINFORMATIONPage; }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_SVAccountKey);
		}

		public Result InitView(int p_iAccountKey)
		{
			// The key has to be stored before the window opens, because InitialLoad reads it from
			// state rather than getting it as an argument.
			SaveStateValue(m_SVAccountKey, p_iAccountKey);

			return OpenModalWindow(PageUrl, m_WIDTHPage, m_HEIGHTPage, m_ACCOUNTINFORMATION_PageTitle);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			IAccount oAccount = NewComponent<IAccount>();
			oAccount.AccountKey = Converter.CastToInt(GetStateValue(m_SVAccountKey));
			// The account is loaded only if the base load succeeded, and the boxes are filled only
			// if both loads succeeded.
			if (result.IsSuccess)
			{
				result += oAccount.LoadByKey();
			}
			if (result.IsSuccess)
			{
				result += SetControlValueContaining(m_ACCOUNTNUMBEREditBox, oAccount.AccountNumber);
				result += SetControlValueContaining(m_CUSTOMEREditBox, oAccount.CustomerDescription);
				result += SetControlValueContaining(m_SERVICEADDRESSEditBox, oAccount.ServiceAddress);
			}

			return result;
		}
	}
}
