/*
 * Fills the session statics from the first command-line argument and the clock, then runs the
 * single-report entry form until it closes.
 */
using System;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.UR
{
	/// <summary>
	/// 程序入口
	/// </summary>
	public class Program
	{
		/// <summary>
		/// 以命令行给出的操作员代码运行个别报表录入
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// With no argument the operator code is empty.
			SetSession(args.Length > 0 ? args[0] : string.Empty);
			Application.Run(new UR_SingleReportEdit());
		}

		/// <summary>
		/// 设置会话：操作员、当天的会计年度与期间、应用服务器
		/// </summary>
		public static void SetSession(string OperationUserCode)
		{
			StaticVariable.OperationUserCode = OperationUserCode;
			StaticVariable.NewDateTime = DateTime.Now;
			StaticVariable.KjYear = DateTime.Now.Year;
			StaticVariable.Period = DateTime.Now.Month;
			StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
		}
	}
}
