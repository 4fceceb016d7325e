namespace Welririx.Billing
{
	public interface ILineItemCollection
	{
	}

	/// <summary>
	/// Line item collection component. The bills window only checks that it can be made.
	/// </summary>
	public class LineItemCollection : ILineItemCollection
	{
	}
}
