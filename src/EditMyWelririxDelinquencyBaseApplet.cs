using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Billing
{
	/// <summary>
	/// Base of the delinquency preference pages: edit box ebView holds the view stored under
	/// PreferenceView ("1" when none is stored), and OnClickSave stores it again.
	/// </summary>
	public abstract class EditMyWelririxDelinquencyBaseApplet : ContainedVisualApplet
	{
		private const string m_VIEWEditBox = "ebView";

		public abstract string PreferenceView { get; }

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			if (result.IsSuccess)
			{
				result += SetControlValueContaining(m_VIEWEditBox, CurrentUser.Preferences.Get(PreferenceView) as string ?? "1");
			}

			return result;
		}

		public Result OnClickSave()
		{
			CurrentUser.Preferences.Set(PreferenceView, Converter.CastToString(GetControlValueContaining(m_VIEWEditBox)));

			return Result.Success;
		}
	}
}
