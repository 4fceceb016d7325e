// Stand-in for the Welririx platform: Welririx.Core.Business (components), Welririx.Core.AccessControl
// (the signed-in user; a stand-in for the sign-in and licence servers), Welririx.Core.Prefs and
// Welririx.Core.BatchProcessing.
using System.Collections.Generic;
using System.Data;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.Resources;

namespace Welririx.Core.Business
{
	public static class NullDefault
	{
		public const int IntDefault = 0;
		public const string StringDefault = "";
	}

	public interface IReadOnlyComponent
	{
		Result Clear();
		Result LoadByKey();
		Result LoadByID();
	}

	public interface IComponent : IReadOnlyComponent
	{
		Result Update();
	}

	/// <summary>
	/// Base of the business components. An operation a component does not support answers a failed
	/// Result; a load that finds no row answers a NoDataFound entry.
	/// </summary>
	public abstract class Component : IComponent
	{
		public IAccessUser CurrentUser { get; set; }

		protected DataProvider Provider
		{
			get { return CurrentUser != null ? CurrentUser.GetProvider() : DataProvider.Default; }
		}

		public virtual Result Clear() { return Unsupported("Clear"); }
		public virtual Result LoadByKey() { return Unsupported("LoadByKey"); }
		public virtual Result LoadByID() { return Unsupported("LoadByID"); }
		public virtual Result Update() { return Unsupported("Update"); }

		private Result Unsupported(string operation)
		{
			return new Result(this, 1, ResultSeverity.Error, GetType().Name + " does not support " + operation + ".");
		}

		/// <summary>Runs a query and gives its first row, or null with a NoDataFound entry.</summary>
		protected Result LoadRow(string sql, IDictionary<string, object> parameters, out DataRow row)
		{
			DataSet data = null;
			Result result = DataServices.ExecSQL(Provider, sql, parameters, ref data);
			row = result.IsSuccess && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0 ? data.Tables[0].Rows[0] : null;
			if (result.IsSuccess && row == null)
			{
				result += new Result(this, 1, ResultSeverity.NoDataFound, GetType().Name + " NOT FOUND.");
			}
			return result;
		}
	}
}

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		IEmployee Employee { get; }
		Preferences Preferences { get; }
		bool HasAccess(int accessId);
		bool HasPurchasedServerLicense(string license);
		DataProvider GetProvider();
	}

	/// <summary>
	/// Sign-in stand-in: a user made for an employee ID and the access IDs granted to it. It holds no
	/// server licence: the licence server stand-in refuses every one.
	/// </summary>
	public class AccessUser : IAccessUser
	{
		private readonly List<int> m_AccessIDs;

		public AccessUser(string employeeId, params int[] accessIds)
		{
			m_AccessIDs = new List<int>(accessIds);
			Preferences = new Preferences();
			Employee employee = new Employee { CurrentUser = this, EmployeeID = employeeId };
			employee.LoadByID();
			Employee = employee;
		}

		public IEmployee Employee { get; private set; }
		public Preferences Preferences { get; private set; }

		public bool HasAccess(int accessId)
		{
			return m_AccessIDs.Contains(accessId);
		}

		public bool HasPurchasedServerLicense(string license)
		{
			return false;
		}

		public DataProvider GetProvider()
		{
			return DataProvider.Default;
		}
	}
}

namespace Welririx.Core.Prefs
{
	/// <summary>The preferences of one user.</summary>
	public class Preferences
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public object Get(string key)
		{
			object value;
			return m_Values.TryGetValue(key, out value) ? value : null;
		}

		public void Set(string key, object value)
		{
			m_Values[key] = value;
		}
	}
}

namespace Welririx.Core.BatchProcessing
{
	public interface ITaskApplet
	{
		string TaskConfig { get; set; }
		string TaskConfigPageName { get; }
		Result InitViewEx(object key, string id, string config);
	}
}
