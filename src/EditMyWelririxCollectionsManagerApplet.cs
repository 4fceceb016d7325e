namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Preferences page for the collections manager view. It supplies the preference view key and
	/// the user control path to the base applet.
	/// </summary>
	public class EditMyWelririxCollectionsManagerApplet : EditMyWelririxDelinquencyBaseApplet
	{
		/// <summary>
		/// Key of the stored collections manager view: PreferenceView returns it, and the manager
		/// to-do list reads the preference under it.
		/// </summary>
		public static string ManageCollectionsManagerPreferenceView = "MyWelririxManageCollectionsViewSettings";

		public override string PreferenceView
		{
			get
			{
				return ManageCollectionsManagerPreferenceView;
			}
		}

		protected override string PageUrl
		{
			get
			{
				// The page path is resolved from the base PagePath, so the .ascx file must sit in
				// that folder.
				return base.PagePath + "/EditMyWelririxCollectionsManagerPrefs.ascx";
			}
		}
	}
}
