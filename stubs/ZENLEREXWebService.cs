// 替身：应用服务器无法取得。此处在本进程内回答本界面发出的请求，数据保存在程序旁的数据文件 ServerData.xml，
// 首次运行时从种子数据 ServerSeed.xml 读入。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 应用服务器的替身
	/// </summary>
	public class ZENLEREXWebService
	{
		/// <summary>
		/// 各表及其列
		/// </summary>
		private static readonly string[] _Schema = {
			"Company:CompanyID,CompanyName",
			"Report:ReportCode,ReportName",
			"ReportItem:ReportCode,ReportItemCode,ReportItemName,OrderNo",
			"ReportData:CompanyID,ReportCode,ReportItemCode,ForeignCurrCode,KjYear,KjMYear,Quarter,Period,DDate,AccRate,SData,CData,YData,Maker,MakeDate,UpDateTime",
			"ReportStatus:CompanyID,ReportCode,ForeignCurrCode,KjYear,Period,DataStatus,Referrer,ReferDate",
			"UserRight:UserCode,ProgName" };
		/// <summary>
		/// 数据文件
		/// </summary>
		private string _DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml");
		/// <summary>
		/// 服务器的数据
		/// </summary>
		private DataSet _Data = new DataSet("ServerData");

		/// <summary>
		/// 构造函数：读入数据文件，没有时读入种子数据
		/// </summary>
		public ZENLEREXWebService()
		{
			foreach (string Table in _Schema)
			{
				DataTable dtTable = _Data.Tables.Add(Table.Split(':')[0]);
				foreach (string Column in Table.Split(':')[1].Split(','))
					dtTable.Columns.Add(Column).ColumnMapping = MappingType.Attribute;
			}
			_Data.ReadXml(File.Exists(_DataFile) ? _DataFile : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerSeed.xml"), XmlReadMode.IgnoreSchema);
		}

		/// <summary>
		/// 执行请求；失败时返回 false，结果中的表 Exception 说明原因
		/// </summary>
		public bool Execute(DataSet Request, ref DataSet Result)
		{
			Result = new DataSet();
			DataRow Access = Request.Tables["AccessInformation"].Rows[0];
			string User = Access["OperationUserCode"].ToString();
			try
			{
				switch (Access["ObjectCode"].ToString())
				{
					case "SYS_Security":
						string ProgName = Request.Tables["Security"].Rows[0]["ProgName"].ToString();
						if (Find("UserRight", "UserCode", User, "ProgName", ProgName).Length == 0)
							throw new ApplicationException("操作员" + User + "没有使用" + ProgName + "的权限！");
						return true;
					case "UR_SingleReportEdit_QueryAll":
						QueryAll(Condition(Request), Result);
						return true;
					case "UR_SingleReportEdit_Save":
						foreach (DataRow Row in Request.Tables["GridDataTable"].Rows)
						{
							Dictionary<string, string> Values = Row.Table.Columns.Cast<DataColumn>().ToDictionary(Column => Column.ColumnName, Column => Row[Column].ToString());
							foreach (DataRow Old in Find("ReportData", Key(Values, "ReportItemCode")))
								_Data.Tables["ReportData"].Rows.Remove(Old);
							_Data.Tables["ReportData"].Rows.Add(_Data.Tables["ReportData"].Columns.Cast<DataColumn>().Select(Column => Values[Column.ColumnName]).ToArray());
							SetStatus(Values, "2", null);
						}
						break;
					case "UR_SingleReportEdit_Refer":
						SetStatus(Condition(Request), "0", User);
						break;
					case "UR_SingleReportEdit_Back":
						SetStatus(Condition(Request), "2", null);
						break;
					default:
						throw new ApplicationException("服务器不能执行操作" + Access["ObjectCode"] + "！");
				}
				_Data.WriteXml(_DataFile);
				return true;
			}
			catch (Exception ex)
			{
				Result.Tables.Add("Exception").Columns.Add("Message");
				Result.Tables["Exception"].Rows.Add(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// 查询报表的项目与数据、上报状态和数据状态
		/// </summary>
		private void QueryAll(Dictionary<string, string> Condition, DataSet Result)
		{
			if (Find("Report", "ReportCode", Condition["ReportCode"]).Length == 0)
				throw new ApplicationException("报表编码" + Condition["ReportCode"] + "不存在！");
			DataTable dtBase = Result.Tables.Add("BaseSetDataTable");
			foreach (string Column in "ReportItemCode:项目编码,ReportItemName:项目名称,OrderNo:行次,SData:年初数,CData:本期数,YData:累计数,CompanyID,ReportCode,ForeignCurrCode,KjYear,KjMYear,Quarter,Period,DDate,AccRate".Split(','))
				dtBase.Columns.Add(Column.Split(':')[0], Column.EndsWith("数") ? typeof(decimal) : typeof(string)).Caption = Column.Split(':').Last();
			foreach (DataRow Item in Find("ReportItem", "ReportCode", Condition["ReportCode"]).OrderBy(Item => int.Parse(Item["OrderNo"].ToString())))
			{
				Condition["ReportItemCode"] = Item["ReportItemCode"].ToString();
				DataRow Data = Find("ReportData", Key(Condition, "ReportItemCode")).FirstOrDefault();
				dtBase.Rows.Add(Item["ReportItemCode"], Item["ReportItemName"], Item["OrderNo"],
					Figure(Data, "SData"), Figure(Data, "CData"), Figure(Data, "YData"),
					Condition["CompanyID"], Condition["ReportCode"], Condition["ForeignCurrCode"], Condition["KjYear"], Condition["KjYear"],
					(int.Parse(Condition["Period"]) + 2) / 3, Condition["Period"], Condition["ReportDate"], Condition["AccRate"]);
			}
			DataRow Status = Find("ReportStatus", Key(Condition)).FirstOrDefault();
			string DataStatus = Status == null ? "-1" : Status["DataStatus"].ToString();
			DataTable dtRefer = Result.Tables.Add("ReferStatus");
			dtRefer.Columns.Add("Referrer");
			dtRefer.Columns.Add("ReferDate");
			if (DataStatus == "0" || DataStatus == "1")
				dtRefer.Rows.Add(Status["Referrer"], Status["ReferDate"]);
			Result.Tables.Add("DataStatus").Columns.Add("DataStatus");
			Result.Tables["DataStatus"].Rows.Add(DataStatus);
		}

		/// <summary>
		/// 请求的查询条件，会计期间（如 2026-12）拆为年度与期间
		/// </summary>
		private Dictionary<string, string> Condition(DataSet Request)
		{
			Dictionary<string, string> Values = Request.Tables["QueryCondition"].Rows.Cast<DataRow>().ToDictionary(Row => Row["Name"].ToString(), Row => Row["Value"].ToString());
			string[] YearPeriod = Values["KjYearPeriod"].Split('-');
			Values["KjYear"] = int.Parse(YearPeriod[0]).ToString();
			Values["Period"] = int.Parse(YearPeriod[1]).ToString();
			return Values;
		}

		/// <summary>
		/// 报表状态的键：单位、报表、币种、年度、期间，以及另加的列
		/// </summary>
		private string[] Key(Dictionary<string, string> Values, params string[] More)
		{
			return new[] { "CompanyID", "ReportCode", "ForeignCurrCode", "KjYear", "Period" }.Concat(More).SelectMany(Name => new[] { Name, Values[Name] }).ToArray();
		}

		/// <summary>
		/// 设置报表状态；给出上报人时记下上报人与时间
		/// </summary>
		private void SetStatus(Dictionary<string, string> Values, string DataStatus, string Referrer)
		{
			DataRow Status = Find("ReportStatus", Key(Values)).FirstOrDefault() ?? _Data.Tables["ReportStatus"].Rows.Add(Values["CompanyID"], Values["ReportCode"], Values["ForeignCurrCode"], Values["KjYear"], Values["Period"]);
			Status["DataStatus"] = DataStatus;
			if (Referrer != null)
			{
				Status["Referrer"] = Referrer;
				Status["ReferDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
		}

		/// <summary>
		/// 表中各列等于给定值（列名、值交替）的行
		/// </summary>
		private DataRow[] Find(string Table, params string[] NamesValues)
		{
			return _Data.Tables[Table].Rows.Cast<DataRow>().Where(Row => Enumerable.Range(0, NamesValues.Length / 2).All(i => Row[NamesValues[2 * i]].ToString() == NamesValues[2 * i + 1])).ToArray();
		}

		/// <summary>
		/// 已存的数字，没有时为空
		/// </summary>
		private object Figure(DataRow Data, string Column)
		{
			return Data == null ? (object)DBNull.Value : decimal.Parse(Data[Column].ToString());
		}
	}
}
