// The host's part of the example: reads one act a line from standard input, hands it to the Host
// and prints what the user is shown.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Example
{
	public static class Program
	{
		public static void Main()
		{
			string line;
			// The loop runs until standard input ends, when ReadLine gives null; each line that
			// has words is one act.
			while ((line = Console.ReadLine()) != null)
			{
				// Everything from the first '#' on is dropped. A null separator array splits on
				// white space and drops empty pieces, so "open  Bills # note" gives the words open
				// and Bills.
				string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
				{
					continue;
				}
				Console.WriteLine("> " + string.Join(" ", words));
				// This records how long the log was before the act, so only the entries the act
				// adds are printed below.
				int logged = Host.Log.Count;
				Result result;
				try
				{
					result = Act(words);
				}
				catch (Exception e)
				{
					// Any exception becomes a failed Result with its message, and the loop moves
					// on to the next line. Examples are a missing word, which indexes past the
					// array, or int.Parse meeting something that is not a number.
					result = new Result(typeof(Program), 1, ResultSeverity.Error, e.Message);
				}
				if (result.HasFailed)
				{
					Console.WriteLine("  FAILED: " + result);
				}
				foreach (string entry in Host.Log.Skip(logged))
				{
					Console.WriteLine("  log: " + entry);
				}
				// Commands and task settings are printed only after an open act, whether or not it
				// succeeded.
				if (words[0] == "open")
				{
					PrintOpened();
				}
				PrintTop();
			}
		}

		private static Result Act(string[] words)
		{
			// Holds the words after the second, joined by spaces; only set and sort use it.
			string rest = string.Join(" ", words.Skip(2));
			switch (words[0])
			{
				// The second word is the employee ID, and each later word is parsed as an access
				// ID.
				case "user": return Host.SignIn(words[1], words.Skip(2).Select(int.Parse).ToArray());
				case "open": return Host.Open(words[1]);
				case "command": return Host.Command(string.Join(" ", words.Skip(1)));
				case "select": return Host.Select(words[1], words.Skip(2).ToArray());
				case "set": return Host.Set(words[1], rest);
				case "call": return Host.Call(words[1]);
				case "rows": return Host.Rows(int.Parse(words[1]), int.Parse(words[2]));
				// The sort is ascending unless the words after the column are exactly "desc". With
				// no third word, rest is empty, so the sort is ascending.
				case "sort": return Host.Sort(words[1], rest != "desc");
				case "update": return Host.Update();
				case "zoom": return Host.Zoom(words[1]);
				case "close": return Host.Close();
				default: return new Result(typeof(Program), 1, ResultSeverity.Error, "No verb " + words[0] + ".");
			}
		}

		private static void PrintOpened()
		{
			if (Host.Commands != null)
			{
				Console.WriteLine("  commands: " + string.Join(" | ", Host.Commands.Select(c => c.Text)));
			}
			ITaskApplet task = Host.Applet as ITaskApplet;
			if (task != null)
			{
				Console.WriteLine("  TaskConfigPageName: " + task.TaskConfigPageName + ", TaskConfig: \"" + task.TaskConfig + "\"");
			}
		}

		private static void PrintTop()
		{
			if (Host.Top == null)
			{
				Console.WriteLine("  (no window)");
				return;
			}
			Console.WriteLine("  [" + Host.Top.Title + "]");
			// Only grids, edit boxes and System.Web labels are printed; other controls are
			// skipped.
			foreach (Control control in Host.Controls(Host.Top.Applet.Page))
			{
				if (control is Grid)
				{
					PrintGrid((Grid)control);
				}
				else if (control is EditBox || control is System.Web.UI.WebControls.Label)
				{
					Console.WriteLine("  " + control.ID + ": " + Host.ValueOf(control));
				}
			}
		}

		/// <summary>The grid's shown columns (all of its data's when it declares none), a row a line, selected rows marked *.</summary>
		private static void PrintGrid(Grid grid)
		{
			DataTable data = grid.State.DataSource as DataTable;
			// Declared columns are used even when there is no data. With none declared, the data's
			// column names are used, and with neither the list is empty.
			string[] columns = grid.Columns.Count > 0 ? grid.Columns.Where(c => !c.HideAlways).Select(c => c.ID).ToArray()
				: data == null ? new string[0] : data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
			// Selected keys and row keys are both turned into strings before they are compared.
			string[] selected = grid.State.SelectedRows.Select(r => Converter.CastToString(r.Cells[grid.KeyColumn].Value)).ToArray();
			Console.WriteLine("  grid " + grid.ID + ": key | " + string.Join(" | ", columns));
			foreach (DataRow row in grid.State.Rows)
			{
				string key = Converter.CastToString(row[grid.KeyColumn]);
				Console.WriteLine("   " + (selected.Contains(key) ? "*" : " ") + " " + key + " | "
					+ string.Join(" | ", columns.Select(c => Format(row[c]))));
			}
		}

		private static string Format(object value)
		{
			if (value is DateTime)
			{
				return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			// Decimals get two places in the invariant culture, so 12.5 prints as 12.50, and dates
			// print as year-month-day without the time.
			return value is decimal ? ((decimal)value).ToString("0.00", CultureInfo.InvariantCulture) : Converter.CastToString(value);
		}
	}
}
