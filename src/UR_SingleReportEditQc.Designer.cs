namespace ZENLEREX.Client.UR
{
	public class UR_SingleReportEditQc : ZENLEREX.Win.Frm.FrmQueryConditionInput
    {
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UR_SingleReportEditQc()
		{
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OkButton
            //
			this.OkButton.Visible = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            //
            // DefaultButton
            //
			this.DefaultButton.Visible = true;
			this.DefaultButton.Click +=new System.EventHandler(this.DefaultButton_Click);
			//
			// UR_SingleReportEditQc
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.OkButton,
																		  this.DefaultButton
																	  });
			this.InputControlsStylesCode= "UR_SingleReportEditQc";			
			this.Name = "UR_SingleReportEditQc";
            this.ResumeLayout(false);
        }
        #endregion

		#region 重置控件事件
		
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			base.InputControlResume();			
		}
		#endregion
		#region 确定按钮事件
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(CreateQueryConditionString() == true)
			{
				this.Close();
			}
		}
		#endregion
        
    }
}
