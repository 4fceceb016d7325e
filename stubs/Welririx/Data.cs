// Stand-in for the Welririx platform: Welririx.Core.Data (the database connection and data types),
// Welririx.Core.Pagers and Welririx.Core.Data.Paging (a pager over one SELECT, a page at a time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Pagers;

namespace Welririx.Core.Data
{
	public enum DataType { Integer, String, DateTime, Money }

	public class DataProvider
	{
		public DataProvider(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString { get; private set; }

		/// <summary>From the environment variable WELRIRIX_DB, else the local welririx database.</summary>
		public static DataProvider Default
		{
			get
			{
				return new DataProvider(Environment.GetEnvironmentVariable("WELRIRIX_DB")
					?? "Host=localhost;Username=postgres;Password=postgres;Database=welririx");
			}
		}
	}
}

namespace Welririx.Core.Pagers
{
	public interface IPager
	{
		Result RefreshPage();
	}
}

namespace Welririx.Core.Data.Paging
{
	public class PagerEventArgs : EventArgs
	{
		public PagerEventArgs(FreeFormPager pager)
		{
			Pager = pager;
		}

		public FreeFormPager Pager { get; private set; }
	}

	/// <summary>
	/// Reads one SELECT (Query, with Parameters) through an outer query that names it Alias, so that
	/// Ordering can use Alias.column, a page at a time.
	/// </summary>
	public class FreeFormPager : IPager
	{
		private int m_First = 1;
		private int m_Count;
		private bool m_AutoPage = true;

		public FreeFormPager()
		{
			Provider = DataProvider.Default;
			Parameters = new Dictionary<string, object>();
			PageSize = 25;
			DataTable = new DataTable();
		}

		public DataProvider Provider { get; set; }
		public string Query { get; set; }
		public string Alias { get; set; }
		public Dictionary<string, object> Parameters { get; private set; }
		public string Ordering { get; set; }
		public int PageSize { get; set; }

		/// <summary>The rows last read.</summary>
		public DataTable DataTable { get; private set; }

		public DataRowCollection Rows
		{
			get { return DataTable.Rows; }
		}

		public event EventHandler<PagerEventArgs> AfterPage;

		/// <summary>
		/// The rows first (1-based) to first + count - 1. Without reload, the rows held serve when they
		/// cover that range. A failed read throws a ResultException.
		/// </summary>
		public IList GetPage(int first, int count, bool reload)
		{
			if (reload || first < m_First || first + count > m_First + DataTable.Rows.Count)
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>(Parameters);
				parameters["pagercount"] = count;
				parameters["pageroffset"] = first - 1;
				DataSet data = null;
				Result result = DataServices.ExecSQL(Provider, "SELECT * FROM (" + Query + ") " + Alias
					+ (string.IsNullOrEmpty(Ordering) ? "" : " ORDER BY " + Ordering)
					+ " LIMIT @pagercount OFFSET @pageroffset", parameters, ref data);
				if (result.HasFailed)
				{
					throw new ResultException(result);
				}
				DataTable = data.Tables[0];
				m_First = first;
				m_Count = count;
				if (m_AutoPage && AfterPage != null)
				{
					AfterPage(this, new PagerEventArgs(this));
				}
			}
			ArrayList rows = new ArrayList();
			for (int i = first - m_First; i < Math.Min(first - m_First + count, DataTable.Rows.Count); i++)
			{
				rows.Add(DataTable.Rows[i]);
			}
			return rows;
		}

		/// <summary>Reads the last range again.</summary>
		public Result RefreshPage()
		{
			try
			{
				GetPage(m_First, m_Count, true);
				return Result.Success;
			}
			catch (ResultException e)
			{
				return e.Result;
			}
		}

		public void DisableAutoPage()
		{
			m_AutoPage = false;
		}

		public void EnableAutoPage()
		{
			m_AutoPage = true;
		}

		/// <summary>Marks the rows held unchanged.</summary>
		public void AcceptChanges()
		{
			DataTable.AcceptChanges();
		}

		public void SetClean()
		{
			AcceptChanges();
		}
	}
}
