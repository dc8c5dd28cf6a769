/*
 * Tests the report screen end to end through Screen. Each test opens the form with queued dialog
 * answers, then checks labels, grid cells, toolbar button states and the messages Screen recorded.
 * Parallel runs are disabled for the assembly because the tests share the server data file, the
 * session set by Program.SetSession, and Application.OpenForms.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.UR.Tests
{
	/// <summary>
	/// 个别报表录入的各项工作
	/// </summary>
	public class SingleReportEditTests
	{
		/// <summary>
		/// 已审核通过的报表
		/// </summary>
		private static readonly Action<Form> ApprovedReport = Screen.Query("ReportCode", "ZB02", "ReportName", "利润表", "KjYearPeriod", "2026-12");

		/// <summary>
		/// 界面的表格
		/// </summary>
		private static GridInput Grid(Screen Opened)
		{
			return Opened.Find<GridInput>("gridInputFixedRow");
		}

		[Fact]
		public void ConditionDialogResetsChecksRequiredInputAndFillsLabelsAndGrid()
		{
			string Restored = null;
			using (Screen Opened = new Screen("admin", true, Dialog =>
			{
				// The first answer sets ReportCode, presses DefaultButton, records the restored
				// code, then clears CompanyID and presses OK. The required-field message keeps the
				// dialog open, so the next tick gives that same dialog the second queued answer.
				Screen.Input(Dialog, "ReportCode").Text = "ZB02";
				Screen.Button(Dialog, "DefaultButton").PerformClick();
				Restored = Screen.Input(Dialog, "ReportCode").Text;
				Screen.Input(Dialog, "CompanyID").Text = "";
				Screen.Button(Dialog, "OkButton").PerformClick();
			}, Screen.Query("CompanyID", "01")))
			{
				// DefaultButton reset ReportCode from ZB02 back to ZB01.
				Assert.Equal("ZB01", Restored);
				Assert.Equal(new[] { "单位编码不能为空！" }, Opened.Messages);
				Assert.Equal("华东实业有限公司", Opened.Find<Label>("CompanyName").Text);
				// The period label pads the month to two digits, so month 3 shows as 03.
				Assert.Equal(string.Format("{0}-{1:00}", DateTime.Now.Year, DateTime.Now.Month), Opened.Find<Label>("KjYearPeriod").Text);
				Assert.Equal(7, Grid(Opened).Rows.Count);
				Assert.Equal("货币资金", Grid(Opened)[1, "ReportItemName"]);
				Assert.Equal("项目名称", Grid(Opened).Columns["ReportItemName"].HeaderText);

				// No answer is queued for this query, so Screen closes the condition dialog and
				// the current report stays on screen.
				Opened.Click("QueryButton");
				Assert.Equal("资产负债表", Opened.Find<Label>("ReportName").Text);
				Assert.Equal(7, Grid(Opened).Rows.Count);
			}
		}

		[Fact]
		public void QueryAgainShowsAnotherReportOrTheServersMessage()
		{
			// Answers in order: startup defaults, the approved report for the first query, and the
			// unknown code XX for the second.
			using (Screen Opened = new Screen("admin", true, Screen.Query(), ApprovedReport, Screen.Query("ReportCode", "XX")))
			{
				Opened.Click("QueryButton");
				Assert.Equal("利润表", Opened.Find<Label>("ReportName").Text);
				Assert.Equal(1200m, Grid(Opened)[1, "CData"]);
				Assert.Equal("admin", Opened.Find<Label>("Refer").Text);

				Opened.Click("QueryButton");
				Assert.Equal(new[] { "报表编码XX不存在！" }, Opened.Messages);
				// The server's refusal of XX arrives as a message, and the grid still shows the 4
				// rows it had after the previous query.
				Assert.Equal(4, Grid(Opened).Rows.Count);
			}
		}

		[Fact]
		public void ButtonsAndEditingFollowTheDataStatus()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query(), ApprovedReport))
			{
				Assert.True(Grid(Opened).AllowEditing);
				Assert.True(Opened.Enabled("SaveButton") && Opened.Enabled("ReferButton") && !Opened.Enabled("BackButton"));

				Opened.Click("SaveButton");
				Opened.Form.QueryOperation();
				Assert.True(Grid(Opened).AllowEditing);
				Assert.True(Opened.Enabled("SaveButton") && Opened.Enabled("ReferButton") && !Opened.Enabled("BackButton"));

				// The approved report is read-only: editing is off and save, refer and back are
				// all disabled.
				Opened.Click("QueryButton");
				Assert.False(Grid(Opened).AllowEditing);
				Assert.False(Opened.Enabled("SaveButton") || Opened.Enabled("ReferButton") || Opened.Enabled("BackButton"));
			}
		}

		[Fact]
		public void SaveKeepsTheCellBeingEditedAcrossQueryAndRestart()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query(), Screen.Query()))
			{
				GridInput Input = Grid(Opened);
				// The value is left in the open editor without ending the edit, so saving has to
				// commit the pending cell, as the query afterwards confirms.
				Input.CurrentCell = Input[Input.Columns["SData"].Index, 1];
				Input.BeginEdit(true);
				Input.EditingControl.Text = "123.45";
				Opened.Click("SaveButton");
				Assert.Equal(new[] { "保存完毕！" }, Opened.Messages);

				Opened.Click("QueryButton");
				Assert.Equal(123.45m, Input[2, "SData"]);
			}
			// Fresh false keeps the server file, so the saved value is still there on a new
			// screen.
			using (Screen Restarted = new Screen("admin", false, Screen.Query()))
				Assert.Equal(123.45m, Grid(Restarted)[2, "SData"]);
		}

		[Fact]
		public void ReferAndBackChangeTheStatus()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query()))
			{
				Assert.False(Opened.Form.toolBarBase.Buttons[10].Visible);
				// Refer fills the Refer labels with the user and a date, locks editing and leaves
				// only Back enabled; Back restores editing, Save and Refer.
				Opened.Form.ReferOperation();
				Opened.Form.QueryOperation();
				Assert.Equal("admin", Opened.Find<Label>("Refer").Text);
				Assert.NotEqual("", Opened.Find<Label>("ReferDate").Text);
				Assert.False(Grid(Opened).AllowEditing);
				Assert.True(!Opened.Enabled("SaveButton") && !Opened.Enabled("ReferButton") && Opened.Enabled("BackButton"));

				Opened.Form.BackOperation();
				Opened.Form.QueryOperation();
				Assert.Equal(new[] { "上报完毕！", "退回完毕！" }, Opened.Messages);
				Assert.True(Grid(Opened).AllowEditing);
				Assert.True(Opened.Enabled("SaveButton") && Opened.Enabled("ReferButton") && !Opened.Enabled("BackButton"));
			}
		}

		[Fact]
		public void UserWithoutTheRightIsRefusedEveryButton()
		{
			using (Screen Opened = new Screen("guest", true, Screen.Query()))
			{
				// The extra answer is still queued at the end, which shows that every refusal only
				// showed a message and no button opened another dialog.
				Opened.Answers.Enqueue(Dialog => { });
				string[] Tags = { "PrintSetButton", "PrintButton", "PrintViewButton", "QueryButton", "SaveButton", "ImportButton", "ExportButton", "ReferButton", "BackButton", "SysHelpButton", "ExitButton" };
				foreach (string Tag in Tags)
					Opened.Click(Tag);
				Assert.Equal(Tags.Length, Opened.Messages.Count);
				Assert.All(Opened.Messages, Message => Assert.Equal("操作员guest没有使用UR_SingleReportEdit的权限！", Message));
				Assert.Single(Opened.Answers);
				// Exit is refused as well, so the form stays open.
				Assert.False(Opened.Form.IsDisposed);
			}
		}

		[Fact]
		public void ExitClosesTheScreen()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query()))
			{
				Opened.Click("ExitButton");
				Assert.True(Opened.Form.IsDisposed);
			}
		}

		[Fact]
		public void F1ShowsTheHelp()
		{
			using (Screen Opened = new Screen("admin", true, Screen.Query()))
			{
				Message Key = new Message();
				// ProcessCmdKey is protected; invoking it with F1 and an empty Message acts like
				// pressing the key.
				typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Opened.Form, new object[] { Key, Keys.F1 });
				// The help text appears in a MessageWindow and must match the help file next to
				// the test binaries.
				Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UR_SingleReportEdit.help.txt")), Opened.Messages[0]);
			}
		}
	}
}
