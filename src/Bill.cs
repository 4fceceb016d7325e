/*
 * Defines a bill that loads its line items and sums their amounts. LoadByKey first checks that the
 * bill row exists, then reads all of its line items in key order and builds a LineItem for each
 * through LineItem.Fill. No amount is stored on the bill itself; each property adds up the current
 * line items every time it is read.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	public interface IBill : IReadOnlyComponent
	{
		int BillKey { get; set; }
		IEnumerable<ILineItem> LineItems { get; }
		decimal Principal { get; }
		decimal PRAdjustment { get; }
		decimal PRPayment { get; }
		decimal Penalty { get; }
		decimal PEAdjustment { get; }
		decimal PEPayment { get; }
		decimal CurrentUnpaidAmount(bool p_bIncludeTransfers);
	}

	/// <summary>
	/// Bill component, loaded with its line items; its amounts are their sums.
	/// </summary>
	public class Bill : Component, IBill
	{
		private readonly List<LineItem> m_LineItems = new List<LineItem>();

		public int BillKey { get; set; }

		public IEnumerable<ILineItem> LineItems
		{
			get { return m_LineItems; }
		}

		/// <summary>
		/// With no line items, each sum is 0.
		/// </summary>
		public decimal Principal { get { return m_LineItems.Sum(li => li.Principal); } }
		public decimal PRAdjustment { get { return m_LineItems.Sum(li => li.PRAdjustment); } }
		public decimal PRPayment { get { return m_LineItems.Sum(li => li.PRPayment); } }
		public decimal Penalty { get { return m_LineItems.Sum(li => li.Penalty); } }
		public decimal PEAdjustment { get { return m_LineItems.Sum(li => li.PEAdjustment); } }
		public decimal PEPayment { get { return m_LineItems.Sum(li => li.PEPayment); } }

		/// <summary>The unpaid amount of the line items, with or without their transfer amounts.</summary>
		public decimal CurrentUnpaidAmount(bool p_bIncludeTransfers)
		{
			// Example: two items with Unpaid 10 and 5 and TransferAmount 2 and 0 give 17 with
			// transfers and 15 without.
			return m_LineItems.Sum(li => li.Unpaid + (p_bIncludeTransfers ? li.TransferAmount : 0m));
		}

		public override Result Clear()
		{
			BillKey = NullDefault.IntDefault;
			m_LineItems.Clear();
			return Result.Success;
		}

		public override Result LoadByKey()
		{
			// Clearing first keeps a second load from adding the items twice, and leaves the list
			// empty when the bill is not found.
			m_LineItems.Clear();
			Dictionary<string, object> parameters = new Dictionary<string, object> { { "billkey", BillKey } };
			DataRow row;
			Result result = LoadRow("SELECT BILLKEY FROM BILLING.BILL WHERE BILLKEY = @billkey", parameters, out row);
			if (row != null)
			{
				DataSet ds = null;
				// The same parameters dictionary supplies @billkey again. m_LINEITEMSelect ends in
				// a space, so the WHERE clause joins it cleanly.
				result += DataServices.ExecSQL(Provider, LineItem.m_LINEITEMSelect + "WHERE LI.BILLKEY = @billkey ORDER BY LI.LINEITEMKEY", parameters, ref ds);
				if (result.IsSuccess)
				{
					foreach (DataRow drLineItem in ds.Tables[0].Rows)
					{
						// Each line item is given the bill's user, so it uses the same data
						// provider.
						LineItem oLineItem = new LineItem { CurrentUser = CurrentUser };
						oLineItem.Fill(drLineItem);
						m_LineItems.Add(oLineItem);
					}
				}
			}
			return result;
		}
	}
}
