/*
 * Tests export to and import from Excel on the report screen, driving it through Screen, which
 * hands each modal dialog the next queued answer in order. Each test queues its answers (query
 * conditions, file names) in the order its button clicks will raise the dialogs. Workbook builds
 * .xls input files with NPOI as one sheet of string cells. Exported files are read back with NPOI
 * to check headers and figures.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.UR.Tests
{
	/// <summary>
	/// 导出到 Excel 与从 Excel 导入
	/// </summary>
	public class ExcelTests
	{
		/// <summary>
		/// The six-column template header row. Import tests use it as the first sheet row so the
		/// file passes the template check; the five-column copy in the refusal test fails that
		/// check.
		/// </summary>
		private static readonly string[] Headers = { "项目编码", "项目名称", "行次", "年初数", "本期数", "累计数" };

		/// <summary>
		/// 临时文件名，文件不存在
		/// </summary>
		private static string NewFile()
		{
			// A GUID name keeps runs from sharing a file. The file is not created here, so only an
			// export writes it, and the cancel check can test that it is absent.
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
		}

		/// <summary>
		/// 写一个工作簿：一个工作表，各行依次写入
		/// </summary>
		private static string Workbook(string SheetName, params string[][] Rows)
		{
			string Name = NewFile();
			HSSFWorkbook Book = new HSSFWorkbook();
			ISheet Sheet = Book.CreateSheet(SheetName);
			for (int i = 0; i < Rows.Length; i++)
			{
				IRow Row = Sheet.CreateRow(i);
				for (int j = 0; j < Rows[i].Length; j++)
					Row.CreateCell(j).SetCellValue(Rows[i][j]);
			}
			// The using block closes the stream before the screen opens the file.
			using (FileStream Stream = File.Create(Name))
				Book.Write(Stream);
			return Name;
		}

		[Fact]
		public void ExportWritesTheHeadersAndRowsAndCancelWritesNothing()
		{
			string Name = NewFile();
			// Queued answers are the query condition, then the file name for the first export. The
			// second export finds the queue empty, so Screen closes the file dialog and nothing is
			// written.
			using (Screen Opened = new Screen("admin", true, Screen.Query("ReportCode", "ZB02", "KjYearPeriod", "2026-12"), Screen.FileName(Name)))
			{
				Opened.Click("ExportButton");
				ISheet Sheet;
				using (FileStream Stream = File.OpenRead(Name))
					Sheet = new HSSFWorkbook(Stream).GetSheet("个别报表");
				// Row 0 is the header. LastRowNum is a zero-based index, so 3 means four sheet
				// rows: the header plus three report items.
				Assert.Equal("累计数", Sheet.GetRow(0).GetCell(5).StringCellValue);
				Assert.Equal("营业成本", Sheet.GetRow(2).GetCell(1).StringCellValue);
				Assert.Equal(10400, Sheet.GetRow(2).GetCell(5).NumericCellValue);
				Assert.Equal(3, Sheet.LastRowNum);

				File.Delete(Name);
				Opened.Click("ExportButton");
				Assert.False(File.Exists(Name));
			}
		}

		[Fact]
		public void ImportBeforeAnyQueryAsksForTheReport()
		{
			using (Screen Opened = new Screen("admin", true))
			{
				Opened.Click("ImportButton");
				// No query has set a report code yet, so import stops with a message, which Screen
				// records and closes.
				Assert.Equal(new[] { "请先确定报表编码！" }, Opened.Messages);
			}
		}

		[Fact]
		public void ImportFillsTheGridWithTheSheetAndTheConditionAndSaves()
		{
			string Name = Workbook("个别报表", Headers, new[] { "0101", "货币资金", "1", "10", "20", "30" }, new[] { "0102", "应收账款", "2", "", "5", "" });
			Action<Form> Condition = Screen.Query("CompanyID", "02", "ForeignCurrCode", "USD", "AccRate", "7.1");
			// Condition is queued twice: once for the startup query and once for the condition
			// dialog that import raises after the file dialog has taken the file name.
			using (Screen Opened = new Screen("admin", true, Condition, Screen.FileName(Name), Condition))
			{
				Opened.Click("ImportButton");
				GridInput Grid = Opened.Find<GridInput>("gridInputFixedRow");
				// The two sheet data rows land at grid rows 1 and 2, and row 0 holds none of them,
				// so the count is 3.
				Assert.Equal(3, Grid.Rows.Count);
				Assert.Equal("应收账款", Grid[2, "ReportItemName"]);
				// The imported value stays the string "20", while after save and query it comes
				// back as the decimal 20m.
				Assert.Equal("20", Grid[1, "CData"]);
				// ReportCode is not set in Condition, so the dialog's default ZB01 is kept
				// alongside 02, USD and 7.1.
				Assert.Equal("02|ZB01|USD|7.1", string.Join("|", Grid[2, "CompanyID"], Grid[2, "ReportCode"], Grid[2, "ForeignCurrCode"], Grid[2, "AccRate"]));
				// KjYear and Period come from the current date, not from the sheet or the
				// condition.
				Assert.Equal(DateTime.Now.Year + "|" + DateTime.Now.Month, Grid[2, "KjYear"] + "|" + Grid[2, "Period"]);

				Opened.Click("SaveButton");
				Opened.Click("QueryButton");
				Assert.Equal(new[] { "保存完毕！" }, Opened.Messages);
				Assert.Equal(20m, Opened.Find<GridInput>("gridInputFixedRow")[1, "CData"]);
			}
		}

		[Fact]
		public void ImportRefusesAWrongTemplateAndStopsOnAnEmptySheet()
		{
			// The three files are a wrong sheet name, a five-column header, and a correct header
			// with no data rows. They are answered in the same order as the three import clicks.
			string[] Names = { Workbook("Sheet1", Headers), Workbook("个别报表", new[] { "项目编码", "项目名称", "行次", "年初数", "本期数" }), Workbook("个别报表", Headers) };
			using (Screen Opened = new Screen("admin", true, Screen.Query(), Screen.FileName(Names[0]), Screen.FileName(Names[1]), Screen.FileName(Names[2])))
			{
				foreach (string Name in Names)
					Opened.Click("ImportButton");
				Assert.Equal(new[] { "所导入的电子表格模板有错误！", "所导入的电子表格模板有错误！", "无数据,导入中止！" }, Opened.Messages);
				// The grid still holds the 7 rows from the startup query, so refused and empty
				// imports leave it unchanged.
				Assert.Equal(7, Opened.Find<GridInput>("gridInputFixedRow").Rows.Count);
			}
		}

		[Fact]
		public void AnExportedFileImportsAgain()
		{
			string Name = NewFile();
			// The same file name is queued twice: once for the export dialog and once for the
			// import dialog.
			using (Screen Opened = new Screen("admin", true, Screen.Query(), Screen.FileName(Name), Screen.FileName(Name)))
			{
				Opened.Click("ExportButton");
				Opened.Click("ImportButton");
				GridInput Grid = Opened.Find<GridInput>("gridInputFixedRow");
				Assert.Equal(7, Grid.Rows.Count);
				Assert.Equal("实收资本", Grid[6, "ReportItemName"]);
				// After import, SData cells hold strings rather than the decimals a query returns.
				Assert.IsType<string>(Grid[6, "SData"]);
			}
		}
	}
}
