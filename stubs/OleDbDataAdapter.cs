// 替身：Microsoft Jet 4.0 OLE DB 提供程序是这些机器没有的 Windows 组件，Mono 也未实现 OleDb。
// 此类编入程序（编译器以 CS0436 警告后采用它），用 NPOI 打开连接串中 Data Source 所指的工作簿，
// 以第一行为列名（HDR=Yes）、每个单元格为文本（IMEX=1），照 Jet 的方式回答界面的 SELECT。
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
	/// <summary>
	/// 读取 Excel 工作表的数据适配器
	/// </summary>
	public class OleDbDataAdapter
	{
		/// <summary>
		/// 查询语句
		/// </summary>
		private string _SelectCommandText;
		/// <summary>
		/// 连接串
		/// </summary>
		private string _ConnectionString;

		/// <summary>
		/// 构造函数
		/// </summary>
		public OleDbDataAdapter(string SelectCommandText, string ConnectionString)
		{
			_SelectCommandText = SelectCommandText;
			_ConnectionString = ConnectionString;
		}

		/// <summary>
		/// 执行 SELECT 项 AS 名称, … FROM [工作表$]：项为 '文本'、数字或工作表的列；工作表或列不存在时抛出异常
		/// </summary>
		public int Fill(DataTable Table)
		{
			Match Select = Regex.Match(_SelectCommandText, @"^\s*SELECT\s+(.+)\s+FROM\s+\[(.+)\$\]\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			ISheet Sheet;
			// Only Data Source is read from the connection string; the provider and extended
			// properties are ignored, unlike OleDbDataAdapter, which hands the string to the named
			// OLE DB provider.
			using (FileStream Stream = File.OpenRead(Regex.Match(_ConnectionString, "Data Source=([^;]*)").Groups[1].Value))
				Sheet = new HSSFWorkbook(Stream).GetSheet(Select.Groups[2].Value);
			if (Sheet == null)
				throw new InvalidOperationException("找不到工作表 " + Select.Groups[2].Value);
			DataFormatter Formatter = new DataFormatter();
			List<ICell> Header = Sheet.GetRow(Sheet.FirstRowNum).Cells;
			List<Func<IRow, object>> Items = new List<Func<IRow, object>>();
			foreach (Match Item in Regex.Matches(Select.Groups[1].Value, @"\s*('(?:[^']|'')*'|[^,']+?)\s+AS\s+(\w+)\s*(,|$)", RegexOptions.IgnoreCase))
			{
				string Expression = Item.Groups[1].Value;
				if (!Table.Columns.Contains(Item.Groups[2].Value))
					Table.Columns.Add(Item.Groups[2].Value);
				ICell Column = Header.FirstOrDefault(Cell => Formatter.FormatCellValue(Cell) == Expression);
				if (Expression.StartsWith("'"))
					Items.Add(Row => Expression.Substring(1, Expression.Length - 2).Replace("''", "'"));
				else if (Regex.IsMatch(Expression, @"^-?[\d.]+$"))
					Items.Add(Row => Expression);
				else if (Column != null)
					Items.Add(Row => Row.GetCell(Column.ColumnIndex) == null ? (object)DBNull.Value : Formatter.FormatCellValue(Row.GetCell(Column.ColumnIndex)));
				else
					throw new InvalidOperationException("找不到列 " + Expression);
			}
			int Count = 0;
			for (int i = Sheet.FirstRowNum + 1; i <= Sheet.LastRowNum; i++, Count++)
			{
				IRow Row = Sheet.GetRow(i) ?? Sheet.CreateRow(i);
				Table.Rows.Add(Items.Select(Item => Item(Row)).ToArray());
			}
			return Count;
		}
	}
}
