/*
 * Base dialog for query conditions. On load it builds text boxes from InputControlsStylesCode and
 * fills in their defaults. CreateQueryConditionString checks required inputs and packs every input
 * into QueryCondition. The styles code must be set before the dialog is shown; QueryCondition
 * stays null until a check succeeds.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 查询条件输入对话框的基类
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		/// <summary>
		/// 确定按钮
		/// </summary>
		protected Button OkButton = new Button();
		/// <summary>
		/// 重置按钮
		/// </summary>
		protected Button DefaultButton = new Button();
		/// <summary>
		/// 输入控件组样式码
		/// </summary>
		private string _InputControlsStylesCode = string.Empty;
		/// <summary>
		/// 查询条件，确定成功之前为空
		/// </summary>
		private DataSet _QueryCondition = null;
		/// <summary>
		/// 各输入的样式
		/// </summary>
		private DataRow[] _Styles = new DataRow[0];

		/// <summary>
		/// 构造函数
		/// </summary>
		public FrmQueryConditionInput()
		{
			OkButton.Name = "OkButton";
			OkButton.Text = "确定";
			OkButton.SetBounds(150, 202, 80, 24);
			OkButton.Visible = false;
			DefaultButton.Name = "DefaultButton";
			DefaultButton.Text = "重置";
			DefaultButton.SetBounds(240, 202, 80, 24);
			DefaultButton.Visible = false;
			this.Text = "查询条件";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MinimizeBox = this.MaximizeBox = this.ShowInTaskbar = false;
		}

		#region 属性
		/// <summary>
		/// 输入控件组样式码
		/// </summary>
		public string InputControlsStylesCode
		{
			get
			{
				return _InputControlsStylesCode;
			}
			set
			{
				_InputControlsStylesCode = value;
			}
		}

		/// <summary>
		/// 查询条件：表 QueryCondition，列 Name 与 Value，每个输入一行
		/// </summary>
		public DataSet QueryCondition
		{
			get
			{
				return _QueryCondition;
			}
		}
		#endregion

		#region 输入控件
		/// <summary>
		/// 显示时按样式码建立输入控件并填入默认值
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The inputs are built here, so changing the styles code after load does not change
			// them.
			_Styles = CommonFunction.CreateInputControls(this, _InputControlsStylesCode, true);
			InputControlResume();
			base.OnLoad(e);
		}

		/// <summary>
		/// 每个输入恢复为默认值
		/// </summary>
		public void InputControlResume()
		{
			foreach (DataRow Style in _Styles)
				CommonFunction.FindControl(this, Style["Name"].ToString()).Text = string.Format(Style["Default"].ToString(), StaticVariable.KjYear, StaticVariable.Period, StaticVariable.NewDateTime);
		}

		/// <summary>
		/// 生成查询条件；必须输入的项为空时提示并返回 false
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataSet dsCondition = new DataSet();
			DataTable dtCondition = dsCondition.Tables.Add("QueryCondition");
			dtCondition.Columns.Add("Name");
			dtCondition.Columns.Add("Value");
			foreach (DataRow Style in _Styles)
			{
				Control Input = CommonFunction.FindControl(this, Style["Name"].ToString());
				// Only the exact text "true" marks an input as required; whitespace alone counts
				// as empty.
				if (Style["Required"].ToString() == "true" && Input.Text.Trim() == string.Empty)
				{
					MessageWindow.Show(Style["Caption"] + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Input.Focus();
					// On failure QueryCondition keeps its earlier value, or null.
					return false;
				}
				dtCondition.Rows.Add(Style["Name"], Input.Text.Trim());
			}
			// Replaced only after every input has passed, so a partly built condition is never
			// exposed.
			_QueryCondition = dsCondition;
			return true;
		}
		#endregion
	}
}
