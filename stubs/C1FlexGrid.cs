// 替身：C1.Win.C1FlexGrid 是没有注册源提供的商业表格，此处在 Windows Forms 的 DataGridView 上只实现本程序调用的成员。
using System;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace C1.Win.C1FlexGrid
{
	/// <summary>
	/// 单元格合并方式
	/// </summary>
	public enum AllowMergingEnum
	{
		None,
		FixedOnly
	}

	/// <summary>
	/// 排序方式
	/// </summary>
	public enum AllowSortingEnum
	{
		None
	}

	/// <summary>
	/// 按键动作
	/// </summary>
	public enum KeyActionEnum
	{
		None
	}

	/// <summary>
	/// 保存文件的选项
	/// </summary>
	[Flags]
	public enum FileFlags
	{
		None = 0,
		IncludeFixedCells = 1
	}

	/// <summary>
	/// 行集合：Count 与 Fixed 都计入标题行
	/// </summary>
	public class RowCollection
	{
		/// <summary>
		/// 所属表格
		/// </summary>
		private DataGridView _Grid;

		/// <summary>
		/// 构造函数
		/// </summary>
		public RowCollection(DataGridView Grid)
		{
			_Grid = Grid;
		}

		/// <summary>
		/// 行数，含标题行；绑定数据时不可改
		/// </summary>
		public int Count
		{
			get
			{
				return _Grid.Rows.Count + Fixed;
			}
			set
			{
				if (_Grid.DataSource == null && _Grid.ColumnCount > 0)
					_Grid.RowCount = value - Fixed;
			}
		}

		/// <summary>
		/// 固定（标题）行数
		/// </summary>
		public int Fixed
		{
			// Always 1 in this stub and cannot be set, unlike C1FlexGrid, where the number of
			// fixed rows is settable.
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// 默认行高
		/// </summary>
		public int DefaultSize
		{
			get
			{
				return _Grid.RowTemplate.Height;
			}
			set
			{
				_Grid.RowTemplate.Height = value;
			}
		}
	}

	/// <summary>
	/// 表格
	/// </summary>
	public class C1FlexGrid : DataGridView
	{
		/// <summary>
		/// AllowMerging, AllowSorting and KeyActionEnter only keep the value set in this stub and
		/// change nothing on screen, unlike C1FlexGrid, where they control merging, sorting and the
		/// Enter key.
		/// </summary>
		private AllowMergingEnum _AllowMerging;
		private AllowSortingEnum _AllowSorting;
		private KeyActionEnum _KeyActionEnter;
		/// <summary>
		/// ColumnInfo and StyleInfo are only stored in this stub, unlike C1FlexGrid, where setting
		/// them applies a column layout and styles.
		/// </summary>
		private string _ColumnInfo = string.Empty;
		private string _StyleInfo = string.Empty;
		private RowCollection _Rows;

		/// <summary>
		/// 构造函数
		/// </summary>
		public C1FlexGrid()
		{
			_Rows = new RowCollection(this);
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
		}

		#region 属性
		/// <summary>
		/// 单元格合并方式
		/// </summary>
		public AllowMergingEnum AllowMerging
		{
			get
			{
				return _AllowMerging;
			}
			set
			{
				_AllowMerging = value;
			}
		}

		/// <summary>
		/// 排序方式
		/// </summary>
		public AllowSortingEnum AllowSorting
		{
			get
			{
				return _AllowSorting;
			}
			set
			{
				_AllowSorting = value;
			}
		}

		/// <summary>
		/// 回车键的动作
		/// </summary>
		public KeyActionEnum KeyActionEnter
		{
			get
			{
				return _KeyActionEnter;
			}
			set
			{
				_KeyActionEnter = value;
			}
		}

		/// <summary>
		/// 列的布局串
		/// </summary>
		public string ColumnInfo
		{
			get
			{
				return _ColumnInfo;
			}
			set
			{
				_ColumnInfo = value;
			}
		}

		/// <summary>
		/// 样式串
		/// </summary>
		public string StyleInfo
		{
			get
			{
				return _StyleInfo;
			}
			set
			{
				_StyleInfo = value;
			}
		}

		/// <summary>
		/// 行集合
		/// </summary>
		public new RowCollection Rows
		{
			get
			{
				return _Rows;
			}
		}

		/// <summary>
		/// 是否可编辑
		/// </summary>
		public bool AllowEditing
		{
			get
			{
				return !this.ReadOnly;
			}
			set
			{
				this.ReadOnly = !value;
			}
		}

		/// <summary>
		/// 当前行，含标题行；设为标题行时结束正在进行的编辑
		/// </summary>
		public int Row
		{
			get
			{
				return this.CurrentCell == null ? -1 : this.CurrentCell.RowIndex + _Rows.Fixed;
			}
			set
			{
				MoveTo(value - _Rows.Fixed, Col);
			}
		}

		/// <summary>
		/// 当前列；设为 -1 时结束正在进行的编辑
		/// </summary>
		public int Col
		{
			get
			{
				return this.CurrentCell == null ? -1 : this.CurrentCell.ColumnIndex;
			}
			set
			{
				MoveTo(Row - _Rows.Fixed, value);
			}
		}

		/// <summary>
		/// 按行号（含标题行）与列名取得单元格的值
		/// </summary>
		public object this[int RowIndex, string ColumnName]
		{
			get
			{
				return base.Rows[RowIndex - _Rows.Fixed].Cells[ColumnName].Value;
			}
		}
		#endregion

		/// <summary>
		/// 保存为 Excel 97-2003 工作簿：一个工作表，含标题行时先写各列标题，数字写为数值
		/// </summary>
		public void SaveExcel(string FileName, string SheetName, FileFlags Flags)
		{
			HSSFWorkbook Workbook = new HSSFWorkbook();
			ISheet Sheet = Workbook.CreateSheet(SheetName);
			int SheetRow = 0;
			if ((Flags & FileFlags.IncludeFixedCells) != 0)
			{
				IRow Header = Sheet.CreateRow(SheetRow++);
				foreach (DataGridViewColumn Column in this.Columns)
					Header.CreateCell(Column.Index).SetCellValue(Column.HeaderText);
			}
			foreach (DataGridViewRow GridRow in base.Rows)
			{
				IRow Row = Sheet.CreateRow(SheetRow++);
				foreach (DataGridViewCell Cell in GridRow.Cells)
				{
					if (Cell.Value is decimal || Cell.Value is int || Cell.Value is double)
						Row.CreateCell(Cell.ColumnIndex).SetCellValue(Convert.ToDouble(Cell.Value));
					else
						Row.CreateCell(Cell.ColumnIndex).SetCellValue(Convert.ToString(Cell.Value));
				}
			}
			using (FileStream Stream = File.Create(FileName))
				Workbook.Write(Stream);
		}

		/// <summary>
		/// 移到数据区的单元格；不在数据区时只结束编辑
		/// </summary>
		private void MoveTo(int DataRow, int DataCol)
		{
			this.EndEdit();
			if (DataRow >= 0 && DataRow < base.Rows.Count && DataCol >= 0 && DataCol < this.ColumnCount)
				this.CurrentCell = base.Rows[DataRow].Cells[DataCol];
		}
	}
}
