using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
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
			if (keyData != Keys.F1)
				return base.ProcessCmdKey(ref msg, keyData);
			MessageWindow.Show(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.Name + ".help.txt")), this.Text + "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
		#endregion

		#region 打印
		/// <summary>
		/// 打印设置
		/// </summary>
		public void PrintSetupOperation(string StylesCode)
		{
		}

		/// <summary>
		/// 打印预览
		/// </summary>
		public void PrintViewOperation(string StylesCode, Control PrintControl)
		{
		}

		/// <summary>
		/// 打印
		/// </summary>
		public void PrintOperation(string StylesCode, Control PrintControl)
		{
		}
		#endregion
	}
}
