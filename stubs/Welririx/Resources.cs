// Stand-in for the Welririx platform's Resources module: employees and contact identities, read from
// the resources schema of the same database.
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IEmployee
	{
		string EmployeeID { get; set; }
		string Name { get; }
	}

	public class Employee : Component, IEmployee
	{
		public string EmployeeID { get; set; } = NullDefault.StringDefault;
		public string Name { get; private set; } = NullDefault.StringDefault;

		/// <summary>Loads by EmployeeID; an ID holding '*' is a search pattern and fails with code 2016.</summary>
		public override Result LoadByID()
		{
			if (EmployeeID.Contains("*"))
			{
				return new Result(this, 2016, ResultSeverity.Error, "Employee ID " + EmployeeID + " is a search pattern.");
			}
			DataRow row;
			Result result = LoadRow("SELECT NAME FROM RESOURCES.EMPLOYEE WHERE EMPLOYEEID = @employeeid",
				new Dictionary<string, object> { { "employeeid", EmployeeID } }, out row);
			Name = Converter.CastToString(row == null ? null : row["NAME"]);
			return result;
		}
	}

	public interface IContactIdentity
	{
		int IdentityKey { get; set; }
		string FirstName { get; }
		string MiddleName { get; }
		string LastName { get; }
	}

	public class ContactIdentity : Component, IContactIdentity
	{
		public int IdentityKey { get; set; }
		public string FirstName { get; private set; } = NullDefault.StringDefault;
		public string MiddleName { get; private set; } = NullDefault.StringDefault;
		public string LastName { get; private set; } = NullDefault.StringDefault;

		public override Result LoadByKey()
		{
			DataRow row;
			Result result = LoadRow("SELECT FIRSTNAME, MIDDLENAME, LASTNAME FROM RESOURCES.CONTACTIDENTITY WHERE IDENTITYKEY = @identitykey",
				new Dictionary<string, object> { { "identitykey", IdentityKey } }, out row);
			FirstName = Converter.CastToString(row == null ? null : row["FIRSTNAME"]);
			MiddleName = Converter.CastToString(row == null ? null : row["MIDDLENAME"]);
			LastName = Converter.CastToString(row == null ? null : row["LASTNAME"]);
			return result;
		}
	}
}
