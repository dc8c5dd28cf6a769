/*
 * Tests page setup, preview and printing. The Preview answer stores the PrintPreviewDialog's
 * document in _Previewed and closes the dialog, so the assertions examine the document after the
 * click returns. Pages counts pages by printing through a PreviewPrintController. The print test
 * expects the default printer to write PDFs to a PDF folder under HOME, then reads them with
 * poppler's pdftotext and pdfinfo.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.UR.Tests
{
	/// <summary>
	/// 打印设置、打印预览与打印
	/// </summary>
	public class PrintTests
	{
		/// <summary>
		/// 预览中的文档
		/// </summary>
		private PrintDocument _Previewed;

		/// <summary>
		/// 预览对话框的回答：记下文档后关闭
		/// </summary>
		private Action<Form> Preview()
		{
			return Dialog =>
			{
				_Previewed = ((PrintPreviewDialog)Dialog).Document;
				Dialog.Close();
			};
		}

		/// <summary>
		/// 打印设置中选择横向页面
		/// </summary>
		private static void ChooseLandscape(Form Dialog)
		{
			((RadioButton)Screen.Input(Dialog, "radio_landscape")).Checked = true;
			((Button)Dialog.AcceptButton).PerformClick();
		}

		[Fact]
		public void LandscapeChosenInPageSetupIsUsedByPreview()
		{
			// Answers in click order: startup query, first preview, page setup, second preview.
			using (Screen Opened = new Screen("admin", true, Screen.Query(), Preview(), ChooseLandscape, Preview()))
			{
				Opened.Click("PrintViewButton");
				// The page is portrait until page setup chooses landscape, and the next preview
				// keeps that setting.
				Assert.False(_Previewed.DefaultPageSettings.Landscape);
				Opened.Click("PrintSetButton");
				Opened.Click("PrintViewButton");
				Assert.True(_Previewed.DefaultPageSettings.Landscape);
			}
		}

		[Fact]
		public void PreviewGoesOnToAnotherPageWhenTheRowsDoNotFit()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query(), Preview(), Preview()))
			{
				Opened.Click("PrintViewButton");
				Assert.Equal(1, Pages(_Previewed));
				GridInput Grid = Opened.Find<GridInput>("gridInputFixedRow");
				// Fifty copies of row 0 go into the grid's data source, enough rows to overflow
				// one page.
				for (int i = 0; i < 50; i++)
					Grid.GridDataSource.ImportRow(Grid.GridDataSource.Rows[0]);
				Opened.Click("PrintViewButton");
				Assert.Equal(2, Pages(_Previewed));
			}
		}

		[Fact]
		public void PrintWritesTheLabelsItemsAndFiguresToTheDefaultPrinter()
		{
			string Folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			// Started is set one second back so a PDF written within the same second still passes
			// the LastWriteTime filter.
			DateTime Started = DateTime.Now.AddSeconds(-1);
			using (Screen Opened = new Screen("admin", true, Screen.Query("ReportCode", "ZB02", "ReportName", "利润表", "KjYearPeriod", "2026-12"), ChooseLandscape, Dialog => ((Button)Dialog.AcceptButton).PerformClick()))
			{
				Opened.Click("PrintSetButton");
				Opened.Click("PrintButton");
			}
			FileInfo Pdf = null;
			// Polls up to 60 times, 500 ms apart (about 30 s), and keeps the newest PDF written
			// since Started. If none appears, Pdf stays null and the test fails at its next use.
			for (int Wait = 0; Wait < 60 && Pdf == null; Wait++, Thread.Sleep(500))
				Pdf = Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles("*.pdf").Where(File => File.LastWriteTime >= Started).OrderBy(File => File.LastWriteTime).LastOrDefault() : null;
			// Extra wait so the printer has finished writing the file after it first shows up.
			Thread.Sleep(1000);
			// Run wraps its argument in quotes, so this becomes "path" "-", and pdftotext writes
			// the text to standard output.
			string Printed = Run("pdftotext", Pdf.FullName + "\" \"-");
			// Group 0 is the whole match, so Size[1] is the width and Size[2] the height in
			// points; landscape means width greater than height.
			string[] Size = Regex.Match(Run("pdfinfo", Pdf.FullName), @"Page size: *([\d.]+) x ([\d.]+)").Groups.Cast<Group>().Select(Found => Found.Value).ToArray();
			Assert.True(double.Parse(Size[1]) > double.Parse(Size[2]));
			Assert.Contains("华东实业有限公司", Printed);
			Assert.Contains("营业成本", Printed);
			Assert.Contains("15600", Printed);
		}

		/// <summary>
		/// 运行 poppler 的工具，返回其输出
		/// </summary>
		private static string Run(string Tool, string Arguments)
		{
			Process Started = Process.Start(new ProcessStartInfo(Tool, "\"" + Arguments + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
			return Started.StandardOutput.ReadToEnd();
		}

		/// <summary>
		/// 文档的页数
		/// </summary>
		private static int Pages(PrintDocument Document)
		{
			// The preview controller renders pages into memory, and GetPreviewPageInfo has one
			// entry per page, so nothing reaches a printer.
			PreviewPrintController Controller = new PreviewPrintController();
			Document.PrintController = Controller;
			Document.Print();
			return Controller.GetPreviewPageInfo().Length;
		}
	}
}
