namespace Welririx.Billing
{
	/// <summary>
	/// Which collections accounts a to-do list shows: a credit officer's own (SelectTab), those a
	/// collections manager manages (MyAccounts), or every account in collections (AllAccounts).
	/// </summary>
	public enum ManageDelinquencyView
	{
		SelectTab = 0,
		MyAccounts = 1,
		AllAccounts = 2
	}
}
