// Stand-in for the Welririx platform: Welririx.Core (results, conversions, the server
// application's string table and components, SQL on PostgreSQL through Npgsql).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Resources;
using Npgsql;
using Welririx.Core.Data;

namespace Welririx.Core
{
	public enum ResultSeverity { Information, NoDataFound, Warning, Error, Critical }

	/// <summary>
	/// The entries of one or more operations. Success is an empty result.
	/// </summary>
	public class Result
	{
		private class Entry
		{
			public object Source;
			public long Code;
			public ResultSeverity Severity;
			public string Message;
			public Exception Exception;
		}

		private readonly List<Entry> m_Entries = new List<Entry>();

		private Result() { }

		public Result(object source, long code, ResultSeverity severity, string message)
			: this(source, code, severity, message, null) { }

		public Result(object source, long code, ResultSeverity severity, Exception exception)
			: this(source, code, severity, exception.Message, exception) { }

		public Result(object source, long code, ResultSeverity severity, string message, Exception exception)
		{
			m_Entries.Add(new Entry { Source = source, Code = code, Severity = severity, Message = message, Exception = exception });
		}

		public static Result Success
		{
			get { return new Result(); }
		}

		public static Result operator +(Result a, Result b)
		{
			Result result = new Result();
			result.m_Entries.AddRange(a.m_Entries);
			result.m_Entries.AddRange(b.m_Entries);
			return result;
		}

		public bool IsSuccess
		{
			get { return !m_Entries.Any(e => e.Severity >= ResultSeverity.Error); }
		}

		public bool HasFailed
		{
			get { return !IsSuccess; }
		}

		public bool IsNoDataFound
		{
			get { return m_Entries.Any(e => e.Severity == ResultSeverity.NoDataFound); }
		}

		public long Code
		{
			get
			{
				Entry failure = m_Entries.FirstOrDefault(e => e.Severity >= ResultSeverity.Error);
				return failure == null ? 0 : failure.Code;
			}
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, m_Entries.Select(e => e.Severity + " " + e.Code + ": " + e.Message));
		}
	}

	public class ResultException : Exception
	{
		public ResultException(Result result) : base(result.ToString())
		{
			Result = result;
		}

		public Result Result { get; private set; }
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			int i;
			return int.TryParse(CastToString(value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
		}

		public static long CastToLong(object value)
		{
			long l;
			return long.TryParse(CastToString(value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
		}

		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static bool StringToBoolean(string value)
		{
			return new[] { "true", "1", "y", "yes" }.Contains((value ?? "").Trim().ToLowerInvariant());
		}
	}

	/// <summary>
	/// Localised texts, read from the resources "&lt;assembly name&gt;.Strings" of the caller's assembly.
	/// </summary>
	public class StringTable
	{
		public Result LoadLocalString(ref string text, object source, string id)
		{
			System.Reflection.Assembly assembly = source.GetType().Assembly;
			string found = null;
			try
			{
				found = new ResourceManager(assembly.GetName().Name + ".Strings", assembly).GetString(id);
			}
			catch (MissingManifestResourceException)
			{
			}
			if (found == null)
			{
				return new Result(source, 1, ResultSeverity.Error, "String " + id + " NOT FOUND.");
			}
			text = found;
			return Result.Success;
		}
	}

	public static class ServerApplication
	{
		/// <summary>Set when the host starts.</summary>
		public static StringTable Strings;

		public static void LogEntry(string where, Result result)
		{
			Console.Error.WriteLine(where + ": " + result);
		}

		/// <summary>For the interface N.IX makes a new N.X.</summary>
		public static T NewComponent<T>()
		{
			Type type = typeof(T);
			return (T)Activator.CreateInstance(type.Assembly.GetType(type.Namespace + "." + type.Name.Substring(1), true));
		}
	}

	public static class DataServices
	{
		/// <summary>
		/// Runs one statement with its parameters (null for none) and fills the DataSet with what it returns.
		/// </summary>
		public static Result ExecSQL(DataProvider provider, string sql, IDictionary<string, object> parameters, ref DataSet data)
		{
			try
			{
				using (NpgsqlConnection connection = new NpgsqlConnection(provider.ConnectionString))
				using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
				{
					foreach (KeyValuePair<string, object> parameter in parameters ?? new Dictionary<string, object>())
					{
						command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
					}
					if (data == null)
					{
						data = new DataSet();
					}
					new NpgsqlDataAdapter(command).Fill(data);
				}
				return Result.Success;
			}
			catch (Exception e)
			{
				return new Result(typeof(DataServices), 1, ResultSeverity.Error, e.Message, e);
			}
		}
	}
}
