/*
 * Reloads the sample database for the test classes and offers two helpers that run SQL through the
 * default provider. Test parallelization is off for the assembly, so these reloads and writes
 * never overlap.
 */
using System.Data;
using System.IO;
using Welririx.Core;
using Welririx.Core.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
	/// <summary>Loads example/sample.sql afresh; each test class starts from it.</summary>
	public abstract class SampleData
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so this reload runs before each test. It
		/// climbs from the working directory until a folder holds example/sample.sql.
		/// </summary>
		protected SampleData()
		{
			DirectoryInfo folder = new DirectoryInfo(Directory.GetCurrentDirectory());
			while (!File.Exists(Path.Combine(folder.FullName, "example", "sample.sql")))
			{
				folder = folder.Parent;
			}
			Assert.True(Exec(File.ReadAllText(Path.Combine(folder.FullName, "example", "sample.sql"))).IsSuccess);
		}

		/// <summary>
		/// Leaves checking to the caller, unlike Query, which asserts success and returns the first
		/// table.
		/// </summary>
		protected static Result Exec(string sql)
		{
			DataSet ds = null;
			return DataServices.ExecSQL(DataProvider.Default, sql, null, ref ds);
		}

		protected static DataTable Query(string sql)
		{
			DataSet ds = null;
			Assert.True(DataServices.ExecSQL(DataProvider.Default, sql, null, ref ds).IsSuccess);
			return ds.Tables[0];
		}
	}
}
