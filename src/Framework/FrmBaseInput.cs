/*
 * Base form for data-entry screens. It lays out label groups from style codes, shows F1 help from
 * a text file, and prints a DataGridView beneath a group's captions and values. _ControlGroups
 * keeps the style rows for each code so printing can look up each value label. _PageSettings keeps
 * one page setup per code, shared by setup, preview and print. CommonlyInputInitialize must run
 * for a code before that code is previewed or printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 资料输入界面的基类
	/// </summary>
	public class FrmBaseInput : Form
	{
		/// <summary>
		/// 是否显示状态说明
		/// </summary>
		private bool _StateExplain = true;
		/// <summary>
		/// 已建立的控件组，按样式码
		/// </summary>
		private Dictionary<string, DataRow[]> _ControlGroups = new Dictionary<string, DataRow[]>();
		/// <summary>
		/// 各样式码的页面设置
		/// </summary>
		private Dictionary<string, PageSettings> _PageSettings = new Dictionary<string, PageSettings>();

		#region 属性
		/// <summary>
		/// 是否显示状态说明
		/// </summary>
		public bool StateExplain
		{
			get
			{
				return _StateExplain;
			}
			set
			{
				_StateExplain = value;
			}
		}
		#endregion

		#region 控件组
		/// <summary>
		/// 按样式码建立控件组：各行标题旁一个显示值的标签（GroupIndex 为控件组序号）
		/// </summary>
		public void CommonlyInputInitialize(string StylesCode, int GroupIndex)
		{
			_ControlGroups[StylesCode] = CommonFunction.CreateInputControls(this, StylesCode, false);
		}
		#endregion

		#region 帮助
		/// <summary>
		/// F1 显示本界面的帮助
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Keys other than F1 go to the base handler so that shortcuts keep working; returning
			// true marks F1 as handled.
			if (keyData != Keys.F1)
				return base.ProcessCmdKey(ref msg, keyData);
			MessageWindow.Show(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.Name + ".help.txt")), this.Text + "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
		#endregion

		#region 打印
		/// <summary>
		/// 打印设置：所选的页面用于同一样式码的预览与打印
		/// </summary>
		public void PrintSetupOperation(string StylesCode)
		{
			using (PageSetupDialog Dialog = new PageSetupDialog())
			{
				// The dialog edits the stored PageSettings object itself, so a later preview or
				// print of the same code uses the chosen page.
				Dialog.PageSettings = PageSettingsOf(StylesCode);
				Dialog.ShowDialog();
			}
		}

		/// <summary>
		/// 打印预览
		/// </summary>
		public void PrintViewOperation(string StylesCode, Control PrintControl)
		{
			using (PrintPreviewDialog Dialog = new PrintPreviewDialog())
			{
				Dialog.Document = CreatePrintDocument(StylesCode, (DataGridView)PrintControl);
				Dialog.ShowDialog();
			}
		}

		/// <summary>
		/// 打印：选择打印机后打印
		/// </summary>
		public void PrintOperation(string StylesCode, Control PrintControl)
		{
			using (PrintDialog Dialog = new PrintDialog())
			{
				Dialog.Document = CreatePrintDocument(StylesCode, (DataGridView)PrintControl);
				if (Dialog.ShowDialog() == DialogResult.OK)
					Dialog.Document.Print();
			}
		}

		/// <summary>
		/// 样式码的页面设置
		/// </summary>
		private PageSettings PageSettingsOf(string StylesCode)
		{
			if (!_PageSettings.ContainsKey(StylesCode))
				_PageSettings[StylesCode] = new PageSettings();
			return _PageSettings[StylesCode];
		}

		/// <summary>
		/// 打印文档：每页上方为控件组的标题与值，其下为表格的表头与各行，放不下的行续到下一页
		/// </summary>
		private PrintDocument CreatePrintDocument(string StylesCode, DataGridView Grid)
		{
			PrintDocument Document = new PrintDocument();
			Document.DefaultPageSettings = (PageSettings)PageSettingsOf(StylesCode).Clone();
			int NextRow = 0;
			Document.BeginPrint += delegate
			{
				// NextRow carries the position from page to page; resetting it when printing
				// begins lets a preview or a repeated print start again at row 0.
				NextRow = 0;
			};
			Document.PrintPage += (sender, e) =>
			{
				// 以磅为单位绘制，文字与线条的位置才一致；页边距与列宽以百分之一英寸计
				e.Graphics.PageUnit = GraphicsUnit.Point;
				// Margins are in hundredths of an inch, each worth 0.72 points, so a margin of 100
				// becomes 72 points.
				RectangleF Bounds = new RectangleF(e.MarginBounds.X * 0.72f, e.MarginBounds.Y * 0.72f, e.MarginBounds.Width * 0.72f, e.MarginBounds.Height * 0.72f);
				// Scale turns column pixels into points. It is at most 0.72, and smaller when the
				// columns are wider than the margins: columns totalling 1000 on a 468-point width
				// give 0.468. Max(1, …) keeps an empty column list from dividing by zero.
				float Scale = Math.Min(0.72f, Bounds.Width / Math.Max(1, Grid.Columns.Cast<DataGridViewColumn>().Sum(Column => Column.Width)));
				// The font shrinks by the same ratio but not below 7 points: a 9-point grid font
				// at 0.468 gives 5.85, which is raised to 7.
				using (Font PrintFont = new Font(Grid.Font.FontFamily, Math.Max(7f, Grid.Font.Size * Scale / 0.72f)))
				{
					float Height = PrintFont.GetHeight(e.Graphics) + 4, Y = Bounds.Top;
					DataRow[] Styles = _ControlGroups[StylesCode];
					for (int i = 0; i < Styles.Length; i++)
					{
						e.Graphics.DrawString(Styles[i]["Caption"] + "：" + CommonFunction.FindControl(this, Styles[i]["Name"].ToString()).Text, PrintFont, Brushes.Black, Bounds.Left + i % 3 * Bounds.Width / 3, Y);
						// Captions run three to a line; Y advances after the third item of a line
						// and after the last item, so five items take two lines.
						Y += i % 3 == 2 || i == Styles.Length - 1 ? Height : 0;
					}
					Action<Func<DataGridViewColumn, string>> DrawRow = Text =>
					{
						float X = Bounds.Left;
						foreach (DataGridViewColumn Column in Grid.Columns)
						{
							RectangleF Cell = new RectangleF(X, Y, Column.Width * Scale, Height);
							e.Graphics.DrawRectangle(Pens.Black, Cell.X, Cell.Y, Cell.Width, Cell.Height);
							e.Graphics.DrawString(Text(Column), PrintFont, Brushes.Black, Cell);
							X += Cell.Width;
						}
						Y += Height;
					};
					DrawRow(Column => Column.HeaderText);
					// Rows are never split: the loop stops once the next row would pass the bottom
					// margin, and HasMorePages asks for another page that continues from NextRow.
					while (NextRow < Grid.Rows.Count && Y + Height <= Bounds.Bottom)
					{
						DataGridViewRow Row = Grid.Rows[NextRow++];
						DrawRow(Column => Convert.ToString(Row.Cells[Column.Index].Value));
					}
					e.HasMorePages = NextRow < Grid.Rows.Count;
				}
			};
			return Document;
		}
		#endregion
	}
}
