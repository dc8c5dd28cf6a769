/*
 * Opens UR_SingleReportEdit the way the program entry does and answers its modal dialogs from a 50
 * ms WinForms timer. Each tick takes the last visible modal form. A MessageWindow has its label
 * text added to Messages and is closed; any other dialog gets the next queued answer, or is closed
 * when the queue is empty. Answers run through BeginInvoke inside the dialog's modal loop, and
 * _Answering stops a dialog from getting a second answer while one is pending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZENLEREX.Client.UR;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.UR.Tests
{
	/// <summary>
	/// 按程序入口的方式打开界面，并回答界面弹出的对话框
	/// </summary>
	public class Screen : IDisposable
	{
		/// <summary>
		/// 界面
		/// </summary>
		public UR_SingleReportEdit Form;
		/// <summary>
		/// 消息窗口显示过的消息
		/// </summary>
		public List<string> Messages = new List<string>();
		/// <summary>
		/// 依次回答弹出的对话框（消息窗口除外，它总是被确认）；没有回答时关闭对话框
		/// </summary>
		public Queue<Action<Form>> Answers = new Queue<Action<Form>>();
		/// <summary>
		/// A WinForms timer ticks on the UI thread even inside ShowDialog's loop, which lets
		/// dialogs opened during Click be answered.
		/// </summary>
		private Timer _Timer = new Timer();
		private bool _Answering;

		/// <summary>
		/// 以操作员打开界面；Fresh 时服务器从种子数据开始
		/// </summary>
		public Screen(string User, bool Fresh, params Action<Form>[] QueryAnswers)
		{
			// Deleting the stored server file makes the server start from seed data. With Fresh
			// false, earlier saves are kept, which the restart test relies on.
			if (Fresh)
				File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
			Program.SetSession(User);
			foreach (Action<Form> Answer in QueryAnswers)
				Answers.Enqueue(Answer);
			_Timer.Interval = 50;
			_Timer.Tick += delegate
			{
				Form Dialog = Application.OpenForms.Cast<Form>().LastOrDefault(Open => Open.Modal && Open.Visible);
				if (Dialog is MessageWindow)
				{
					Messages.Add(Dialog.Controls["MessageLabel"].Text);
					Dialog.Close();
				}
				else if (Dialog != null && !_Answering)
				{
					// With no answer left, the dialog is closed; for a file dialog this acts as
					// cancel.
					Action<Form> Answer = Answers.Count > 0 ? Answers.Dequeue() : Open => Open.Close();
					_Answering = true;
					Dialog.BeginInvoke((MethodInvoker)delegate
					{
						Answer(Dialog);
						_Answering = false;
					});
				}
			};
			_Timer.Start();
			Form = new UR_SingleReportEdit();
			// Show runs the form's startup query, whose dialog takes the first queued answer.
			Form.Show();
		}

		/// <summary>
		/// 查询条件对话框的回答：填入各输入后按确定
		/// </summary>
		public static Action<Form> Query(params string[] NamesValues)
		{
			return Dialog =>
			{
				// NamesValues is read as name, value pairs.
				for (int i = 0; i < NamesValues.Length; i += 2)
					Input(Dialog, NamesValues[i]).Text = NamesValues[i + 1];
				Button(Dialog, "OkButton").PerformClick();
			};
		}

		/// <summary>
		/// 文件对话框的回答：填入文件名后确认
		/// </summary>
		public static Action<Form> FileName(string Path)
		{
			return Dialog =>
			{
				// The first drop-down combo box in the file dialog is the file-name box.
				Dialog.Controls.OfType<ComboBox>().First(Box => Box.DropDownStyle == ComboBoxStyle.DropDown).Text = Path;
				((Button)Dialog.AcceptButton).PerformClick();
			};
		}

		/// <summary>
		/// 对话框中的输入
		/// </summary>
		public static Control Input(Form Dialog, string Name)
		{
			return CommonFunction.FindControl(Dialog, Name);
		}

		/// <summary>
		/// 对话框中的按钮
		/// </summary>
		public static Button Button(Form Dialog, string Name)
		{
			return (Button)CommonFunction.FindControl(Dialog, Name);
		}

		/// <summary>
		/// 点击工具栏按钮
		/// </summary>
		public void Click(string Tag)
		{
			ToolBarButton Button = Form.toolBarBase.Buttons.Cast<ToolBarButton>().First(Found => Tag.Equals(Found.Tag));
			// ToolBar.OnButtonClick is protected, so reflection calls it to raise ButtonClick for
			// the found button, as a real click would.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form.toolBarBase, new object[] { new ToolBarButtonClickEventArgs(Button) });
		}

		/// <summary>
		/// 工具栏按钮是否可用
		/// </summary>
		public bool Enabled(string Tag)
		{
			return Form.toolBarBase.Buttons.Cast<ToolBarButton>().First(Found => Tag.Equals(Found.Tag)).Enabled;
		}

		/// <summary>
		/// 界面上的标签或表格
		/// </summary>
		public T Find<T>(string Name) where T : Control
		{
			return (T)CommonFunction.FindControl(Form, Name);
		}

		/// <summary>
		/// 关闭界面
		/// </summary>
		public void Dispose()
		{
			_Timer.Dispose();
			// Exit may already have disposed the form.
			if (!Form.IsDisposed)
				Form.Dispose();
		}
	}
}
