// Stand-in for the Welririx platform: Welririx.UI and Welririx.UI.Web (pages, page commands and the
// visual applets that the host shows in windows).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI
{
	public interface IToDoList
	{
		Result InitializeToDoListGrid(Grid oGrid, IAccessUser oUser, StringDictionary oParameters);
		Result UpdateToDoListGrid(string sGridId, GridState oGridState, IAccessUser oUser, StringDictionary oParameters);
		Result PopulateToDoListActionCommands(MenuCommandCollection oCommands);
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	/// <summary>A page; the commands it receives go to the host's log.</summary>
	public class Page : System.Web.UI.Page
	{
		public Result AddCommand(Command command)
		{
			Host.Log.Add(command.ToString());
			return Result.Success;
		}
	}

	public abstract class Command
	{
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { Information }

		private readonly string m_Text;
		private readonly MessageBoxType m_Type;

		public CmdShowMessageBox(string text, MessageBoxType type)
		{
			m_Text = text;
			m_Type = type;
		}

		public override string ToString()
		{
			return "message box (" + m_Type + "): " + m_Text;
		}
	}

	public class CmdSetFocus : Command
	{
		private readonly string m_Name;

		public CmdSetFocus(string name)
		{
			m_Name = name;
		}

		public override string ToString()
		{
			return "focus: " + m_Name;
		}
	}

	public class CmdSetValidationMsg : Command
	{
		private readonly string m_ControlID;
		private readonly string m_Text;

		public CmdSetValidationMsg(string controlId, string text)
		{
			m_ControlID = controlId;
			m_Text = text;
		}

		public override string ToString()
		{
			return "validation message on " + m_ControlID + ": " + m_Text;
		}
	}

	/// <summary>
	/// An applet the host shows: its state, its page's controls, and the windows and applets it opens.
	/// </summary>
	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		protected VisualApplet()
		{
			Name = GetType().Name;
		}

		public IAccessUser CurrentUser { get; set; }
		public Page Page { get; set; }
		public string Name { get; set; }

		/// <summary>Called with the values of CloseModalView(true, values).</summary>
		internal EventDelegate OnClose { get; set; }

		/// <summary>The folder of the views: the applet assembly's folder (where it was loaded from, when shadow copied).</summary>
		protected string PagePath
		{
			get { return Path.GetDirectoryName(new System.Uri(GetType().Assembly.CodeBase).LocalPath); }
		}

		/// <summary>The applet's view; a to-do list has none of its own.</summary>
		protected virtual string PageUrl
		{
			get { return null; }
		}

		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected internal virtual void CleanUpStateSettings() { }

		protected void SaveStateValue(string key, object value) { m_State[key] = value; }
		protected void ClearStateValue(string key) { m_State.Remove(key); }

		protected object GetStateValue(string key)
		{
			object value;
			return m_State.TryGetValue(key, out value) ? value : null;
		}

		protected object NewComponent(string moniker, IAccessUser user)
		{
			object component = System.Activator.CreateInstance(Host.TypeOf(moniker));
			if (component is Component)
			{
				((Component)component).CurrentUser = user;
			}
			return component;
		}

		protected T NewComponent<T>()
		{
			T component = ServerApplication.NewComponent<T>();
			if (component is Component)
			{
				(component as Component).CurrentUser = CurrentUser;
			}
			return component;
		}

		protected Control FindControl(string id)
		{
			return Host.FindControl(Page, c => c.ID == id);
		}

		protected string GetDecoratedName(string id)
		{
			return Name + "_" + id;
		}

		protected object GetControlValue(string decoratedName)
		{
			return Host.ValueOf(Host.FindControl(Page, c => Host.ValueOf(c) != null && GetDecoratedName(c.ID) == decoratedName));
		}

		protected object GetControlValueContaining(string text)
		{
			return Host.ValueOf(FindControlContaining(text));
		}

		protected Result SetControlValueContaining(string text, object value)
		{
			return Host.SetValue(FindControlContaining(text), Converter.CastToString(value), text);
		}

		/// <summary>The control whose ID is text, else the first whose decorated name holds it.</summary>
		private Control FindControlContaining(string text)
		{
			return Host.FindControl(Page, c => Host.ValueOf(c) != null && c.ID == text)
				?? Host.FindControl(Page, c => Host.ValueOf(c) != null && GetDecoratedName(c.ID).Contains(text));
		}

		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type = CmdShowMessageBox.MessageBoxType.Information)
		{
			return Page.AddCommand(new CmdShowMessageBox(text, type));
		}

		protected Result CallChildApplet(string moniker, EventDelegate onClose, object[] args)
		{
			return Host.CallApplet(moniker, CurrentUser, onClose, args);
		}

		protected Result SystemPopupSearch(string moniker, string field)
		{
			Host.Log.Add("search request: " + moniker + " " + field);
			return Result.Success;
		}

		/// <summary>Loads the view at url into a new page, shows it in a window, then loads the values.</summary>
		internal Result OpenView(string url, string title)
		{
			Page = Host.LoadView(url);
			Host.PushWindow(title, this);
			Result result = SetDefaultValues();
			if (result.IsSuccess)
			{
				result += InitialLoad();
			}
			return result;
		}
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			return OpenView(url, title);
		}

		protected internal Result CloseWindow()
		{
			CleanUpStateSettings();
			return Host.PopWindow(this);
		}

		/// <summary>Closes the window; when ok, the onClose given to CallChildApplet receives values.</summary>
		protected Result CloseModalView(bool ok, object[] values)
		{
			Result result = CloseWindow();
			if (ok && OnClose != null)
			{
				result += OnClose(values);
			}
			return result;
		}
	}

	public abstract class ContainedVisualApplet : VisualApplet
	{
		public Result InitViewEx(object key, string id)
		{
			return OpenView(PageUrl, Name);
		}
	}
}
