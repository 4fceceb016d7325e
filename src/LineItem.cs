/*
 * Describes a bill line item with its amount columns and the type of its setup. LoadByKey and
 * Bill.LoadByKey both use the shared m_LINEITEMSelect query, which joins the setup for
 * TYPEINDICATOR. Both then map the row through Fill. Unpaid adds the signed amounts and leaves out
 * TransferAmount, which Bill adds only on request.
 */
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	public enum LineItemSetupTypeIndicator
	{
		/// <summary>
		/// The members are numbered 0 to 4 in this order, and Fill casts the stored integer
		/// straight to this enum. Stored 1, for example, becomes DepositPayment, so reordering the
		/// members changes the meaning of stored rows. A value outside 0 to 4 becomes an unnamed
		/// enum value without any error.
		/// </summary>
		Charge,
		DepositPayment,
		DepositCredit,
		InterestOnDeposit,
		DepositRefund
	}

	public class LineItemSetup
	{
		public LineItemSetupTypeIndicator TypeIndicator { get; set; }
	}

	public interface ILineItem : IReadOnlyComponent
	{
		long LineItemKey { get; set; }
		decimal Principal { get; }
		decimal PRAdjustment { get; }
		decimal PRPayment { get; }
		decimal Penalty { get; }
		decimal PEAdjustment { get; }
		decimal PEPayment { get; }
		decimal Unpaid { get; }
		LineItemSetup LineItemSetup { get; }
	}

	/// <summary>
	/// Line item component: its amounts (adjustments and payments are signed) and its setup's type.
	/// </summary>
	public class LineItem : Component, ILineItem
	{
		/// <summary>The line item columns with the setup's type indicator; a WHERE clause follows.</summary>
		internal const string m_LINEITEMSelect = "SELECT LI.*, S.TYPEINDICATOR FROM BILLING.LINEITEM LI"
			+ " INNER JOIN BILLING.LINEITEMSETUP S ON S.LINEITEMSETUPKEY = LI.LINEITEMSETUPKEY ";

		public LineItem()
		{
			// Clear runs here so that LineItemSetup exists before Fill writes its TypeIndicator.
			Clear();
		}

		public long LineItemKey { get; set; }
		public decimal Principal { get; private set; }
		public decimal PRAdjustment { get; private set; }
		public decimal PRPayment { get; private set; }
		public decimal Penalty { get; private set; }
		public decimal PEAdjustment { get; private set; }
		public decimal PEPayment { get; private set; }
		public decimal OtherAmount { get; private set; }
		public decimal TransferAmount { get; private set; }
		public LineItemSetup LineItemSetup { get; private set; }

		/// <summary>Principal, penalty and other amounts left; transfers are not counted.</summary>
		public decimal Unpaid
		{
			// Example: Principal 100, PRPayment -60 and Penalty 5, with the other amounts 0, give
			// 45.
			get { return Principal + PRAdjustment + PRPayment + Penalty + PEAdjustment + PEPayment + OtherAmount; }
		}

		public override Result Clear()
		{
			LineItemKey = NullDefault.IntDefault;
			Principal = PRAdjustment = PRPayment = Penalty = PEAdjustment = PEPayment = OtherAmount = TransferAmount = 0m;
			LineItemSetup = new LineItemSetup();
			return Result.Success;
		}

		public override Result LoadByKey()
		{
			DataRow row;
			Result result = LoadRow(m_LINEITEMSelect + "WHERE LI.LINEITEMKEY = @lineitemkey",
				new Dictionary<string, object> { { "lineitemkey", LineItemKey } }, out row);
			// If no row is found, Fill is skipped and the properties keep their earlier values.
			if (row != null)
			{
				Fill(row);
			}
			return result;
		}

		internal void Fill(DataRow p_drLineItem)
		{
			LineItemKey = Converter.CastToLong(p_drLineItem["LINEITEMKEY"]);
			// These are unboxing casts, so each amount column must hold a non-null decimal. A
			// DBNull or a value of another type throws InvalidCastException.
			Principal = (decimal)p_drLineItem["LINEITEMAMT"];
			PRAdjustment = (decimal)p_drLineItem["PRADJAMT"];
			PRPayment = (decimal)p_drLineItem["PRPAYAMT"];
			Penalty = (decimal)p_drLineItem["PENAMT"];
			PEAdjustment = (decimal)p_drLineItem["PEADJAMT"];
			PEPayment = (decimal)p_drLineItem["PEPAYAMT"];
			OtherAmount = (decimal)p_drLineItem["OTHERAMT"];
			TransferAmount = (decimal)p_drLineItem["TRANSFERAMT"];
			// The type is written onto the existing LineItemSetup object, which the constructor
			// created.
			LineItemSetup.TypeIndicator = (LineItemSetupTypeIndicator)Converter.CastToInt(p_drLineItem["TYPEINDICATOR"]);
		}
	}
}
