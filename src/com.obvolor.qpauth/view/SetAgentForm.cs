/*
 * A Windows Forms dialog for assigning operator IC cards to one handbook record and then saving
 * and sending that assignment. The constructor sets the global CA service and run directory. When
 * GlbVarible.IsPrivCard is true it builds the designer UI and loads the cached tables through
 * AtFirstLoad; otherwise it shows a small error view. Focusing a row in m_lvEmsList fills two list
 * boxes by checking each card against the cached OperIcInfo table, and the arrow buttons move
 * cards between them and count the edits. Sending rewrites the OperIcInfo rows for the current
 * cop_ems_no, reloads the caches, then sends a message through AgentSendRecv.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Reflection;
using System.Xml.Serialization;
using System.Data ;
using com.obvolor.cusdeci.common.interfacedefination;
using com.obvolor.qpauth.bll;
using com.obvolor.qpauth.dao;

namespace com.obvolor.qpauth.view
{
	public class SetAgentForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListView m_lvEmsList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button btnSendResult;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ListBox lbxToAssign;
		private System.Windows.Forms.ListBox lbxAssigned;
		private System.Windows.Forms.Button btnChooseOne;
		private System.Windows.Forms.Button btnChooseAll;
		private System.Windows.Forms.Button btnCancelOne;
		private System.Windows.Forms.Button btnCancelAll;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtEMS_NO;
		private System.Windows.Forms.TextBox txtCOP_EMS_NO;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnSearch;

		private AgentProcessor processor=null;
		private UpdateDao updateDao=null;

		/// <summary>
		/// Rows shown in m_lvEmsList and filtered in memory by btnSearch_Click; loaded by
		/// AtFirstLoad and reloaded after each save.
		/// </summary>
		private System.Data.DataTable m_dtCorpIcInfo =null;
		/// <summary>
		/// Existing card assignments, read by FillListBox to decide which list box each card goes
		/// to.
		/// </summary>
		private System.Data.DataTable m_dtOperIcInfo=null;
		/// <summary>
		/// An empty table with the same columns as m_dtOperIcInfo, rebuilt wherever that table is
		/// reloaded.
		/// </summary>
		private System.Data.DataTable m_dtAddOperIcInfo=null;

		private System.Windows.Forms.Button m_btnError=null;

		private IInitParameter m_objParam;
		/// <summary>
		/// The cop_ems_no of the focused list row, set by FillListBox and used as the DELETE key
		/// and as the argument to Send.
		/// </summary>
		private string strCOP_EMS_NO=""; 
		/// <summary>
		/// The list row whose subitems supply the INSERT values in DoSaveToDb; null until
		/// FillListBox finds a focused row.
		/// </summary>
		private System.Windows.Forms.ListViewItem m_itemCurEms=null; 
		/// <summary>
		/// Counts card moves since the last load or save; any nonzero value makes a row change
		/// prompt to save first.
		/// </summary>
		private int iHasChanged = 0; 
		private int iToRow = 0; 

		/// <summary>
		///必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A null CAService leaves any existing global service in place; an empty SysPath derives
		/// the directory from the entry assembly path, e.g. "C:\app\x.exe" gives "C:\app", and a
		/// path with no backslash gives "".
		/// </summary>
		public SetAgentForm(com.obvolor.eportca.interfacedefination.IEPortCA CAService,string SysPath)
		{
            if (CAService != null)
            {
                GlbVarible.CAService = CAService;
            }
            if (SysPath != "")
            {
                GlbVarible.strLocalRunDir = SysPath;
            }
            else
            {
                string strAppPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                string strAppDir = "";
                int iLastPos = strAppPath.LastIndexOf("\\");
                if (iLastPos != -1)
                    strAppDir = strAppPath.Substring(0, iLastPos);
                GlbVarible.strLocalRunDir = strAppDir;
            }

            // Load is only wired inside InitializeComponent, so in the error view
            // SetAgentForm_Load and its password check never run.
            if (GlbVarible.IsPrivCard)
            {
                InitializeComponent();

                AtFirstLoad();
            }
            else
            {
                ErrorView();
            }
        }

        public void InitForm(IInitParameter Param)
        {
            m_objParam = Param;
        }

        /// <summary>
        /// Builds the only controls of the form by hand, because InitializeComponent is skipped on
        /// this path.
        /// </summary>
        private void ErrorView()
        {
            this.Text = "系统提示";

            System.Windows.Forms.Label label = new Label();
            label.Text = "您没有权限访问该模块，如果要访问请用企业法人卡登录！";
            label.Left = 25;
            label.Top = 20;
            label.AutoSize = true;

            m_btnError = new Button();
            m_btnError.Text = "确定";
            m_btnError.Left = 140;
            m_btnError.Top = 50;
            m_btnError.FlatStyle = FlatStyle.Standard;
            m_btnError.Click += new System.EventHandler(this.m_btnError_Click);

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Width = 360;
            this.Height = 120;
            this.Controls.Add(label);
            this.Controls.Add(m_btnError);
        }

        private void m_btnError_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }
	
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.txtCOP_EMS_NO = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtEMS_NO = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_lvEmsList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnSendResult = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lbxToAssign = new System.Windows.Forms.ListBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.lbxAssigned = new System.Windows.Forms.ListBox();
			this.btnChooseOne = new System.Windows.Forms.Button();
			this.btnChooseAll = new System.Windows.Forms.Button();
			this.btnCancelOne = new System.Windows.Forms.Button();
			this.btnCancelAll = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnSearch);
			this.groupBox1.Controls.Add(this.txtCOP_EMS_NO);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtEMS_NO);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.m_lvEmsList);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(776, 184);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "待分配手册";
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(704, 16);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(56, 24);
			this.btnSearch.TabIndex = 7;
			this.btnSearch.Text = "查询";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// txtCOP_EMS_NO
			// 
			this.txtCOP_EMS_NO.Location = new System.Drawing.Point(328, 16);
			this.txtCOP_EMS_NO.Name = "txtCOP_EMS_NO";
			this.txtCOP_EMS_NO.Size = new System.Drawing.Size(152, 21);
			this.txtCOP_EMS_NO.TabIndex = 6;
			this.txtCOP_EMS_NO.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(248, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "企业内部编号";
			// 
			// txtEMS_NO
			// 
			this.txtEMS_NO.Location = new System.Drawing.Point(64, 16);
			this.txtEMS_NO.Name = "txtEMS_NO";
			this.txtEMS_NO.Size = new System.Drawing.Size(144, 21);
			this.txtEMS_NO.TabIndex = 4;
			this.txtEMS_NO.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "手册号";
			// 
			// m_lvEmsList
			// 
			this.m_lvEmsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1,
																						  this.columnHeader2,
																						  this.columnHeader5,
																						  this.columnHeader3,
																						  this.columnHeader4,
																						  this.columnHeader6,
																						  this.columnHeader7});
			this.m_lvEmsList.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_lvEmsList.FullRowSelect = true;
			this.m_lvEmsList.GridLines = true;
			this.m_lvEmsList.Location = new System.Drawing.Point(3, 45);
			this.m_lvEmsList.MultiSelect = false;
			this.m_lvEmsList.Name = "m_lvEmsList";
			this.m_lvEmsList.Size = new System.Drawing.Size(770, 136);
			this.m_lvEmsList.TabIndex = 2;
			this.m_lvEmsList.View = System.Windows.Forms.View.Details;
			this.m_lvEmsList.SelectedIndexChanged += new System.EventHandler(this.m_lvEmsList_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "经营单位代码";
			this.columnHeader1.Width = 110;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "企业内部编号";
			this.columnHeader2.Width = 105;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "手册号";
			this.columnHeader5.Width = 105;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "业务类型";
			this.columnHeader3.Width = 80;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "权限信息";
			this.columnHeader4.Width = 80;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "是否授权报关行全部操作员";
			this.columnHeader6.Width = 195;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "被授权企业海关代码";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnClose);
			this.groupBox2.Controls.Add(this.btnSendResult);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox2.Location = new System.Drawing.Point(0, 445);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(776, 48);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(701, 16);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(64, 24);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "关闭";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnSendResult
			// 
			this.btnSendResult.Location = new System.Drawing.Point(549, 16);
			this.btnSendResult.Name = "btnSendResult";
			this.btnSendResult.Size = new System.Drawing.Size(144, 24);
			this.btnSendResult.TabIndex = 0;
			this.btnSendResult.Text = "发送委托关系授权信息";
			this.btnSendResult.Click += new System.EventHandler(this.btnSendResult_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.lbxToAssign);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox3.Location = new System.Drawing.Point(0, 184);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(336, 261);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "未分配该手册的操作员卡";
			// 
			// lbxToAssign
			// 
			this.lbxToAssign.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbxToAssign.ItemHeight = 12;
			this.lbxToAssign.Location = new System.Drawing.Point(3, 17);
			this.lbxToAssign.MultiColumn = true;
			this.lbxToAssign.Name = "lbxToAssign";
			this.lbxToAssign.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbxToAssign.Size = new System.Drawing.Size(330, 232);
			this.lbxToAssign.TabIndex = 0;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.lbxAssigned);
			this.groupBox4.Dock = System.Windows.Forms.DockStyle.Right;
			this.groupBox4.Location = new System.Drawing.Point(440, 184);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(336, 261);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "已发送分配该手册的操作员卡";
			// 
			// lbxAssigned
			// 
			this.lbxAssigned.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbxAssigned.ItemHeight = 12;
			this.lbxAssigned.Location = new System.Drawing.Point(3, 17);
			this.lbxAssigned.MultiColumn = true;
			this.lbxAssigned.Name = "lbxAssigned";
			this.lbxAssigned.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbxAssigned.Size = new System.Drawing.Size(330, 232);
			this.lbxAssigned.TabIndex = 0;
			// 
			// btnChooseOne
			// 
			this.btnChooseOne.Location = new System.Drawing.Point(368, 224);
			this.btnChooseOne.Name = "btnChooseOne";
			this.btnChooseOne.Size = new System.Drawing.Size(40, 24);
			this.btnChooseOne.TabIndex = 6;
			this.btnChooseOne.Text = ">";
			this.btnChooseOne.Click += new System.EventHandler(this.btnChooseOne_Click);
			// 
			// btnChooseAll
			// 
			this.btnChooseAll.Location = new System.Drawing.Point(368, 256);
			this.btnChooseAll.Name = "btnChooseAll";
			this.btnChooseAll.Size = new System.Drawing.Size(40, 24);
			this.btnChooseAll.TabIndex = 7;
			this.btnChooseAll.Text = ">>";
			this.btnChooseAll.Click += new System.EventHandler(this.btnChooseAll_Click);
			// 
			// btnCancelOne
			// 
			this.btnCancelOne.Location = new System.Drawing.Point(368, 336);
			this.btnCancelOne.Name = "btnCancelOne";
			this.btnCancelOne.Size = new System.Drawing.Size(40, 24);
			this.btnCancelOne.TabIndex = 8;
			this.btnCancelOne.Text = "<";
			this.btnCancelOne.Click += new System.EventHandler(this.btnCancelOne_Click);
			// 
			// btnCancelAll
			// 
			this.btnCancelAll.Location = new System.Drawing.Point(368, 368);
			this.btnCancelAll.Name = "btnCancelAll";
			this.btnCancelAll.Size = new System.Drawing.Size(40, 24);
			this.btnCancelAll.TabIndex = 9;
			this.btnCancelAll.Text = "<<";
			this.btnCancelAll.Click += new System.EventHandler(this.btnCancelAll_Click);
			// 
			// SetAgentForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(776, 493);
			this.Controls.Add(this.btnCancelAll);
			this.Controls.Add(this.btnCancelOne);
			this.Controls.Add(this.btnChooseAll);
			this.Controls.Add(this.btnChooseOne);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(784, 520);
			this.MinimumSize = new System.Drawing.Size(784, 520);
			this.Name = "SetAgentForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "设置授权";
			this.Load += new System.EventHandler(this.SetAgentForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Passing null and "" makes the constructor keep the current CA service and use the
            // executable's directory.
            Application.Run(new SetAgentForm(null, ""));
        }

		/// <summary>
		/// Failures in InitializeAgent are ignored here; the card password is then checked, and a
		/// failed check closes the form.
		/// </summary>
		private void SetAgentForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				InitializeAgent();
			}
			catch
			{
			}

			if(!CheckPwd(GlbVarible.CardPwd))
			{
				MessageBox.Show("IC卡密码验证失败！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.Close();
			}
		}

        /// <summary>
        /// Recreates processor and updateDao after AtFirstLoad already did so. On failure it shows
        /// the config dialog and calls itself again each time the user clicks OK; any other choice
        /// leaves the fields as they were.
        /// </summary>
        private void InitializeAgent()
        {
            try
            {
                if (processor != null)
                {
                    processor = null;
                }
                processor = new AgentProcessor();

                updateDao = new UpdateDao(GlbVarible.dbConnstr);

            }
			catch
			{
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                CfgParamForm CfgParam = new CfgParamForm();
                if (CfgParam.ShowDialog() == DialogResult.OK)
                {
                    processor = null;
                    InitializeAgent();
                }
            }
        }
			
		/// <summary>
		/// Builds the same seven subitems as btnSearch_Click: 0 trade_code, 1 cop_ems_no, 2 ems_no,
		/// 3 biz_type, 4 auth_code, 5 ALL_OPERATOR, 6 synonym_code. DoSaveToDb reads them back by
		/// these indices. It needs m_dtCorpIcInfo from AtFirstLoad.
		/// </summary>
		private void LoadListViewData()
		{
			if(updateDao==null)
			{
				return;
			}

			m_lvEmsList.Items.Clear(); 

			updateDao.QryForOperIcInfo();
			
					foreach(System.Data.DataRow dr in m_dtCorpIcInfo.Rows)
					{
						System.Windows.Forms.ListViewItem item;

						string[] strItem = new string[]{dr["trade_code"].ToString(),dr["cop_ems_no"].ToString(),dr["ems_no"].ToString(),
														   dr["biz_type"].ToString(),dr["auth_code"].ToString(),dr["ALL_OPERATOR"].ToString(),
														   dr["synonym_code"].ToString()
													   };
						 item = new System.Windows.Forms.ListViewItem(strItem);

						 m_lvEmsList.Items.Add(item);
					}
		}
		
		/// <summary>
		/// Uses the global CA service if one was given, otherwise a new EPortCA proxy. Either is
		/// initialised, asked to run the "VERIFYPASSWD" command with the password, and released in
		/// finally. Any exception is shown and counts as failure.
		/// </summary>
		private bool CheckPwd(string pwd)
		{
			try
			{
				com.obvolor.eportca.Result result;
				if (GlbVarible.CAService == null)
				{
					com.obvolor.eportca.EPortCA ePortCAproxy;
					ePortCAproxy = new com.obvolor.eportca.EPortCA();
					ePortCAproxy.Init();
					try
					{
						result = ePortCAproxy.AchieveCALink(new string[] {"VERIFYPASSWD",pwd});
					}
					finally
					{
						ePortCAproxy.release();
					}
				}
				else
				{
					com.obvolor.eportca.interfacedefination.IEPortCA CAService;
					CAService = GlbVarible.CAService;
					CAService.Init();
					try
					{
						result = CAService.AchieveCALink(new string[] {"VERIFYPASSWD",pwd});
					}
					finally
					{
						CAService.release();
					}
				}
				
				return result.blnSucced;
			}
			catch(System.Exception e)
			{
				MessageBox.Show(e.Message);
				return false;
			}
		}
	
		/// <summary>
		/// Uses the same config-and-retry loop as InitializeAgent, then fills the cached tables. It
		/// assumes each query returns a DataSet with at least one table.
		/// </summary>
		private void AtFirstLoad()
		{      
            try
            {
                if (processor != null)
                {
                    processor = null;
                }

                processor = new AgentProcessor();

                updateDao = new UpdateDao(GlbVarible.dbConnstr);
            }
            catch
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                CfgParamForm CfgParam = new CfgParamForm();
                if (CfgParam.ShowDialog() == DialogResult.OK)
                {
                    processor = null;
                    AtFirstLoad();
                }
            }

			try
			{
				if(updateDao!=null)
				{
					DataSet dsCorpIcInfo=new DataSet();
					updateDao.QryForCorpIcInfo(dsCorpIcInfo);

					m_dtCorpIcInfo=dsCorpIcInfo.Tables[0];

                    DataSet dsTemp = updateDao.QryForOperIcInfo("");
			        m_dtOperIcInfo = dsTemp.Tables[0];
        
			        // Clone copies only the schema; clearing its rows keeps the table empty.
			        m_dtAddOperIcInfo = m_dtOperIcInfo.Clone();
			        m_dtAddOperIcInfo.Rows.Clear();
				}
			}
			catch(System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}
		
		/// <summary>
		/// Runs only while the list view has focus and a focused item; otherwise it returns with
		/// strCOP_EMS_NO cleared and m_itemCurEms null. It adds to the list boxes without clearing
		/// them, so callers clear them first.
		/// </summary>
		private void FillListBox()
		{
			try
			{
				strCOP_EMS_NO = "";
				m_itemCurEms = null;
				if(this.m_lvEmsList.Focused)
				{
					if(m_lvEmsList.FocusedItem!=null)
					{
						strCOP_EMS_NO = m_lvEmsList.FocusedItem.SubItems[1].Text;
						m_itemCurEms = m_lvEmsList.FocusedItem;
					}
					else
						return;
				}
				else
					return;

				DataSet dsIcInfo = updateDao.QryForIcCardInfo();
				DataTable dtIc = dsIcInfo.Tables[0];
				string tempcardno;
				int iTempResult;
				for(int i=0;i<dtIc.Rows.Count;i++)
				{
					tempcardno= dtIc.Rows[i]["card_code"].ToString();
					// Any matching row puts the card in the assigned list; e.g. card "A1" with one
					// row for the current cop_ems_no gives Length 1, so it goes to lbxAssigned.
					iTempResult=m_dtOperIcInfo.Select("card_code='"+tempcardno+"' and cop_ems_no ='"+strCOP_EMS_NO+"'").Length;
					if(iTempResult==0)
					{
						lbxToAssign.Items.Add(tempcardno);
					}
					else
					{
						lbxAssigned.Items.Add(tempcardno);
					}
				}
			}
			catch(System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}//FillListBox

		/// <summary>
		/// With unsaved moves, Yes saves under strCOP_EMS_NO and m_itemCurEms, which still hold the
		/// earlier row, and does not refill the lists. No discards the moves by reloading from the
		/// cache. Cancel resets the counter and keeps the edited lists.
		/// </summary>
		private void m_lvEmsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(iHasChanged!=0)
			{
				switch(MessageBox.Show("是否保存？",
							"授权信息已更改",MessageBoxButtons.YesNoCancel))
				{
					case DialogResult.Yes:
					{
						iHasChanged = 0;
						btnSendResult_Click(sender, e);
						break;
					}

					case DialogResult.No:
					{
						lbxToAssign.Items.Clear();
						lbxAssigned.Items.Clear();
						FillListBox();
						iHasChanged = 0;
						break;
					}

					case DialogResult.Cancel:
					{
						iHasChanged = 0;
						break;
					}
				}
			}
			else
			{
				lbxToAssign.Items.Clear();
				lbxAssigned.Items.Clear();
				FillListBox();
			}
		}
		private void btnChooseOne_Click(object sender, System.EventArgs e)
		{
			if(lbxToAssign.SelectedItems.Count!=0)
			{
				// Selected items are copied first, because removing from Items while reading
				// SelectedItems would change that collection during the loop.
				System.Collections.ArrayList strInfo = new System.Collections.ArrayList(lbxToAssign.SelectedItems.Count);	
				for(int i=0;i<lbxToAssign.SelectedItems.Count;i++)
				{
					lbxAssigned.Items.Add(lbxToAssign.SelectedItems[i]);
					strInfo.Add(lbxToAssign.SelectedItems[i]);
				}
				for(int j=0;j<strInfo.Count;j++)
				{
					lbxToAssign.Items.Remove(strInfo[j]);
				}

				iHasChanged++;
			}
			else
			{
				MessageBox.Show("请选择需要授权的卡号！");
			}
		}

		private void btnChooseAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<lbxToAssign.Items.Count;i++)
			{
				lbxAssigned.Items.Add(lbxToAssign.Items[i]);
			}
			lbxToAssign.Items.Clear();

			// The counter goes up even when nothing was moved, so an empty move still triggers the
			// save prompt.
			iHasChanged++;

		}

		private void btnCancelOne_Click(object sender, System.EventArgs e)
		{
			if(lbxAssigned.SelectedItems.Count!=0)
			{
				// Selected items are copied before removal for the same reason as in
				// btnChooseOne_Click.
				System.Collections.ArrayList strInfo = new System.Collections.ArrayList(lbxAssigned.SelectedItems.Count);
				for(int i=0;i<lbxAssigned.SelectedItems.Count;i++)
				{
					lbxToAssign.Items.Add(lbxAssigned.SelectedItems[i]);
					strInfo.Add(lbxAssigned.SelectedItems[i]);
				}
				for(int j=0;j<strInfo.Count;j++)
				{
					lbxAssigned.Items.Remove(strInfo[j]);
				}

				iHasChanged++;
			}
			else
			{
				MessageBox.Show("请选择需要授权的卡号！");
			}

		}

		private void btnCancelAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<lbxAssigned.Items.Count;i++)
			{
				lbxToAssign.Items.Add(lbxAssigned.Items[i]);
			}
			lbxAssigned.Items.Clear();

			iHasChanged++;
		}

		/// <summary>
		/// Doubles single quotes for SQL string literals, e.g. "O'Brien" becomes "O''Brien"; null
		/// gives "".
		/// </summary>
		private static string SqlQuote(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// One slot for the DELETE plus one INSERT per assigned card, e.g. 3 cards give 4
		/// statements. It runs with an empty list too, which leaves only the delete. Each INSERT
		/// takes its values from m_itemCurEms by subitem index and sets DEAL_FLAG '1' and
		/// ALL_OPERATOR '0'. The caches are reloaded afterwards so later FillListBox calls see the
		/// new rows.
		/// </summary>
		private void DoSaveToDb()
		{
			//First delete the records of authorized log by the cop_ems_no.
			//Then insert the new records.

			string[] tempsql = new string[lbxAssigned.Items.Count + 1];

			tempsql[0] = "DELETE FROM OperIcInfo " +
						 "WHERE cop_ems_no = '" + SqlQuote(strCOP_EMS_NO) + "'";

			for(int i=0;i<this.lbxAssigned.Items.Count;i++)
			{
				tempsql[i+1] = "insert into OperIcInfo (biz_type, trade_code, cop_ems_no, ems_no, synonym_code, auth_code, card_code,DEAL_FLAG,ALL_OPERATOR)"+
				" VALUES('"+SqlQuote(m_itemCurEms.SubItems[3].Text)+
				"','" + SqlQuote(m_itemCurEms.SubItems[0].Text)+
				"','" + SqlQuote(m_itemCurEms.SubItems[1].Text)+
				"','" + SqlQuote(m_itemCurEms.SubItems[2].Text)+
				"','" + SqlQuote(m_itemCurEms.SubItems[6].Text)+
				"','" + SqlQuote(m_itemCurEms.SubItems[4].Text)+
				"','" + SqlQuote(lbxAssigned.Items[i].ToString()) +
				"','1','0')";
			}

			updateDao.Update(tempsql, true);
			DataSet dsCorpIcInfo=new DataSet();
			updateDao.QryForCorpIcInfo(dsCorpIcInfo);

			m_dtCorpIcInfo=dsCorpIcInfo.Tables[0];

			DataSet dsTemp = updateDao.QryForOperIcInfo("");
			m_dtOperIcInfo = dsTemp.Tables[0];
        
			m_dtAddOperIcInfo = m_dtOperIcInfo.Clone();
			m_dtAddOperIcInfo.Rows.Clear();

			iHasChanged = 0;
		}

		/// <summary>
		/// Saving runs before sending, so an exception from DoSaveToDb skips Send. The wait cursor
		/// is restored in finally on every path.
		/// </summary>
		private void btnSendResult_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			try
			{
				DoSaveToDb();
				Send();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("发送失败！" + ex.Message, "结果", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns without sending when IsPrivCard is false. Send catches its own errors, so a
		/// failed send never reaches the caller's message, and the global counter goes up only
		/// after SendMessage returns.
		/// </summary>
		private void Send()
		{
			//如果不是专业代理企业保存完毕。
			if(!GlbVarible.IsPrivCard)
			{
				return;
			}

			try
			{
				AgentSendRecv sendRecv = new AgentSendRecv();
				sendRecv.SendMessage(strCOP_EMS_NO);

                MessageBox.Show("发送成功！", "结果", 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

				GlbVarible.iCountSendToWebService++;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("发送失败！" + ex.Message, "结果", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The local strCOP_EMS_NO hides the field, so a search never changes the current record.
		/// Both filters use LIKE '%text%' on the cached table, so two empty boxes list every row.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
            string strEMS_NO = this.txtEMS_NO.Text.Trim();
            string strCOP_EMS_NO = this.txtCOP_EMS_NO.Text.Trim();
            if (updateDao == null)
            {
                return;
            }

            m_lvEmsList.Items.Clear();


            foreach (System.Data.DataRow dr in m_dtCorpIcInfo.Select("ems_no like '%" + strEMS_NO + "%' and cop_ems_no like '%" + strCOP_EMS_NO + "%'"))
            {
                System.Windows.Forms.ListViewItem item;

                string[] strItem = new string[]{dr["trade_code"].ToString(),dr["cop_ems_no"].ToString(),dr["ems_no"].ToString(),
															   dr["biz_type"].ToString(),dr["auth_code"].ToString(),dr["ALL_OPERATOR"].ToString(),
															   dr["synonym_code"].ToString()
														   };
                item = new System.Windows.Forms.ListViewItem(strItem);

                m_lvEmsList.Items.Add(item);
            }

		}
		
	}
}
