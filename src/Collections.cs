/*
 * Defines a collections record that names a credit officer and a collections agency. The
 * constructor and Clear give it empty Employee and ContactIdentity objects. LoadByKey writes only
 * the officer's ID and the agency's key into those objects and does not load them further. Update
 * writes the two values back for CollectionsKey.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.Billing
{
	public interface ICollections : IComponent
	{
		int CollectionsKey { get; set; }
		IEmployee CollectionsCreditOfficer { get; }
		IContactIdentity CollectionsAgency { get; }
	}

	/// <summary>
	/// Collections record component: who works the record, a credit officer or a collections agency.
	/// </summary>
	public class Collections : Component, ICollections
	{
		public Collections()
		{
			// Calling Clear here means CollectionsCreditOfficer and CollectionsAgency are never
			// null when LoadByKey or Update touch them.
			Clear();
		}

		public int CollectionsKey { get; set; }
		public IEmployee CollectionsCreditOfficer { get; private set; }
		public IContactIdentity CollectionsAgency { get; private set; }

		public override Result Clear()
		{
			CollectionsKey = NullDefault.IntDefault;
			CollectionsCreditOfficer = new Employee();
			CollectionsAgency = new ContactIdentity();
			return Result.Success;
		}

		public override Result LoadByKey()
		{
			DataRow row;
			Result result = LoadRow("SELECT COLLECTIONSCREDITOFFICER, COLLECTIONSAGENCY FROM BILLING.COLLECTIONS WHERE COLLECTIONSKEY = @collectionskey",
				new Dictionary<string, object> { { "collectionskey", CollectionsKey } }, out row);
			// Only the ID and key are set on the objects that already exist; their other data is
			// not read.
			CollectionsCreditOfficer.EmployeeID = Converter.CastToString(row == null ? null : row["COLLECTIONSCREDITOFFICER"]);
			CollectionsAgency.IdentityKey = Converter.CastToInt(row == null ? null : row["COLLECTIONSAGENCY"]);
			return result;
		}

		/// <summary>Writes the officer and the agency; an empty officer ID and an agency key of 1 or less are stored as NULL.</summary>
		public override Result Update()
		{
			// Trimming means an ID made only of spaces counts as empty and is stored as NULL.
			string sOfficer = CollectionsCreditOfficer.EmployeeID.Trim();
			DataSet ds = null;
			return DataServices.ExecSQL(Provider,
				"UPDATE BILLING.COLLECTIONS SET COLLECTIONSCREDITOFFICER = @officer, COLLECTIONSAGENCY = @agency WHERE COLLECTIONSKEY = @collectionskey",
				new Dictionary<string, object>
				{
					{ "officer", sOfficer.Length > 0 ? (object)sOfficer : DBNull.Value },
					{ "agency", CollectionsAgency.IdentityKey > 1 ? (object)CollectionsAgency.IdentityKey : DBNull.Value },
					{ "collectionskey", CollectionsKey }
				}, ref ds);
		}
	}
}
