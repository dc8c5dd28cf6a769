/*
 * A data-entry grid built on C1FlexGrid. GridDataSource binds a DataTable and titles each column
 * from its DataColumn Caption. The remaining properties keep option values in plain fields: style
 * codes, row heights, sum-row settings and permission flags.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 输入表格
	/// </summary>
	public class GridInput : C1.Win.C1FlexGrid.C1FlexGrid
	{
		private Image _CellButtonImage;
		private DataTable _Colmns;
		private bool _CopyOperation;
		private int _DataRows;
		private string _DataTableName = string.Empty;
		private int _FixedRowHeigth;
		private string _GridStylesCode = string.Empty;
		private int _OperationState;
		private bool _Print;
		private bool _ReferenceDataOperation;
		private bool _Resume;
		private bool _ReturnData;
		private int _RowHeigth;
		private string _SelectColumnName = string.Empty;
		private bool _ShowDelete;
		private bool _ShowErrMessage;
		private bool _ShowFixedRowInput;
		private bool _ShowInsert;
		private bool _ShowSelectColumn;
		private bool _ShowSumGrid;
		private DataTable _StylesData;
		private DataTable _StylesDataColmns;
		private DataSet _StylesDatas;
		private Color _SumGridBackColor;
		private string _SumLabel = string.Empty;

		#region 属性
		/// <summary>
		/// 表格的数据：显示各行，列以标题为表头
		/// </summary>
		public DataTable GridDataSource
		{
			get
			{
				// An explicit cast, so a DataSource that is not a DataTable throws; null reads as
				// null.
				return (DataTable)this.DataSource;
			}
			set
			{
				this.DataSource = value;
				// A null table clears the binding and leaves the headers as they are.
				if (value == null)
					return;
				// Each column's DataPropertyName must name a column of the table; otherwise
				// Columns[...] gives null and reading Caption throws. A Caption that was never set
				// falls back to the column name, so such a column shows its name as the header.
				foreach (DataGridViewColumn Column in this.Columns)
					Column.HeaderText = value.Columns[Column.DataPropertyName].Caption;
			}
		}

		/// <summary>
		/// 单元格按钮图片
		/// </summary>
		public Image CellButtonImage
		{
			get
			{
				return _CellButtonImage;
			}
			set
			{
				_CellButtonImage = value;
			}
		}

		/// <summary>
		/// 列定义
		/// </summary>
		public DataTable Colmns
		{
			get
			{
				return _Colmns;
			}
			set
			{
				_Colmns = value;
			}
		}

		/// <summary>
		/// 允许复制
		/// </summary>
		public bool CopyOperation
		{
			get
			{
				return _CopyOperation;
			}
			set
			{
				_CopyOperation = value;
			}
		}

		/// <summary>
		/// 数据行数
		/// </summary>
		public int DataRows
		{
			get
			{
				return _DataRows;
			}
			set
			{
				_DataRows = value;
			}
		}

		/// <summary>
		/// 数据表名
		/// </summary>
		public string DataTableName
		{
			get
			{
				return _DataTableName;
			}
			set
			{
				_DataTableName = value;
			}
		}

		/// <summary>
		/// 标题行高
		/// </summary>
		public int FixedRowHeigth
		{
			get
			{
				return _FixedRowHeigth;
			}
			set
			{
				_FixedRowHeigth = value;
			}
		}

		/// <summary>
		/// 表格样式码
		/// </summary>
		public string GridStylesCode
		{
			get
			{
				return _GridStylesCode;
			}
			set
			{
				_GridStylesCode = value;
			}
		}

		/// <summary>
		/// 操作状态
		/// </summary>
		public int OperationState
		{
			get
			{
				return _OperationState;
			}
			set
			{
				_OperationState = value;
			}
		}

		/// <summary>
		/// 允许打印
		/// </summary>
		public bool Print
		{
			get
			{
				return _Print;
			}
			set
			{
				_Print = value;
			}
		}

		/// <summary>
		/// 参照数据操作
		/// </summary>
		public bool ReferenceDataOperation
		{
			get
			{
				return _ReferenceDataOperation;
			}
			set
			{
				_ReferenceDataOperation = value;
			}
		}

		/// <summary>
		/// 允许恢复
		/// </summary>
		public bool Resume
		{
			get
			{
				return _Resume;
			}
			set
			{
				_Resume = value;
			}
		}

		/// <summary>
		/// 返回数据
		/// </summary>
		public bool ReturnData
		{
			get
			{
				return _ReturnData;
			}
			set
			{
				_ReturnData = value;
			}
		}

		/// <summary>
		/// 行高
		/// </summary>
		public int RowHeigth
		{
			get
			{
				return _RowHeigth;
			}
			set
			{
				_RowHeigth = value;
			}
		}

		/// <summary>
		/// 选择列名
		/// </summary>
		public string SelectColumnName
		{
			get
			{
				return _SelectColumnName;
			}
			set
			{
				_SelectColumnName = value;
			}
		}

		/// <summary>
		/// 显示删除
		/// </summary>
		public bool ShowDelete
		{
			get
			{
				return _ShowDelete;
			}
			set
			{
				_ShowDelete = value;
			}
		}

		/// <summary>
		/// 显示错误信息
		/// </summary>
		public bool ShowErrMessage
		{
			get
			{
				return _ShowErrMessage;
			}
			set
			{
				_ShowErrMessage = value;
			}
		}

		/// <summary>
		/// 显示标题行输入
		/// </summary>
		public bool ShowFixedRowInput
		{
			get
			{
				return _ShowFixedRowInput;
			}
			set
			{
				_ShowFixedRowInput = value;
			}
		}

		/// <summary>
		/// 显示插入
		/// </summary>
		public bool ShowInsert
		{
			get
			{
				return _ShowInsert;
			}
			set
			{
				_ShowInsert = value;
			}
		}

		/// <summary>
		/// 显示选择列
		/// </summary>
		public bool ShowSelectColumn
		{
			get
			{
				return _ShowSelectColumn;
			}
			set
			{
				_ShowSelectColumn = value;
			}
		}

		/// <summary>
		/// 显示合计表格
		/// </summary>
		public bool ShowSumGrid
		{
			get
			{
				return _ShowSumGrid;
			}
			set
			{
				_ShowSumGrid = value;
			}
		}

		/// <summary>
		/// 样式数据
		/// </summary>
		public DataTable StylesData
		{
			get
			{
				return _StylesData;
			}
			set
			{
				_StylesData = value;
			}
		}

		/// <summary>
		/// 样式数据列
		/// </summary>
		public DataTable StylesDataColmns
		{
			get
			{
				return _StylesDataColmns;
			}
			set
			{
				_StylesDataColmns = value;
			}
		}

		/// <summary>
		/// 样式数据集
		/// </summary>
		public DataSet StylesDatas
		{
			get
			{
				return _StylesDatas;
			}
			set
			{
				_StylesDatas = value;
			}
		}

		/// <summary>
		/// 合计表格背景色
		/// </summary>
		public Color SumGridBackColor
		{
			get
			{
				return _SumGridBackColor;
			}
			set
			{
				_SumGridBackColor = value;
			}
		}

		/// <summary>
		/// 合计标签
		/// </summary>
		public string SumLabel
		{
			get
			{
				return _SumLabel;
			}
			set
			{
				_SumLabel = value;
			}
		}
		#endregion
	}
}
