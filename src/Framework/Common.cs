/*
 * Holds session state in StaticVariable and helpers that the screens share. CreateInputControls
 * adds a caption and an input for every Style row of InputControlsStyles.xml whose Code matches.
 * It returns those rows so callers can reach each input by Name through FindControl. Security has
 * AccessDataSet wrap a program name with the current operator, sends it through
 * StaticVariable.sZENLEREXWebService and shows the server's message when refused, so the session
 * must be set before it runs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 会话的静态变量
	/// </summary>
	public class StaticVariable
	{
		/// <summary>
		/// 应用服务器
		/// </summary>
		public static ZENLEREXWebService sZENLEREXWebService;
		/// <summary>
		/// 消息框标题
		/// </summary>
		public static string MessageBoxTitle = "系统提示";
		/// <summary>
		/// 操作员代码
		/// </summary>
		public static string OperationUserCode = string.Empty;
		/// <summary>
		/// 当前日期时间
		/// </summary>
		public static DateTime NewDateTime;
		/// <summary>
		/// 会计年度
		/// </summary>
		public static int KjYear;
		/// <summary>
		/// 会计期间
		/// </summary>
		public static int Period;
	}

	/// <summary>
	/// 公用函数
	/// </summary>
	public class CommonFunction
	{
		/// <summary>
		/// 按名称在任意层次查找控件
		/// </summary>
		public static Control FindControl(Control Parent, string Name)
		{
			// Searches nested containers as well as direct children; gives the first match when
			// several share the name, and null when none does.
			Control[] Found = Parent.Controls.Find(Name, true);
			return Found.Length == 0 ? null : Found[0];
		}

		/// <summary>
		/// 按样式码在父控件上建立各行的标题与控件（输入为文本框，否则为标签），返回各行样式
		/// </summary>
		public static DataRow[] CreateInputControls(Control Parent, string StylesCode, bool IsInput)
		{
			DataSet dsStyles = new DataSet();
			dsStyles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
			// Codes match by exact, case-sensitive text; an unknown code gives an empty array and
			// adds no controls.
			DataRow[] Styles = dsStyles.Tables["Style"].Rows.Cast<DataRow>().Where(Style => Style["Code"].ToString() == StylesCode).ToArray();
			foreach (DataRow Style in Styles)
			{
				int X = int.Parse(Style["X"].ToString()), Y = int.Parse(Style["Y"].ToString());
				int CaptionWidth = int.Parse(Style["CaptionWidth"].ToString());
				Label Caption = new Label();
				Caption.Text = Style["Caption"] + "：";
				Caption.TextAlign = ContentAlignment.TopRight;
				Caption.SetBounds(X, Y, CaptionWidth, 18);
				Control Input = IsInput ? (Control)new TextBox() : new Label();
				Input.Name = Style["Name"].ToString();
				// The input starts where the caption ends: with X 10 and CaptionWidth 80, the
				// caption covers 10 to 90 and the input starts at 90.
				Input.SetBounds(X + CaptionWidth, Y, int.Parse(Style["Width"].ToString()), 18);
				Parent.Controls.Add(Caption);
				Parent.Controls.Add(Input);
			}
			return Styles;
		}

		/// <summary>
		/// 操作员是否拥有该程序的权限，没有时提示
		/// </summary>
		public static bool Security(string ProgName)
		{
			DataSet dsRequest = new AccessDataSet().CreatInDataSet("SYS_Security");
			dsRequest.Tables.Add("Security").Columns.Add("ProgName");
			dsRequest.Tables["Security"].Rows.Add(ProgName);

			DataSet dsResult = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(dsRequest, ref dsResult))
				return true;
			MessageWindow.Show(dsResult.Tables["Exception"].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
	}

	/// <summary>
	/// 请求数据集
	/// </summary>
	public class AccessDataSet
	{
		/// <summary>
		/// 建立指明服务器操作与操作员的请求数据集
		/// </summary>
		public DataSet CreatInDataSet(string ObjectCode)
		{
			DataSet dsRequest = new DataSet("InDataSet");
			DataTable dtAccess = dsRequest.Tables.Add("AccessInformation");
			dtAccess.Columns.Add("ObjectCode");
			dtAccess.Columns.Add("OperationUserCode");
			// The operator code is copied at call time, so a request built before the session is
			// set carries an empty code.
			dtAccess.Rows.Add(ObjectCode, StaticVariable.OperationUserCode);
			return dsRequest;
		}
	}

	/// <summary>
	/// 程序的消息窗口
	/// </summary>
	public class MessageWindow : Form
	{
		/// <summary>
		/// 显示消息，只有确定按钮
		/// </summary>
		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			using (MessageWindow Window = new MessageWindow())
			{
				Window.Text = Caption;
				Label MessageLabel = new Label();
				MessageLabel.Name = "MessageLabel";
				MessageLabel.Text = Text;
				MessageLabel.Location = new Point(16, 16);
				// Height 0 with WordBreak wraps the text at 520 pixels, and 8 pixels of padding
				// are added, so text measuring 300 by 15 gives a label of 308 by 23.
				MessageLabel.Size = TextRenderer.MeasureText(Text, Window.Font, new Size(520, 0), TextFormatFlags.WordBreak) + new Size(8, 8);
				Button OkButton = new Button();
				OkButton.Text = "确定";
				OkButton.DialogResult = DialogResult.OK;
				// The button sits near the label's right end but never left of x 100: a 308-wide
				// label puts it at 248, a 50-wide label at 100.
				OkButton.Location = new Point(Math.Max(MessageLabel.Width - 60, 100), MessageLabel.Bottom + 12);
				Window.Controls.AddRange(new Control[] { MessageLabel, OkButton });
				Window.AcceptButton = OkButton;
				Window.ClientSize = new Size(OkButton.Right + 16, OkButton.Bottom + 12);
				Window.FormBorderStyle = FormBorderStyle.FixedDialog;
				Window.StartPosition = FormStartPosition.CenterScreen;
				Window.MinimizeBox = Window.MaximizeBox = Window.ShowInTaskbar = false;
				return Window.ShowDialog();
			}
		}
	}
}
