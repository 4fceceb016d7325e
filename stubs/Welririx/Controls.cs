// Stand-in for the Welririx platform: Welririx.UI.Web.Controls (grid, edit box, label, group area,
// menu commands), on System.Web's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls
{
	public enum GridColumnSortMethod { ByName }

	public class GridColumn
	{
		public GridColumn(string id, string caption)
		{
			ID = id;
			Caption = caption;
		}

		public string ID { get; private set; }
		public string Caption { get; private set; }
		public DataType DataType { get; set; }
		public EditBox.TextFormats Format { get; set; }
		public bool HideAlways { get; set; }
		public string ToolTip { get; set; }
		public Unit Width { get; set; }
		public int ZoomAccessID { get; set; }
		public string ZoomColumn { get; set; }
		public string Zoom { get; set; }
		public string SortProviderAs { get; set; }
		public int DecimalPlaces { get; set; }
		public GridColumnSortMethod SortMethod { get; set; }
	}

	public class Grid : WebControl
	{
		public Grid()
		{
			Columns = new List<GridColumn>();
			State = new GridState(this);
		}

		public List<GridColumn> Columns { get; private set; }
		public bool MultiSelect { get; set; }
		public bool CanSort { get; set; }
		public string KeyColumn { get; set; }
		public string SortColumn { get; set; }
		public bool SortAscending { get; set; }

		/// <summary>The applet method the host calls after a selection.</summary>
		public string OnSelect { get; set; }

		public GridState State { get; private set; }

		public Result AddData(DataTable data)
		{
			return State.AddData(data);
		}

		public Result AddData(FreeFormPager pager)
		{
			return State.AddData(pager);
		}
	}

	public class RecordSelectionArgs
	{
		public RecordSelectionArgs(int from, int to)
		{
			From = from;
			To = to;
		}

		/// <summary>0-based rows.</summary>
		public int From { get; private set; }
		public int To { get; private set; }
	}

	public class GridCell
	{
		public GridCell(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}

	public class GridCellCollection
	{
		private readonly DataRow m_Row;

		public GridCellCollection(DataRow row)
		{
			m_Row = row;
		}

		public GridCell this[int index]
		{
			get { return new GridCell(m_Row[index]); }
		}

		public GridCell this[string column]
		{
			get { return new GridCell(m_Row[column]); }
		}
	}

	public class GridRow
	{
		public GridRow(DataRow row)
		{
			Cells = new GridCellCollection(row);
		}

		public GridCellCollection Cells { get; private set; }
	}

	/// <summary>
	/// A grid's data source, the rows it shows and its selection (the key values, in selection order).
	/// </summary>
	public class GridState
	{
		private readonly Grid m_Grid;
		private readonly List<string> m_SelectedKeys = new List<string>();

		public GridState(Grid grid)
		{
			m_Grid = grid;
			Rows = new List<DataRow>();
		}

		/// <summary>The DataTable or FreeFormPager last added.</summary>
		public object DataSource { get; private set; }

		/// <summary>The rows shown.</summary>
		public List<DataRow> Rows { get; private set; }

		/// <summary>The host calls it for rows past those shown.</summary>
		public Func<RecordSelectionArgs, IList> RecordSelectionDelegate { get; set; }

		public List<GridRow> SelectedRows
		{
			get
			{
				return m_SelectedKeys.Select(k => Rows.FirstOrDefault(r => KeyOf(r) == k)).Where(r => r != null)
					.Select(r => new GridRow(r)).ToList();
			}
		}

		public object SelectedKey
		{
			get
			{
				List<GridRow> selected = SelectedRows;
				return selected.Count > 0 ? selected[0].Cells[m_Grid.KeyColumn].Value : null;
			}
		}

		private string KeyOf(DataRow row)
		{
			return Converter.CastToString(row[m_Grid.KeyColumn]);
		}

		public Result SelectRowByKey(object key, bool clearOthers)
		{
			string sKey = Converter.CastToString(key);
			if (!Rows.Any(r => KeyOf(r) == sKey))
			{
				return new Result(this, 1, ResultSeverity.NoDataFound, "No row of " + m_Grid.ID + " has the key " + sKey + ".");
			}
			if (clearOthers || !m_Grid.MultiSelect)
			{
				m_SelectedKeys.Clear();
			}
			if (!m_SelectedKeys.Contains(sKey))
			{
				m_SelectedKeys.Add(sKey);
			}
			return Result.Success;
		}

		public void ClearSelections()
		{
			m_SelectedKeys.Clear();
		}

		public void ClearData()
		{
			Rows.Clear();
		}

		public Result AddData(DataTable data)
		{
			DataSource = data;
			Refresh(true);
			return Result.Success;
		}

		public Result AddData(FreeFormPager pager)
		{
			DataSource = pager;
			Refresh(true);
			return Result.Success;
		}

		/// <summary>Shows the rows of the data source again.</summary>
		public void Refresh(bool reload)
		{
			DataTable data = DataSource is FreeFormPager ? ((FreeFormPager)DataSource).DataTable : DataSource as DataTable;
			if (reload && data != null)
			{
				Rows.Clear();
				Rows.AddRange(data.Rows.Cast<DataRow>());
			}
		}

		/// <summary>Orders a pager data source by the column's SortProviderAs and reads its first page again.</summary>
		public Result Sort(string columnId, bool ascending)
		{
			GridColumn column = m_Grid.Columns.FirstOrDefault(c => c.ID == columnId);
			FreeFormPager pager = DataSource as FreeFormPager;
			if (column == null || column.SortProviderAs == null || pager == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "Grid " + m_Grid.ID + " cannot sort by " + columnId + ".");
			}
			pager.Ordering = column.SortProviderAs + (ascending ? " ASC" : " DESC");
			pager.GetPage(1, pager.PageSize, true);
			m_Grid.SortColumn = columnId;
			m_Grid.SortAscending = ascending;
			Refresh(true);
			return Result.Success;
		}
	}

	public class MenuCommand
	{
		public MenuCommand(string text, string handler)
		{
			Text = text;
			Handler = handler;
		}

		public string Text { get; private set; }

		/// <summary>The name of the applet method that handles it.</summary>
		public string Handler { get; private set; }
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
	}

	public class EditBox : WebControl
	{
		public enum TextFormats { Text, Integer, ShortDate, Currency }

		public string Value { get; set; } = "";

		/// <summary>The applet method the host calls after a change.</summary>
		public string OnChange { get; set; }
	}

	public class GroupArea : Panel
	{
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}
}
