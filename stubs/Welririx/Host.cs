// Stand-in for the Welririx application host: the stack of open windows (the dashboard with a to-do
// list at the bottom), a log of what the user is shown, the view loader, and the user's acts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public static class Host
	{
		public class Window
		{
			public string Title;
			public VisualApplet Applet;
		}

		static Host()
		{
			ServerApplication.Strings = new StringTable();
			Windows = new List<Window>();
			Log = new List<string>();
		}

		/// <summary>The open windows, the top one last.</summary>
		public static List<Window> Windows { get; private set; }

		/// <summary>Windows opened and closed, commands the pages received, search requests; in order.</summary>
		public static List<string> Log { get; private set; }

		public static IAccessUser User { get; private set; }

		/// <summary>The applet that Open opened.</summary>
		public static VisualApplet Applet { get; private set; }

		/// <summary>The dashboard's to-do list grid and its commands, while a to-do list is open.</summary>
		public static Grid ToDoGrid { get; private set; }
		public static MenuCommandCollection Commands { get; private set; }

		public static Window Top
		{
			get { return Windows.LastOrDefault(); }
		}

		#region The user's acts

		public static Result SignIn(string employeeId, params int[] accessIds)
		{
			return Run(() =>
			{
				AccessUser user = new AccessUser(employeeId, accessIds);
				if (user.Employee.Name.Length == 0)
				{
					return Fail("No employee has the ID " + employeeId + ".");
				}
				User = user;
				return Result.Success;
			});
		}

		/// <summary>
		/// Closes every window, then opens the applet: a to-do list on the dashboard, a task applet's
		/// configuration page, or another contained applet's view.
		/// </summary>
		public static Result Open(string moniker)
		{
			return Run(() =>
			{
				if (User == null)
				{
					return Fail("Sign in first.");
				}
				while (Windows.Count > 0)
				{
					PopWindow(Top.Applet);
				}
				ToDoGrid = null;
				Commands = null;
				Applet = (VisualApplet)Activator.CreateInstance(TypeOf(moniker));
				Applet.CurrentUser = User;
				IToDoList toDoList = Applet as IToDoList;
				if (toDoList != null)
				{
					Applet.Name = "ToDoList";
					Applet.Page = new Page();
					ToDoGrid = new Grid { ID = "ToDoList" };
					Applet.Page.Controls.Add(ToDoGrid);
					PushWindow("Dashboard", Applet);
					Commands = new MenuCommandCollection();
					Result result = toDoList.InitializeToDoListGrid(ToDoGrid, User, new StringDictionary());
					return result + toDoList.PopulateToDoListActionCommands(Commands);
				}
				ITaskApplet task = Applet as ITaskApplet;
				return task != null ? task.InitViewEx(null, null, "") : ((ContainedVisualApplet)Applet).InitViewEx(null, null);
			});
		}

		/// <summary>Calls the to-do list's menu command handler with the grid's ID.</summary>
		public static Result Command(string text)
		{
			return Run(() =>
			{
				MenuCommand command = Commands == null ? null : Commands.FirstOrDefault(c => c.Text == text);
				return command == null ? Fail("The to-do list has no command " + text + ".") : Invoke(Applet, command.Handler, ToDoGrid.ID);
			});
		}

		/// <summary>Selects rows of the top window's grid by key, then calls its OnSelect.</summary>
		public static Result Select(string gridId, params string[] keys)
		{
			return Run(() =>
			{
				Grid grid = Top == null ? null : FindControl(Top.Applet.Page, c => c is Grid && c.ID == gridId) as Grid;
				if (grid == null)
				{
					return Fail("The window has no grid " + gridId + ".");
				}
				grid.State.ClearSelections();
				Result result = Result.Success;
				foreach (string key in keys)
				{
					result += grid.State.SelectRowByKey(key, false);
				}
				return result.IsSuccess && grid.OnSelect != null ? result + Invoke(Top.Applet, grid.OnSelect) : result;
			});
		}

		/// <summary>Sets a control of the top window, then calls its OnChange.</summary>
		public static Result Set(string controlId, string value)
		{
			return Run(() =>
			{
				Control control = Top == null ? null : FindControl(Top.Applet.Page, c => c.ID == controlId);
				Result result = SetValue(control, value ?? "", controlId);
				EditBox editBox = control as EditBox;
				return result.IsSuccess && editBox != null && editBox.OnChange != null ? result + Invoke(Top.Applet, editBox.OnChange) : result;
			});
		}

		/// <summary>Calls a public method of the top window's applet.</summary>
		public static Result Call(string method)
		{
			return Run(() => Top == null ? Fail("No window is open.") : Invoke(Top.Applet, method));
		}

		/// <summary>Shows the to-do list's rows from to to (0-based).</summary>
		public static Result Rows(int from, int to)
		{
			return RunOnToDoList(() =>
			{
				IList rows = ToDoGrid.State.RecordSelectionDelegate(new RecordSelectionArgs(from, to));
				for (int i = 0; i < rows.Count; i++)
				{
					if (from + i < ToDoGrid.State.Rows.Count)
					{
						ToDoGrid.State.Rows[from + i] = (DataRow)rows[i];
					}
					else
					{
						ToDoGrid.State.Rows.Add((DataRow)rows[i]);
					}
				}
				return Result.Success;
			});
		}

		public static Result Sort(string columnId, bool ascending)
		{
			return RunOnToDoList(() => ToDoGrid.State.Sort(columnId, ascending));
		}

		public static Result Update()
		{
			return RunOnToDoList(() => ((IToDoList)Applet).UpdateToDoListGrid(ToDoGrid.ID, ToDoGrid.State, User, new StringDictionary()));
		}

		/// <summary>Opens the zoom applet of the to-do list's zoom column for the row with that key.</summary>
		public static Result Zoom(string key)
		{
			return RunOnToDoList(() =>
			{
				GridColumn column = ToDoGrid.Columns.FirstOrDefault(c => c.Zoom != null);
				DataRow row = ToDoGrid.State.Rows.FirstOrDefault(r => Converter.CastToString(r[ToDoGrid.KeyColumn]) == key);
				if (column == null || row == null)
				{
					return Fail("No row " + key + " to zoom.");
				}
				if (!User.HasAccess(column.ZoomAccessID))
				{
					return Fail("Access " + column.ZoomAccessID + " is needed to open " + column.Zoom + ".");
				}
				return CallApplet(column.Zoom, User, null, new[] { row[column.ZoomColumn] });
			});
		}

		/// <summary>Closes the top window.</summary>
		public static Result Close()
		{
			return Run(() =>
			{
				if (Top == null)
				{
					return Fail("No window is open.");
				}
				ChildVisualApplet child = Top.Applet as ChildVisualApplet;
				return child != null ? child.CloseWindow() : PopWindow(Top.Applet);
			});
		}

		#endregion

		#region Platform services

		/// <summary>The class of a moniker (a full name), from the assemblies loaded or the one named as its namespace.</summary>
		public static Type TypeOf(string moniker)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(moniker)).FirstOrDefault(t => t != null);
			for (int i = moniker.LastIndexOf('.'); type == null && i > 0; i = moniker.LastIndexOf('.', i - 1))
			{
				try
				{
					type = Assembly.Load(moniker.Substring(0, i)).GetType(moniker);
				}
				catch (IOException)
				{
				}
			}
			if (type == null)
			{
				throw new TypeLoadException("No class " + moniker + ".");
			}
			return type;
		}

		/// <summary>
		/// Makes the class that a view's @Page or @Control directive inherits and its wx: controls, nested
		/// as written, with their attributes set as properties; a user control goes into a new page.
		/// </summary>
		internal static Page LoadView(string path)
		{
			string markup = File.ReadAllText(path);
			Control root = (Control)Activator.CreateInstance(TypeOf(Regex.Match(markup, @"<%@\s*(?:Page|Control)\b[^%]*?Inherits=""([^""]+)""").Groups[1].Value));
			Stack<Control> parents = new Stack<Control>();
			parents.Push(root);
			foreach (Match tag in Regex.Matches(markup, @"<(/?)wx:(\w+)([^>]*?)(/?)>"))
			{
				if (tag.Groups[1].Value == "/")
				{
					parents.Pop();
					continue;
				}
				Control control = (Control)Activator.CreateInstance(typeof(Grid).Assembly.GetType("Welririx.UI.Web.Controls." + tag.Groups[2].Value, true));
				foreach (Match attribute in Regex.Matches(tag.Groups[3].Value, @"(\w+)=""([^""]*)"""))
				{
					PropertyInfo property = control.GetType().GetProperty(attribute.Groups[1].Value);
					if (property != null)
					{
						string value = attribute.Groups[2].Value;
						property.SetValue(control, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value)
							: Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
					}
				}
				FieldInfo field = root.GetType().GetField(control.ID ?? "", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null && field.FieldType.IsInstanceOfType(control))
				{
					field.SetValue(root, control);
				}
				parents.Peek().Controls.Add(control);
				if (tag.Groups[4].Value != "/")
				{
					parents.Push(control);
				}
			}
			Page page = root as Page;
			if (page == null)
			{
				page = new Page();
				page.Controls.Add(root);
			}
			return page;
		}

		/// <summary>The controls below root, in page order.</summary>
		public static IEnumerable<Control> Controls(Control root)
		{
			foreach (Control control in root == null ? Enumerable.Empty<Control>() : root.Controls.Cast<Control>())
			{
				yield return control;
				foreach (Control inner in Controls(control))
				{
					yield return inner;
				}
			}
		}

		internal static Control FindControl(Control root, Func<Control, bool> match)
		{
			return Controls(root).FirstOrDefault(match);
		}

		/// <summary>A Grid's State, an EditBox's Value, a Label's Text; null for other controls.</summary>
		public static object ValueOf(Control control)
		{
			if (control is Grid)
			{
				return ((Grid)control).State;
			}
			if (control is EditBox)
			{
				return ((EditBox)control).Value;
			}
			return control is System.Web.UI.WebControls.Label ? ((System.Web.UI.WebControls.Label)control).Text : null;
		}

		internal static Result SetValue(Control control, string value, string name)
		{
			if (control is EditBox)
			{
				((EditBox)control).Value = value;
			}
			else if (control is System.Web.UI.WebControls.Label)
			{
				((System.Web.UI.WebControls.Label)control).Text = value;
			}
			else
			{
				return Fail("Control " + name + " NOT FOUND.");
			}
			return Result.Success;
		}

		internal static void PushWindow(string title, VisualApplet applet)
		{
			Windows.Add(new Window { Title = title, Applet = applet });
			Log.Add("open " + title);
		}

		internal static Result PopWindow(VisualApplet applet)
		{
			Window window = Windows.LastOrDefault(w => w.Applet == applet);
			if (window == null)
			{
				return Fail(applet.Name + " has no open window.");
			}
			Windows.Remove(window);
			Log.Add("close " + window.Title);
			return Result.Success;
		}

		/// <summary>Makes the applet, gives it the user, and calls its public InitView overload that fits args.</summary>
		internal static Result CallApplet(string moniker, IAccessUser user, EventDelegate onClose, object[] args)
		{
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(TypeOf(moniker));
			applet.CurrentUser = user;
			applet.OnClose = onClose;
			MethodInfo initView = applet.GetType().GetMethods().FirstOrDefault(m => m.Name == "InitView"
				&& m.GetParameters().Length == args.Length
				&& m.GetParameters().Select((p, i) => p.ParameterType.IsInstanceOfType(args[i])).All(fits => fits));
			return initView == null ? Fail("No InitView of " + moniker + " fits.") : (Result)initView.Invoke(applet, args);
		}

		#endregion

		private static Result Invoke(object target, string method, params object[] args)
		{
			MethodInfo info = target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray());
			return info == null ? Fail(target.GetType().Name + " has no method " + method + ".") : (Result)info.Invoke(target, args);
		}

		private static Result Fail(string message)
		{
			return new Result(typeof(Host), 1, ResultSeverity.Error, message);
		}

		private static Result RunOnToDoList(Func<Result> act)
		{
			return Run(() => ToDoGrid == null ? Fail("No to-do list is open.") : act());
		}

		/// <summary>Runs an act; what it throws becomes a failed Result.</summary>
		private static Result Run(Func<Result> act)
		{
			try
			{
				return act();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				return e is ResultException ? ((ResultException)e).Result : new Result(typeof(Host), 1, ResultSeverity.Critical, e.Message, e);
			}
		}
	}
}
