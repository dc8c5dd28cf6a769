/*
 * Lets a user pick a report through a condition dialog, loads that report's items into an editable
 * grid from the web service, and saves, refers or returns it. Load sets the server operation codes
 * and the style code, initialises the inputs, and opens the condition dialog at once. The chosen
 * conditions are kept in dsQueryQC and dtQueryCondition and reused by every later query, refer,
 * return and import. Each query result sets the grid source and the refer labels. The data status
 * in that result decides whether editing and the Save, Refer and Back buttons are enabled. Toolbar
 * clicks are dispatched by button Tag after a per-click security check, and the grid can be
 * written to or filled from an Excel sheet.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.UR
{
	/// <summary>
	/// UR_SingleReportEdit 的摘要说明。
	/// </summary>
	public class UR_SingleReportEdit : ZENLEREX.Win.Frm.FrmBaseInput
	{
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.ToolBar toolBarBase;
		private System.Windows.Forms.ToolBarButton PrintSetButton;
		private System.Windows.Forms.ToolBarButton PrintButton;
		private System.Windows.Forms.ToolBarButton PrintViewButton;
		private System.Windows.Forms.ToolBarButton toolBarButton;
		public System.Windows.Forms.ImageList imageListBase;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		/// <summary>
		/// The single data grid: queries and imports replace its source, while save, print, preview
		/// and export read from it.
		/// </summary>
		private ZENLEREX.Win.UserControl.GridInput gridInputFixedRow;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton ReferButton;
		private System.Windows.Forms.ToolBarButton BackButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExportButton;
		private System.Windows.Forms.ToolBarButton ImportButton;
		/// <summary>
		/// Full copy of the condition dialog's result. It stays null until a query is confirmed,
		/// which is how the import checks that a report has been chosen.
		/// </summary>
		private DataSet dsQueryQC;
		/// <summary>
		/// Copy of the QueryCondition table of Name and Value rows. It is sent with each query,
		/// refer and return request, so those need a confirmed query first.
		/// </summary>
		private DataTable dtQueryCondition;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 输入资料表控件组样式码
		/// </summary>
		private string _InputControlsStylesCode = string.Empty;
		/// <summary>
		/// Server端进行查询操作的对象代码
		/// </summary>
		private string _ServerQueryOperationObjectCode = string.Empty;
		/// <summary>
		/// Server端进行修改操作的对象代码
		/// </summary>
		private string _ServerUpdateOperationObjectCode = string.Empty;

		/// <summary>
		/// 选择被操作的列的列号
		/// </summary>
		private string _OperationColumnID = string.Empty;
		/// <summary>
		/// 导入数据所使用的DataTable
		/// </summary>
		private DataTable _DataTableImport = new DataTable();
		public UR_SingleReportEdit()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UR_SingleReportEdit));
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBarBase = new System.Windows.Forms.ToolBar();
			this.PrintSetButton = new System.Windows.Forms.ToolBarButton();
			this.PrintButton = new System.Windows.Forms.ToolBarButton();
			this.PrintViewButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.SaveButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.ReferButton = new System.Windows.Forms.ToolBarButton();
			this.BackButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.imageListBase = new System.Windows.Forms.ImageList(this.components);
			this.gridInputFixedRow = new ZENLEREX.Win.UserControl.GridInput();
			this.ExportButton = new System.Windows.Forms.ToolBarButton();
			this.ImportButton = new System.Windows.Forms.ToolBarButton();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridInputFixedRow)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.toolBarBase);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(656, 42);
			this.panel1.TabIndex = 13;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.toolBarBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.PrintSetButton,
																							this.PrintButton,
																							this.PrintViewButton,
																							this.toolBarButton1,
																							this.QueryButton,
																							this.toolBarButton3,
																							this.SaveButton,
																							this.toolBarButton2,
																							this.ImportButton,
																							this.ExportButton,
																							this.ReferButton,
																							this.BackButton,
																							this.toolBarButton,
																							this.SysHelpButton,
																							this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(37, 39);
			this.toolBarBase.Divider = false;
			this.toolBarBase.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarBase.DropDownArrows = true;
			this.toolBarBase.ImageList = this.imageListBase;
			this.toolBarBase.Location = new System.Drawing.Point(10, 1);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.ShowToolTips = true;
			this.toolBarBase.Size = new System.Drawing.Size(657, 43);
			this.toolBarBase.TabIndex = 13;
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// PrintSetButton
			// 
			this.PrintSetButton.ImageIndex = 1;
			this.PrintSetButton.Tag = "PrintSetButton";
			this.PrintSetButton.Text = "设置";
			this.PrintSetButton.ToolTipText = "打印设置";
			// 
			// PrintButton
			// 
			this.PrintButton.ImageIndex = 0;
			this.PrintButton.Tag = "PrintButton";
			this.PrintButton.Text = "打印";
			this.PrintButton.ToolTipText = "打印当前表格内容(Ctrl+P)";
			// 
			// PrintViewButton
			// 
			this.PrintViewButton.ImageIndex = 2;
			this.PrintViewButton.Tag = "PrintViewButton";
			this.PrintViewButton.Text = "预览";
			this.PrintViewButton.ToolTipText = "打印预览";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "录入查询条件";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SaveButton
			// 
			this.SaveButton.Enabled = false;
			this.SaveButton.ImageIndex = 14;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ReferButton
			// 
			this.ReferButton.ImageIndex = 15;
			this.ReferButton.Tag = "ReferButton";
			this.ReferButton.Text = "上报";
			this.ReferButton.ToolTipText = "上报";
			this.ReferButton.Visible = false;
			// 
			// BackButton
			// 
			this.BackButton.ImageIndex = 16;
			this.BackButton.Tag = "BackButton";
			this.BackButton.Text = "退回";
			this.BackButton.ToolTipText = "退回";
			this.BackButton.Visible = false;
			// 
			// toolBarButton
			// 
			this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// imageListBase
			// 
			this.imageListBase.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListBase.ImageSize = new System.Drawing.Size(20, 20);
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.imageListBase.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(221)), ((System.Byte)(231)));
			// 
			// gridInputFixedRow
			// 
			this.gridInputFixedRow.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
			this.gridInputFixedRow.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.gridInputFixedRow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridInputFixedRow.CellButtonImage = ((System.Drawing.Image)(resources.GetObject("gridInputFixedRow.CellButtonImage")));
			this.gridInputFixedRow.Colmns = null;
			this.gridInputFixedRow.ColumnInfo = "5,1,0,0,0,75,Columns:";
			this.gridInputFixedRow.CopyOperation = false;
			this.gridInputFixedRow.DataRows = 8;
			this.gridInputFixedRow.DataTableName = "";
			this.gridInputFixedRow.FixedRowHeigth = 21;
			this.gridInputFixedRow.GridDataSource = null;
			this.gridInputFixedRow.GridStylesCode = "";
			this.gridInputFixedRow.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
			this.gridInputFixedRow.Location = new System.Drawing.Point(0, 60);
			this.gridInputFixedRow.Name = "gridInputFixedRow";
			this.gridInputFixedRow.OperationState = 0;
			this.gridInputFixedRow.Print = false;
			this.gridInputFixedRow.ReferenceDataOperation = false;
			this.gridInputFixedRow.Resume = true;
			this.gridInputFixedRow.ReturnData = true;
			this.gridInputFixedRow.RowHeigth = 21;
			this.gridInputFixedRow.Rows.Count = 9;
			this.gridInputFixedRow.Rows.DefaultSize = 18;
			this.gridInputFixedRow.SelectColumnName = "";
			this.gridInputFixedRow.ShowDelete = false;
			this.gridInputFixedRow.ShowErrMessage = false;
			this.gridInputFixedRow.ShowFixedRowInput = false;
			this.gridInputFixedRow.ShowInsert = false;
			this.gridInputFixedRow.ShowSelectColumn = false;
			this.gridInputFixedRow.ShowSumGrid = false;
			this.gridInputFixedRow.Size = new System.Drawing.Size(657, 336);
			this.gridInputFixedRow.StyleInfo = "Normal{Font:宋体, 9pt;}\tAlternate{}\tFixed{BackColor:Control;ForeColor:ControlText;Wor" +
				"dWrap:True;Border:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;ForeCo" +
				"lor:HighlightText;}\tFocus{}\tEditor{}\tSearch{BackColor:Highlight;ForeColor:Highl" +
				"ightText;}\tFrozen{BackColor:Beige;}\tNewRow{}\tEmptyArea{BackColor:AppWorkspace;B" +
				"order:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}" +
				"\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:Contr" +
				"olDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White" +
				";}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:Co" +
				"ntrolDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:Wh" +
				"ite;}\t";
			this.gridInputFixedRow.StylesData = null;
			this.gridInputFixedRow.StylesDataColmns = null;
			this.gridInputFixedRow.StylesDatas = null;
			this.gridInputFixedRow.SumGridBackColor = System.Drawing.Color.Empty;
			this.gridInputFixedRow.SumLabel = "";
			this.gridInputFixedRow.TabIndex = 16;
			// 
			// ExportButton
			// 
			this.ExportButton.ImageIndex = 16;
			this.ExportButton.Tag = "ExportButton";
			this.ExportButton.Text = "导出";
			// 
			// ImportButton
			// 
			this.ImportButton.ImageIndex = 15;
			this.ImportButton.Tag = "ImportButton";
			this.ImportButton.Text = "导入";
			// 
			// UR_SingleReportEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
			this.ClientSize = new System.Drawing.Size(656, 429);
			this.Controls.Add(this.gridInputFixedRow);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UR_SingleReportEdit";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.UR_SingleReportEdit_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridInputFixedRow)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region 属性

		/// <summary>
		/// 输入资料表控件组样式码
		/// </summary>
		[Description("控件组外观编码"), Category("新增")]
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
		/// Server端进行查询操作的对象代码
		/// </summary>
		[Category("新增"), Description("Server端进行查询操作的对象代码")]
		public string ServerQueryOperationObjectCode
		{
			get
			{
				return _ServerQueryOperationObjectCode;
			}
			set
			{
				_ServerQueryOperationObjectCode = value;
			}
		}

		/// <summary>
		/// Server端进行修改操作的对象代码
		/// </summary>
		[Category("新增"), Description("Server端进行修改操作的对象代码")]
		public string ServerUpdateOperationObjectCode
		{
			get
			{
				return _ServerUpdateOperationObjectCode;
			}
			set
			{
				_ServerUpdateOperationObjectCode = value;
			}
		}
		#endregion

		#region 界面加载时的操作
		/// <summary>
		/// 界面加载时的操作
		/// </summary>
		private void UR_SingleReportEdit_Load(object sender, System.EventArgs e)
		{
			this.ServerQueryOperationObjectCode = "UR_SingleReportEdit_QueryAll";
			this.ServerUpdateOperationObjectCode = "UR_SingleReportEdit_Update";
			this.InputControlsStylesCode = "UR_SingleReportEdit";

			// Runs after the three codes are assigned, because the style code is passed in here.
			this.CommonlyInputInitialize(this.InputControlsStylesCode,0);

			// Opens the condition dialog straight away, so the form shows data only after the user
			// confirms a condition.
			QueryButtonOperation();
		}
		/// <summary>
		/// 查询操作
		/// </summary>
		private void QueryButtonOperation()
		{
			UR_SingleReportEditQc frmQC = new UR_SingleReportEditQc();
			frmQC.ShowDialog();
			// A null QueryCondition leaves the previous conditions, labels and grid unchanged.
			if(frmQC.QueryCondition != null)
			{
				// Copies keep the conditions independent of the dialog, which is disposed at the
				// end of this method.
				this.dsQueryQC = frmQC.QueryCondition.Copy();
				this.dtQueryCondition = frmQC.QueryCondition.Tables["QueryCondition"].Copy();

				// Only these four header labels are filled here; condition rows with other names
				// are ignored.
				Label lblCompanyName = (Label)CommonFunction.FindControl(this,"CompanyName");
				Label lblReportName = (Label)CommonFunction.FindControl(this,"ReportName");
				Label lblKjYearPeriod = (Label)CommonFunction.FindControl(this,"KjYearPeriod");
				Label lblReportDate = (Label)CommonFunction.FindControl(this,"ReportDate");
				for(int i=0;i<this.dtQueryCondition.Rows.Count;i++)
				{
					// Names are trimmed and lower-cased, so "CompanyName" and " companyname " both
					// match the first case.
					switch(dtQueryCondition.Rows[i]["Name"].ToString().Trim().ToLower())
					{
						case "companyname":
							lblCompanyName.Text = this.dtQueryCondition.Rows[i]["Value"].ToString().Trim();
							break;
						case "reportname":
							lblReportName.Text = this.dtQueryCondition.Rows[i]["Value"].ToString().Trim();
							break;
						case "kjyearperiod":
							lblKjYearPeriod.Text = this.dtQueryCondition.Rows[i]["Value"].ToString().Trim();
							break;
						case "reportdate":
							lblReportDate.Text = this.dtQueryCondition.Rows[i]["Value"].ToString().Trim();
							break;
					}
				}
				// Runs only after dtQueryCondition has been replaced, since the query sends that
				// table.
				QueryOperation();
			}
			frmQC.Dispose();
		}
		/// <summary>
		/// 查询操作
		/// </summary>
		public void QueryOperation()
		{
			AccessDataSet sadsRequest = new AccessDataSet();
			// The request DataSet is built for the query operation code. It carries a copy of the
			// condition table, so later changes to dtQueryCondition do not touch the request.
			DataSet dsServer = sadsRequest.CreatInDataSet(this.ServerQueryOperationObjectCode);
			dsServer.Tables.Add(this.dtQueryCondition.Copy());

			DataSet dsResult = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(dsServer,ref dsResult))
			{
				// BaseSetDataTable feeds the grid. The ReferStatus and DataStatus tables read
				// below are expected in every successful result.
				gridInputFixedRow.GridDataSource = dsResult.Tables["BaseSetDataTable"];

				Label lblRefer = (Label)CommonFunction.FindControl(this,"Refer");
				Label lblReferDate = (Label)CommonFunction.FindControl(this,"ReferDate");
				// Refer labels are only updated when a status row exists; otherwise they keep
				// their earlier text. Column 0 is the refer text and column 1 its date.
				if(dsResult.Tables["ReferStatus"].Rows.Count!=0)
				{
					lblRefer.Text = dsResult.Tables["ReferStatus"].Rows[0][0].ToString().Trim();
					lblReferDate.Text = dsResult.Tables["ReferStatus"].Rows[0][1].ToString().Trim();
				}
				// The first DataStatus cell picks the edit mode. Statuses 1 and 0 lock the grid,
				// Save and Refer, with Back enabled only for 0. Statuses 2 and -1 unlock editing,
				// Save and Refer. Any other value leaves the grid and buttons as they were.
				switch(int.Parse(dsResult.Tables["DataStatus"].Rows[0][0].ToString().Trim()))
				{
					case 1://审核通过
						gridInputFixedRow.AllowEditing = false;
						SaveButton.Enabled = false;
						ReferButton.Enabled = false;
						BackButton.Enabled = false;
						break;

					case 0://已上报
						gridInputFixedRow.AllowEditing = false;
						SaveButton.Enabled = false;
						ReferButton.Enabled = false;
						BackButton.Enabled = true;
						break;

					case 2://已录入
						gridInputFixedRow.AllowEditing = true;
						SaveButton.Enabled = true;
						ReferButton.Enabled = true;
						BackButton.Enabled = false;
						break;

					case -1://未录入
						gridInputFixedRow.AllowEditing = true;
						SaveButton.Enabled = true;
						ReferButton.Enabled = true;
						BackButton.Enabled = false;
						break;
				}

			}
			else
				MessageWindow.Show(dsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion

		#region 工具栏按扭操作
		/// <summary>
		/// 工具栏按扭操作
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separator buttons have no Tag, so clicks on them stop here.
			if(e.Button.Tag == null)return;

			// Security is checked on every click, before any action, using the program name in
			// SecurityOperation.
			if(!SecurityOperation())return;

			// Dispatch uses the Tag strings set in InitializeComponent, so renaming a Tag needs
			// the matching case changed too.
			switch(e.Button.Tag.ToString())
			{
				case "PrintSetButton":
					PrintSetButtonOperation();
					break;
				case "PrintButton":
					PrintButtonOperation();
					break;
				case "PrintViewButton":
					PrintViewButtonOperation();
					break;
				case "QueryButton":
					QueryButtonOperation();
					break;
				case "SaveButton":
					SaveButtonOperation();
					break;
				case "SysHelpButton":
					// Help is raised by sending the F1 key to the form.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					gridInputFixedRow.Row = 0;
					this.Close();
					break;
				case "ReferButton":
					// Refer and Back are each followed by a fresh query. This reloads the status
					// and the button states whether or not the request succeeded.
					ReferOperation();
					QueryOperation();
					break;
				case "BackButton":
					BackOperation();
					QueryOperation();
					break;
				case "ImportButton":
					ImportButtonOperation();
					break;
				case "ExportButton":
					ExportButtonOperation();
					break;
			}
		}
		/// <summary>
		/// 保存按钮操作
		/// </summary>
		private void SaveButtonOperation()
		{
			AccessDataSet sadsRequest = new AccessDataSet();
			// The save uses its own fixed operation code, not ServerUpdateOperationObjectCode.
			DataSet dsUpdate = sadsRequest.CreatInDataSet("UR_SingleReportEdit_Save");

			// Moves the cursor column away and back before reading, so the grid leaves any cell
			// being edited before its values are collected.
			int OldCol = gridInputFixedRow.Col;
			gridInputFixedRow.Col = -1;
			gridInputFixedRow.Col = OldCol;

			DataTable tmpData;
			// GetGridData returns false for a grid with no data rows, and the save then stops
			// without a message. The row argument does not limit which rows are sent.
			if(this.GetGridData(gridInputFixedRow.Row, true, out tmpData))
				dsUpdate.Tables.Add(tmpData);
			else
				return;

			DataSet dsResult = new DataSet();
			// On failure the service fills an Exception table whose first Message is shown. Query,
			// refer and return follow the same pattern.
			if (StaticVariable.sZENLEREXWebService.Execute(dsUpdate, ref dsResult))
				MessageWindow.Show("保存完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageWindow.Show(dsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		/// <summary>
		/// 上报按钮操作
		/// </summary>
		public void ReferOperation()
		{
			// Sends the current condition table under the refer operation code. This needs a prior
			// confirmed query, because dtQueryCondition is copied.
			System.Data.DataSet dsQuery = new AccessDataSet().CreatInDataSet("UR_SingleReportEdit_Refer");
			dsQuery.Tables.Add(this.dtQueryCondition.Copy());

			System.Data.DataSet m_ResultSet = new System.Data.DataSet();
			if(StaticVariable.sZENLEREXWebService.Execute(dsQuery,ref m_ResultSet))
			{	
				MessageWindow.Show("上报完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageWindow.Show(m_ResultSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 退回按钮操作
		/// </summary>
		public void BackOperation()
		{
			// Same request shape as ReferOperation; only the operation code and the message
			// differ.
			System.Data.DataSet dsQuery = new AccessDataSet().CreatInDataSet("UR_SingleReportEdit_Back");
			dsQuery.Tables.Add(this.dtQueryCondition.Copy());

			System.Data.DataSet m_ResultSet = new System.Data.DataSet();
			if(StaticVariable.sZENLEREXWebService.Execute(dsQuery,ref m_ResultSet))
			{	
				MessageWindow.Show("退回完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageWindow.Show(m_ResultSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 打印设置按钮操作
		/// </summary>
		private void PrintSetButtonOperation()
		{
			this.PrintSetupOperation(this.InputControlsStylesCode);
		}
		/// <summary>
		/// 打印预览按钮操作
		/// </summary>
		private void PrintViewButtonOperation()
		{
			// The grid is found by control name, so its Name in InitializeComponent must stay
			// gridInputFixedRow.
			Control ControlBase = CommonFunction.FindControl(this,"gridInputFixedRow") ;
			this.PrintViewOperation(this.InputControlsStylesCode,ControlBase);
		}
		/// <summary>
		/// 打印按钮操作
		/// </summary>
		private void PrintButtonOperation()
		{
			Control ControlBase = CommonFunction.FindControl(this,"gridInputFixedRow") ;
			this.PrintOperation(this.InputControlsStylesCode,ControlBase);
		}
		/// <summary>
		/// 获得表格的数据
		/// </summary>
		/// <param name="CurrentRow">grid中的当前行</param>
		/// <param name="IsSave">是否为保存行</param>
		/// <returns>GridInput数据</returns>
		private bool GetGridData(int CurrentRow,bool IsSave, out DataTable dtDataTable)
		{
			// With no rows, or only fixed header rows, there is nothing to save and no table is
			// produced.
			if (gridInputFixedRow.Rows.Count == 0 || (gridInputFixedRow.Rows.Count <= gridInputFixedRow.Rows.Fixed))
			{
				dtDataTable = null;
				return false;
			}
			// Column names match the grid columns read below. The table name GridDataTable is the
			// same one the import builds.
			DataTable tmpData = new DataTable("GridDataTable");
			tmpData.Columns.Add("CompanyID");
			tmpData.Columns.Add("ReportCode");
			tmpData.Columns.Add("ReportItemCode");
			tmpData.Columns.Add("ForeignCurrCode");
			tmpData.Columns.Add("KjYear");
			tmpData.Columns.Add("KjMYear");
			tmpData.Columns.Add("Quarter");			
			tmpData.Columns.Add("Period");
			tmpData.Columns.Add("DDate");
			tmpData.Columns.Add("AccRate");		
			tmpData.Columns.Add("SData");
			tmpData.Columns.Add("CData");
			tmpData.Columns.Add("YData");				
			tmpData.Columns.Add("Maker");
			tmpData.Columns.Add("MakeDate");
			tmpData.Columns.Add("UpDateTime");	
		
			string CellText="";

			// Every non-fixed row is copied, changed or not. For example, with 1 fixed row and 9
			// rows in all, rows 1 to 8 are sent.
			for (int i = gridInputFixedRow.Rows.Fixed; i < gridInputFixedRow.Rows.Count; i++)
			{
				DataRow NewRow = tmpData.NewRow();
				NewRow["CompanyID"] = gridInputFixedRow[i,"CompanyID"].ToString();
				NewRow["ReportCode"] = gridInputFixedRow[i,"ReportCode"].ToString();
				NewRow["ReportItemCode"] = gridInputFixedRow[i,"ReportItemCode"].ToString();
				NewRow["ForeignCurrCode"] = gridInputFixedRow[i,"ForeignCurrCode"].ToString();
				// Year, month-year, quarter and period are parsed as integers, so an empty or
				// non-numeric cell in those columns throws.
				NewRow["KjYear"] = int.Parse(gridInputFixedRow[i,"KjYear"].ToString());
				NewRow["KjMYear"] = int.Parse(gridInputFixedRow[i,"KjMYear"].ToString());	
				NewRow["Quarter"] = int.Parse(gridInputFixedRow[i,"Quarter"].ToString());	
				NewRow["Period"] = int.Parse(gridInputFixedRow[i,"Period"].ToString());		
				NewRow["DDate"] = gridInputFixedRow[i,"DDate"].ToString();				
				NewRow["AccRate"] = gridInputFixedRow[i,"AccRate"].ToString();	
			
				// Amounts default to 0. A null cell, blank text or the text "null" in any case
				// keeps 0; any other text must parse as a decimal.
				NewRow["SData"] = 0;
				if(gridInputFixedRow[i,"SData"]!=null)
				{
					CellText = gridInputFixedRow[i,"SData"].ToString().Trim().ToLower();
					if(CellText!="" && CellText!="null")
						NewRow["SData"] = decimal.Parse(CellText);
				}

				NewRow["CData"] = 0;
				if(gridInputFixedRow[i,"CData"]!=null)
				{
					CellText = gridInputFixedRow[i,"CData"].ToString().Trim().ToLower();
					if(CellText!="" && CellText!="null")
						NewRow["CData"] = decimal.Parse(CellText);
				}

				NewRow["YData"] = 0;
				if(gridInputFixedRow[i,"YData"]!=null)
				{
					CellText = gridInputFixedRow[i,"YData"].ToString().Trim().ToLower();
					if(CellText!="" && CellText!="null")
						NewRow["YData"] = decimal.Parse(CellText);
				}

				// Maker and both timestamps come from the session, not the grid, so every saved
				// row is stamped with the current user and time.
				NewRow["Maker"] = StaticVariable.OperationUserCode.Trim();				
				NewRow["MakeDate"] = StaticVariable.NewDateTime.ToString().Trim();
				NewRow["UpDateTime"] = StaticVariable.NewDateTime.ToString().Trim();
				tmpData.Rows.Add(NewRow);
			}

			dtDataTable = tmpData;
			return true;
		}
		#endregion

		#region 安全性验证
		/// <summary>
		/// 安全性验证
		/// </summary>
		/// <returns>是否通过验证</returns>
		private bool SecurityOperation()
		{
			string m_ProgName = "UR_SingleReportEdit";

			return CommonFunction.Security(m_ProgName);
		}
		#endregion

		#region 导出数据
		/// <summary>
		/// 导出数据
		/// </summary>
		private void ExportButtonOperation()
		{
			SaveFileDialog m_saveFileDialog = new SaveFileDialog();

			m_saveFileDialog.Title               = "导出数据";
			m_saveFileDialog.Filter              = "EXCEL文件(*.xls)|*.xls";
			m_saveFileDialog.FilterIndex         = 1;
			m_saveFileDialog.ShowDialog();

			// A cancelled dialog leaves FileName empty, so nothing is written.
			if(m_saveFileDialog.FileName != "")
			{
				// Fixed header cells are written too, and the sheet name is the same one the
				// import query reads from.
				gridInputFixedRow.SaveExcel(m_saveFileDialog.FileName,"个别报表", C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
			}
		}

		#endregion

		#region 导入数据
		/// <summary>
		/// 导入数据
		/// </summary>
		private void ImportButtonOperation()
		{
			// Import needs a confirmed condition set, because company, report, currency and rate
			// come from it.
			if(dsQueryQC==null)
				MessageWindow.Show("请先确定报表编码！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else if(dsQueryQC.Tables["QueryCondition"].Rows.Count==0)
				MessageWindow.Show("请先确定报表编码！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
			{
				DataTable dtGridDataTable = new DataTable("GridDataTable");
				dtGridDataTable.Columns.Add("CompanyID");
				dtGridDataTable.Columns.Add("ReportCode");
				dtGridDataTable.Columns.Add("ReportItemCode");
				dtGridDataTable.Columns.Add("ForeignCurrCode");
				dtGridDataTable.Columns.Add("KjYear");
				dtGridDataTable.Columns.Add("KjMYear");
				dtGridDataTable.Columns.Add("Quarter");			
				dtGridDataTable.Columns.Add("Period");
				dtGridDataTable.Columns.Add("DDate");
				dtGridDataTable.Columns.Add("AccRate");		
				dtGridDataTable.Columns.Add("SData");
				dtGridDataTable.Columns.Add("CData");
				dtGridDataTable.Columns.Add("YData");				
				dtGridDataTable.Columns.Add("Maker");
				dtGridDataTable.Columns.Add("MakeDate");
				dtGridDataTable.Columns.Add("UpDateTime");
		
				string tmpCompanyID = "",tmpReportCode = "",tmpForeignCurrCode = "";
				decimal tmpAccRate = 0;
				// Year and period come from the session values, not from the conditions.
				int tmpKjYear = StaticVariable.KjYear;
				int tmpPeriod = StaticVariable.Period;

				for(int i=0;i<dsQueryQC.Tables["QueryCondition"].Rows.Count;i++)
				{
					// Unlike the header label loop, names here are matched exactly, without
					// trimming the name or lower-casing it.
					switch(dsQueryQC.Tables["QueryCondition"].Rows[i]["Name"].ToString().Trim())
					{
						case "CompanyID":
							tmpCompanyID = dsQueryQC.Tables["QueryCondition"].Rows[i]["Value"].ToString().Trim();
							break;
						case "ReportCode":
							tmpReportCode = dsQueryQC.Tables["QueryCondition"].Rows[i]["Value"].ToString().Trim();
							break;
						case "ForeignCurrCode":
							tmpForeignCurrCode = dsQueryQC.Tables["QueryCondition"].Rows[i]["Value"].ToString().Trim();
							break;
						case "AccRate":
							// The AccRate value must parse as a decimal, or the import throws
							// here.
							tmpAccRate = decimal.Parse(dsQueryQC.Tables["QueryCondition"].Rows[i]["Value"].ToString());
							break;
					}
				}

				string tmpMaker = StaticVariable.OperationUserCode;
				string tmpMakeDate = StaticVariable.NewDateTime.ToString();
				string tmpUpDateTime = StaticVariable.NewDateTime.ToString();

				#region 打开Excel电子表格
				OpenFileDialog m_openFileDialog = new OpenFileDialog();

				m_openFileDialog.Title = "导入数据";
				m_openFileDialog.Filter = "EXCEL文件(*.xls)|*.xls";
				m_openFileDialog.FilterIndex         = 1;
				m_openFileDialog.ShowDialog();
				#endregion
				// A cancelled dialog leaves FileName empty and the import does nothing further.
				if(m_openFileDialog.FileName != "")
				{
					#region 导入Excel电子表格

					DataSet tmpDataImport = new AccessDataSet().CreatInDataSet("Bz_Apply_Ratification");
					tmpDataImport.Tables.Add("DataImport");
					// HDR=Yes makes the first sheet row the column names that the query uses.
					// IMEX=1 reads mixed-type columns as text.
					string m_ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_openFileDialog.FileName + ";Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1;\"";
				// Condition and session values become constants on every imported row. Text values
				// pass through EscapeSqlText, while the rate, year and period are inserted as bare
				// numbers. DDate receives the update time string.
				string strRead = " SELECT '"+EscapeSqlText(tmpCompanyID)+"' AS CompanyID, '"+EscapeSqlText(tmpReportCode)+"' AS ReportCode, '"+EscapeSqlText(tmpForeignCurrCode)+"' AS ForeignCurrCode, " +tmpAccRate+ " AS AccRate, '"+EscapeSqlText(tmpMaker)+"' AS Maker, '"+EscapeSqlText(tmpMakeDate)+"' AS MakeDate, "+tmpKjYear+" AS KjYear, "+tmpPeriod+" AS Period, '"+EscapeSqlText(tmpUpDateTime)+"' AS DDate,  项目编码 AS ReportItemCode, 项目名称 AS ReportItemName,  行次 AS OrderNo, 年初数 AS SData,  本期数 AS CData, 累计数 AS YData  FROM [个别报表$] ";

				System.Data.OleDb.OleDbDataAdapter sqlDAImport = new System.Data.OleDb.OleDbDataAdapter(strRead, m_ConnectionString);
					#region 将Excel电子表格中的数据导入表dtDataTable
					if(sqlDAImport != null)
					{
						try
						{
							// Any failure to read the file, such as a missing sheet or column,
							// ends the import with a template error and leaves the grid untouched.
							sqlDAImport.Fill(tmpDataImport.Tables["DataImport"]);
						}
						catch(Exception)
						{
							MessageWindow.Show("所导入的电子表格模板有错误！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
					#endregion
					sqlDAImport = null;
					// The sheet has no KjMYear or Quarter, which saving reads. Both follow the session's
					// year and period, as KjYear and Period do.
					tmpDataImport.Tables["DataImport"].Columns.Add("KjMYear", typeof(int), tmpKjYear.ToString());
					// Quarter comes from the period by integer division. Period 1 gives 1, period
					// 5 gives (5+2)/3 = 2, and period 12 gives 4. Both added columns are
					// expression columns holding a constant.
					tmpDataImport.Tables["DataImport"].Columns.Add("Quarter", typeof(int), ((tmpPeriod + 2) / 3).ToString());
					#endregion
					// An empty sheet leaves the grid as it was. Otherwise the imported rows
					// replace the grid's source and stay unsaved until Save is clicked.
					if(tmpDataImport.Tables["DataImport"].Rows.Count == 0)
						MessageWindow.Show("无数据,导入中止！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						gridInputFixedRow.GridDataSource = tmpDataImport.Tables["DataImport"];
				}
			}
		}

		/// <summary>
		/// 转义SQL文本中的单引号
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			// Doubles each single quote, so a'b becomes a''b inside a quoted literal; null becomes
			// an empty string.
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		#endregion
	}
}
