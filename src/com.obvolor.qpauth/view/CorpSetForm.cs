/*
 * Form for editing the rows of the local corpIcInfo table, which hold business type, trade code,
 * manual number, internal number, grantee code, grant type and a three-character authority code.
 * Init loads the table into the grid-bound DataSet and mirrors the first row into the editors.
 * dataGrid1_CurrentCellChanged copies whichever row becomes current into the editors. btnGetAuth
 * asks a remote service, through the card and CA layer, for the manual's authority code and
 * internal number. Add, edit, delete and save persist by deleting every table row and reinserting
 * each surviving one. strAuthCode is shared state: every path that changes it is followed by
 * Bindclb, which redraws the permission check list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml;

using com.obvolor.qpauth.dao;
using com.obvolor.qpauth.bll;

namespace com.obvolor.qpauth.view
{
	/// <summary>
	///  CORP信息设置
	/// </summary>
	public class CorpSetForm : System.Windows.Forms.Form
	{
		#region 变量
		/// <summary>
		/// Set only through the public Init(IInitParameter) overload and null until then, so that
		/// overload must run before getEmsAuth is reached.
		/// </summary>
		private com.obvolor.cusdeci.common.interfacedefination.IInitParameter m_objPara = null;
		private string strTrade_Code;
		private string strEms_No;
		private UpdateDao updateDao = null;
		/// <summary>
		/// Three characters, one flag per permission, where '1' means granted. It starts with all
		/// flags clear and is replaced when a row is loaded, a row is added or an authorization is
		/// fetched.
		/// </summary>
		private string strAuthCode = "000";
		#endregion

		AgentProcessor processor = new AgentProcessor();
		#region 界面变量
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtSYNONYM_CODE;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cbxBIZ_TYPE;
		private System.Windows.Forms.ComboBox cbxGRANT_TYPE;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private System.Data.DataSet dataSet1;
		/// <summary>
		/// After Init this refers to the table returned by the DAO query, the same one the grid
		/// shows through dataSet1's "corpIcInfo" member.
		/// </summary>
		private System.Data.DataTable corpIcInfo;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btnGetAuth;
		private System.Windows.Forms.TextBox txtEMS_NO;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtCOP_EMS_NO;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtTRADE_CODE;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.DataGridTextBoxColumn colBIZ_TYPE;
		private System.Windows.Forms.DataGridTextBoxColumn colTRADE_CODE;
		private System.Windows.Forms.DataGridTextBoxColumn colEMS_NO;
		private System.Windows.Forms.DataGridTextBoxColumn colCOP_EMS_NO;
		private System.Windows.Forms.DataGridTextBoxColumn colAUTH_CODE;
		private System.Windows.Forms.DataGridTextBoxColumn colDEAL_FLAG;
		private System.Windows.Forms.DataGridTextBoxColumn colALL_OPERATOR;
		private System.Windows.Forms.DataGridTextBoxColumn colGRANT_TYPE;
		private System.Windows.Forms.DataGridTextBoxColumn colSYNONYM_CODE;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;

		private System.ComponentModel.IContainer components;
		#endregion

		#region 构造函数
		public CorpSetForm()
		{
			// Must precede Init, which writes into the controls and the DataSet that
			// InitializeComponent creates.
			InitializeComponent();
			this.Init();
		}
		#endregion

		#region 析构函数
		/// <summary>
		/// Clean up any resources being used.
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
		#endregion

		#region 初始化窗体设计变量
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CorpSetForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnGetAuth = new System.Windows.Forms.Button();
			this.txtEMS_NO = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtCOP_EMS_NO = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtTRADE_CODE = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbxGRANT_TYPE = new System.Windows.Forms.ComboBox();
			this.cbxBIZ_TYPE = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
            this.txtSYNONYM_CODE = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.dataSet1 = new System.Data.DataSet();
			this.corpIcInfo = new System.Data.DataTable();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.btnEdit = new System.Windows.Forms.Button();
			this.colBIZ_TYPE = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colTRADE_CODE = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colEMS_NO = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colCOP_EMS_NO = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colAUTH_CODE = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colDEAL_FLAG = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colALL_OPERATOR = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colGRANT_TYPE = new System.Windows.Forms.DataGridTextBoxColumn();
			this.colSYNONYM_CODE = new System.Windows.Forms.DataGridTextBoxColumn();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.corpIcInfo)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Controls.Add(this.checkedListBox1);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.cbxGRANT_TYPE);
			this.groupBox1.Controls.Add(this.cbxBIZ_TYPE);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtSYNONYM_CODE);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(514, 136);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "手册信息";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnGetAuth);
			this.groupBox2.Controls.Add(this.txtEMS_NO);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.txtCOP_EMS_NO);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.txtTRADE_CODE);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Location = new System.Drawing.Point(8, 11);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(264, 88);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			// 
			// btnGetAuth
			// 
			this.btnGetAuth.Location = new System.Drawing.Point(216, 61);
			this.btnGetAuth.Name = "btnGetAuth";
			this.btnGetAuth.Size = new System.Drawing.Size(39, 23);
			this.btnGetAuth.TabIndex = 4;
			this.btnGetAuth.Text = "获取";
			this.btnGetAuth.Click += new System.EventHandler(this.btnGetAuth_Click);
			// 
			// txtEMS_NO
			// 
			this.txtEMS_NO.Location = new System.Drawing.Point(120, 37);
			this.txtEMS_NO.MaxLength = 12;
			this.txtEMS_NO.Name = "txtEMS_NO";
			this.txtEMS_NO.Size = new System.Drawing.Size(136, 21);
			this.txtEMS_NO.TabIndex = 2;
			this.txtEMS_NO.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(9, 39);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 23);
			this.label6.TabIndex = 25;
			this.label6.Text = "手册编号";
			// 
			// txtCOP_EMS_NO
			// 
			this.txtCOP_EMS_NO.Location = new System.Drawing.Point(120, 61);
			this.txtCOP_EMS_NO.MaxLength = 20;
			this.txtCOP_EMS_NO.Name = "txtCOP_EMS_NO";
			this.txtCOP_EMS_NO.ReadOnly = true;
			this.txtCOP_EMS_NO.Size = new System.Drawing.Size(96, 21);
			this.txtCOP_EMS_NO.TabIndex = 3;
			this.txtCOP_EMS_NO.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(9, 61);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 23;
			this.label2.Text = "企业内部编号";
			// 
			// txtTRADE_CODE
			// 
			this.txtTRADE_CODE.Location = new System.Drawing.Point(120, 13);
			this.txtTRADE_CODE.MaxLength = 10;
			this.txtTRADE_CODE.Name = "txtTRADE_CODE";
			this.txtTRADE_CODE.Size = new System.Drawing.Size(136, 21);
			this.txtTRADE_CODE.TabIndex = 1;
			this.txtTRADE_CODE.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 21;
			this.label1.Text = "经营单位代码";
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.Location = new System.Drawing.Point(360, 72);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(136, 52);
			this.checkedListBox1.TabIndex = 17;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(296, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "权限信息";
			// 
			// cbxGRANT_TYPE
			// 
			this.cbxGRANT_TYPE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxGRANT_TYPE.Location = new System.Drawing.Point(360, 24);
			this.cbxGRANT_TYPE.Name = "cbxGRANT_TYPE";
			this.cbxGRANT_TYPE.Size = new System.Drawing.Size(136, 20);
			this.cbxGRANT_TYPE.TabIndex = 4;
			// 
			// cbxBIZ_TYPE
			// 
			this.cbxBIZ_TYPE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxBIZ_TYPE.Location = new System.Drawing.Point(360, 48);
			this.cbxBIZ_TYPE.Name = "cbxBIZ_TYPE";
			this.cbxBIZ_TYPE.Size = new System.Drawing.Size(136, 20);
			this.cbxBIZ_TYPE.TabIndex = 2;
			this.cbxBIZ_TYPE.SelectedIndexChanged += new System.EventHandler(this.cbxBIZ_TYPE_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(296, 28);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(64, 16);
			this.label7.TabIndex = 10;
			this.label7.Text = "权限类型";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(296, 52);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "业务类型";
			// 
			// txtSYNONYM_CODE
			// 
			this.txtSYNONYM_CODE.Location = new System.Drawing.Point(128, 104);
            this.txtSYNONYM_CODE.Name = "txtSYNONYM_CODE";
			this.txtSYNONYM_CODE.ReadOnly = true;
            this.txtSYNONYM_CODE.Size = new System.Drawing.Size(136, 21);
			this.txtSYNONYM_CODE.TabIndex = 3;
			this.txtSYNONYM_CODE.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 110);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 18);
			this.label3.TabIndex = 4;
			this.label3.Text = "被授权企业海关代码";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(346, 409);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 23);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "保存";
			this.btnOK.Visible = false;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(426, 409);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "关闭";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("zh-CN");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
																																this.corpIcInfo});
			// 
			// corpIcInfo
			// 
			this.corpIcInfo.TableName = "corpIcInfo";
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(24, 24);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnEdit.Location = new System.Drawing.Point(8, 112);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(40, 23);
			this.btnEdit.TabIndex = 8;
			this.btnEdit.Text = "确定";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// colBIZ_TYPE
			// 
			this.colBIZ_TYPE.Format = "";
			this.colBIZ_TYPE.FormatInfo = null;
			this.colBIZ_TYPE.HeaderText = "业务类型";
			this.colBIZ_TYPE.MappingName = "biz_type";
			this.colBIZ_TYPE.NullText = "";
			this.colBIZ_TYPE.Width = 75;
			// 
			// colTRADE_CODE
			// 
			this.colTRADE_CODE.Format = "";
			this.colTRADE_CODE.FormatInfo = null;
			this.colTRADE_CODE.HeaderText = "经营单位代码";
			this.colTRADE_CODE.MappingName = "trade_code";
			this.colTRADE_CODE.NullText = "";
			this.colTRADE_CODE.Width = 75;
			// 
			// colEMS_NO
			// 
			this.colEMS_NO.Format = "";
			this.colEMS_NO.FormatInfo = null;
			this.colEMS_NO.HeaderText = "手册号";
			this.colEMS_NO.MappingName = "EMS_NO";
			this.colEMS_NO.NullText = "";
			this.colEMS_NO.Width = 75;
			// 
			// colCOP_EMS_NO
			// 
			this.colCOP_EMS_NO.Format = "";
			this.colCOP_EMS_NO.FormatInfo = null;
			this.colCOP_EMS_NO.HeaderText = "企业内部编号";
			this.colCOP_EMS_NO.MappingName = "COP_EMS_NO";
			this.colCOP_EMS_NO.NullText = "";
			this.colCOP_EMS_NO.Width = 75;
			// 
			// colAUTH_CODE
			// 
			this.colAUTH_CODE.Format = "";
			this.colAUTH_CODE.FormatInfo = null;
			this.colAUTH_CODE.HeaderText = "权限信息";
			this.colAUTH_CODE.MappingName = "auth_code";
			this.colAUTH_CODE.NullText = "";
			this.colAUTH_CODE.Width = 75;
			// 
			// colDEAL_FLAG
			// 
			this.colDEAL_FLAG.Format = "";
			this.colDEAL_FLAG.FormatInfo = null;
			this.colDEAL_FLAG.HeaderText = "权限处理标志";
			this.colDEAL_FLAG.MappingName = "deal_flag";
			this.colDEAL_FLAG.NullText = "";
			this.colDEAL_FLAG.Width = 75;
			// 
			// colALL_OPERATOR
			// 
			this.colALL_OPERATOR.Format = "";
			this.colALL_OPERATOR.FormatInfo = null;
			this.colALL_OPERATOR.HeaderText = "是否授权企业全部操作员";
			this.colALL_OPERATOR.MappingName = "all_operator";
			this.colALL_OPERATOR.NullText = "";
			this.colALL_OPERATOR.Width = 0;
			// 
			// colGRANT_TYPE
			// 
			this.colGRANT_TYPE.Format = "";
			this.colGRANT_TYPE.FormatInfo = null;
			this.colGRANT_TYPE.HeaderText = "权限类型";
			this.colGRANT_TYPE.MappingName = "grant_type";
			this.colGRANT_TYPE.NullText = "";
			this.colGRANT_TYPE.Width = 75;
			// 
			// colSYNONYM_CODE
			// 
			this.colSYNONYM_CODE.Format = "";
			this.colSYNONYM_CODE.FormatInfo = null;
			this.colSYNONYM_CODE.HeaderText = "被授权企业海关代码";
			this.colSYNONYM_CODE.MappingName = "synonym_code";
			this.colSYNONYM_CODE.NullText = "";
			this.colSYNONYM_CODE.Width = 75;
			// 
			// btnDel
			// 
			this.btnDel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnDel.Location = new System.Drawing.Point(8, 80);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(40, 23);
			this.btnDel.TabIndex = 7;
			this.btnDel.Text = "删除";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnAdd.Location = new System.Drawing.Point(8, 48);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(40, 23);
			this.btnAdd.TabIndex = 6;
			this.btnAdd.Text = "添加";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.dataGrid1);
			this.groupBox3.Controls.Add(this.btnEdit);
			this.groupBox3.Controls.Add(this.btnDel);
			this.groupBox3.Controls.Add(this.btnAdd);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox3.Location = new System.Drawing.Point(0, 136);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(514, 264);
			this.groupBox3.TabIndex = 11;
			this.groupBox3.TabStop = false;
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "corpIcInfo";
			this.dataGrid1.DataSource = this.dataSet1;
			this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Right;
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(55, 17);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.Size = new System.Drawing.Size(456, 244);
			this.dataGrid1.TabIndex = 100;
			this.dataGrid1.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																																					 this.dataGridTableStyle1});
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.dataGrid1;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																																					this.colBIZ_TYPE,
																																					this.colTRADE_CODE,
																																					this.colCOP_EMS_NO,
																																					this.colEMS_NO,
																																					this.colSYNONYM_CODE,
																																					this.colAUTH_CODE,
																																					this.colGRANT_TYPE,
																																					this.colDEAL_FLAG,
																																					this.colALL_OPERATOR});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "corpIcInfo";
			// 
			// CorpSetForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(514, 439);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CorpSetForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "手册设置";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.corpIcInfo)).EndInit();
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region 窗体事件与函数

		#region 初始化登录对象

		/// <summary>
		/// Loads persisted rows and populates the editors. With an empty table it adds one
		/// placeholder row for the current grantee with grant type "1" and code "101", then returns
		/// without touching the trade, manual or internal-number boxes.
		/// </summary>
		private void Init()
		{
			this.updateDao = new UpdateDao(GlbVarible.dbConnstr);
			this.BindComboboxItem(this.cbxBIZ_TYPE,typeof(BizType));
			this.BindComboboxItem(this.cbxGRANT_TYPE,typeof(GrantType));
			// Queries into dataSet1 so the designer binding of dataGrid1 to dataSet1/"corpIcInfo"
			// picks the rows up.
			this.corpIcInfo = updateDao.QryForCorpIcInfo(this.dataSet1).Tables["corpIcInfo"];
			this.cbxGRANT_TYPE.Text = "被授权企业_1";
			this.cbxGRANT_TYPE.Enabled = false;
			this.txtSYNONYM_CODE.Text = GlbVarible.TRADE_CODE;
			if(this.corpIcInfo.Rows.Count == 0)
			{
				this.strAuthCode = "101";
				DataRow row = this.corpIcInfo.NewRow();
				row["SYNONYM_CODE"] = GlbVarible.TRADE_CODE;
				row["GRANT_TYPE"] = "1";
				this.corpIcInfo.Rows.Add(row);
				return;
			}
			DataRow cur_row = this.dataSet1.Tables["corpIcInfo"].Rows[0];
			this.txtTRADE_CODE.Text = cur_row["TRADE_CODE"].ToString();
			this.txtEMS_NO.Text = cur_row["EMS_NO"].ToString();
			this.txtCOP_EMS_NO.Text = cur_row["COP_EMS_NO"].ToString();
			// strAuthCode is set before the business-type index changes, because changing that
			// index fires SelectedIndexChanged, which calls Bindclb with the current code.
			if(cur_row["Auth_Code"].ToString() != null && cur_row["Auth_Code"].ToString() != "")
			{
				strAuthCode = cur_row["Auth_Code"].ToString();
			}
			else
			{
				strAuthCode = "101";
			}

			if(cur_row["BIZ_TYPE"].ToString() != null && cur_row["BIZ_TYPE"].ToString() != "")
			{
				// BIZ_TYPE and GRANT_TYPE are stored as combo indexes (see btnEdit_Click), so they
				// are read straight back into SelectedIndex. A non-numeric or out-of-range value
				// throws here.
				this.cbxBIZ_TYPE.SelectedIndex = Convert.ToInt32(cur_row["BIZ_TYPE"].ToString());
			}
			this.txtSYNONYM_CODE.Text = cur_row["SYNONYM_CODE"].ToString();
			if(cur_row["GRANT_TYPE"].ToString() != null && cur_row["GRANT_TYPE"].ToString() != "")
			{
				this.cbxGRANT_TYPE.SelectedIndex = Convert.ToInt32(cur_row["GRANT_TYPE"].ToString());
			}
			// Redraws once more in case the business-type index did not change and so fired no
			// event.
			this.Bindclb();
		}

		/// <summary>
		/// Binds the combo to one Item per enum member, showing the member name and using its
		/// numeric value as SelectedValue.
		/// </summary>
		private void BindComboboxItem(ComboBox box,Type enumType)
		{
			box.DataSource = this.GetItems(enumType);
			box.DisplayMember = "Name";
			box.ValueMember = "Value";
		}

		/// <summary>
		/// Enum.GetValues returns members in ascending value order, so item positions follow that
		/// order. The foreach casts each value to int, which assumes an int-based enum.
		/// </summary>
		private Item[] GetItems(Type enumType)
		{
			ArrayList list = new ArrayList();
			foreach(int i in Enum.GetValues(enumType))
			{
				Item item = new Item();
				item.Name = Enum.GetName(enumType,i);
				item.Value = i.ToString();
				list.Add(item);
			}
			return (Item[])list.ToArray(typeof(Item));
		}
		#endregion

		#region 添加

		/// <summary>
		/// Appends a fresh row for the current grantee with code "101" and moves the grid to it.
		/// The row change raises CurrentCellChanged, which refills the editors from the new, mostly
		/// empty row.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			strAuthCode = "101";
			DataRow row = corpIcInfo.NewRow();
			row["Auth_Code"] = "101";
			row["SYNONYM_CODE"] = GlbVarible.TRADE_CODE;
			row["GRANT_TYPE"] = "1";
			corpIcInfo.Rows.Add(row);
			// The binding manager count equals the visible rows, so Count - 1 selects the row just
			// added.
			BindingManagerBase curr = this.dataGrid1.BindingContext[dataGrid1.DataSource, dataGrid1.DataMember];
			this.dataGrid1.CurrentRowIndex = curr.Count - 1;
		}

		/// <summary>
		/// Builds a detached row from the editors, taking business and grant type as SelectedValue,
		/// the enum value string, rather than the index. The row is not added to the table here.
		/// </summary>
		private DataRow GetNewCorpItem()
		{
			DataRow row = this.corpIcInfo.NewRow();
			string biz = this.cbxBIZ_TYPE.SelectedValue.ToString();
			string trad = this.txtTRADE_CODE.Text.Trim();	
			string cop = this.txtCOP_EMS_NO.Text.Trim();
			string ems = this.txtEMS_NO.Text.Trim();
			string synonym = this.txtSYNONYM_CODE.Text.Trim();
			string all_op = "";
			string grant = this.cbxGRANT_TYPE.SelectedValue.ToString();
			row["biz_type"] = biz;
			row["trade_code"] = trad;
			row["cop_ems_no"] = cop;
			row["ems_no"] = ems;
			row["synonym_code"] = synonym;
			row["all_operator"] = all_op;
			row["grant_type"] = grant;
			row["auth_code"] = strAuthCode;
			return row;
		}

		#endregion

		#region 设置保存

		/// <summary>
		/// Same persistence sequence as SaveToDb, but on success it sets DialogResult to OK, which
		/// closes a modally shown form. On failure it stays open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			ArrayList list = new ArrayList();
			// The table is fully replaced: the delete runs first, then one INSERT per row still
			// present. An empty grid therefore empties the table.
			list.Add("Delete from CorpIcInfo");
			foreach (DataRow row in this.corpIcInfo.Rows)
			{
				if(row.RowState == DataRowState.Deleted)
				{
					continue;
				}
				string[] strs = new string[]
										{
											row["biz_type"].ToString(),
											row["trade_code"].ToString(),
											row["cop_ems_no"].ToString(),
											row["synonym_code"].ToString(),
											row["ems_no"].ToString(),
											row["all_operator"].ToString(),
											row["grant_type"].ToString(),
											row["auth_code"].ToString()
										};
				for(int i = 0; i < strs.Length; i++)
				{
					// Doubles single quotes so a value such as O'Neil becomes O''Neil inside the
					// quoted SQL literal.
					strs[i] = strs[i].Replace("'", "''");
				}
				string sql = string.Format("INSERT INTO corpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,all_operator,grant_type,auth_code) " + 
																																"values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}')",strs);
				list.Add(sql);
			}

			try
			{
				updateDao.Update((string[])list.ToArray(typeof(string)),true);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}

			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region 取消 退出
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{	
			this.DialogResult = DialogResult.Cancel;
		}
		#endregion

		#region 删除

		/// <summary>
		/// After confirmation it removes the current row and rewrites the table. Answering No
		/// returns before any save.
		/// </summary>
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				switch(MessageBox.Show("是否确定删除？","删除",MessageBoxButtons.YesNo))
				{
					case DialogResult.Yes:
						// A CurrentRowIndex of -1 means the grid has no current row, so there is
						// nothing to delete.
						if(this.dataGrid1.CurrentRowIndex == -1)
						{
							return;
						}
						BindingManagerBase grid = this.dataGrid1.BindingContext[this.dataGrid1.DataSource,this.dataGrid1.DataMember];
						DataRow row = ((DataRowView)grid.Current).Row;
						// Moves the position to the first row before deletion so the binding does
						// not remain on the row being removed. This also triggers
						// CurrentCellChanged and reloads the editors.
						this.dataGrid1.CurrentRowIndex = 0;
						row.Delete();
						break;
					case DialogResult.No:
						return;
				}
				// Reached after Yes, and also if the dialog returned anything other than Yes or
				// No.
				this.SaveToDb();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion

		#region 改变授权信息checkbox

		/// <summary>
		/// Changing business type changes the permission labels, so the list is rebuilt from the
		/// unchanged strAuthCode.
		/// </summary>
		private void cbxBIZ_TYPE_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.Bindclb();
		}
		#endregion

		#region 获取授权

		/// <summary>
		/// Validates the manual and trade code, reads the card number, then requests authorization.
		/// On success it fills the internal number and the first three authority flags.
		/// </summary>
		private void btnGetAuth_Click(object sender, System.EventArgs e)
		{
			if(this.txtEMS_NO.Text.Trim() == "")
			{
				MessageBox.Show("手册编号不可为空！");
				return;
			}
			if(this.txtTRADE_CODE.Text.Trim() == "")
			{
				MessageBox.Show("经营单位代码不可为空！");
				return;
			}
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.strEms_No = this.txtEMS_NO.Text;
				this.strTrade_Code = this.txtTRADE_CODE.Text;
				// Throws if the card cannot be read, and the catch below reports it.
				string ic_code = this.GetID_CARD();
				ArrayList para = getEmsAuth(ic_code,this.strEms_No);
				// getEmsAuth has already shown its own error when it returns null.
				if(para == null)
				{
					return;
				}
				// Position 1 of the list is the AuthCode node and position 2 is the next node, per
				// the XML child order collected by getEmsAuth.
				if(para[1].ToString() == "000000")
				{
					MessageBox.Show("该操作员卡没有任何授权！");
					return;
				}
				this.txtCOP_EMS_NO.Text = para[2].ToString();
				// Keeps only the first three flags. For example, "110000" becomes "110", so
				// Bindclb shows the first two permissions.
				strAuthCode = para[1].ToString().Substring(0,3);
				this.Bindclb();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		#region   获取手册授权
		/// <summary>
		/// Resolves the service address, unlocks the card, obtains the certificate number, signs
		/// "manualNo||timestamp", calls the download-authorization service and returns the inner
		/// texts of the response nodes. Any failure is shown and yields null. The CA service is
		/// released in every case.
		/// </summary>
		public ArrayList getEmsAuth(string ICCode, string ManualNo)
		{
			ParaDown.ParaDownService para = new com.obvolor.qpauth.ParaDown.ParaDownService(GlbVarible.ParaDownService);
			ArrayList list = new ArrayList(3);
			this.m_objPara.SystemService.GetUtilityHandler().GetCommunicationManager().RefeshService();
			string webservice_ip;
			// The address comes from the parameter service when AutoAssignPara is the string
			// "true" and from configuration otherwise. When the result is null or blank, it falls
			// back to the system option's default IP.
			if(GlbVarible.AutoAssignPara == "true")
				webservice_ip = para.getParameter().validateIp;
			else
				webservice_ip = GlbVarible.WebService;
			if(webservice_ip == null || webservice_ip.Trim() == "")
				webservice_ip = this.m_objPara.SystemService.GetBusinessHandler().GetSystemOptionManager().DefaultDataIP;
			try
			{
				// Init must precede the password check, and the password must be verified before
				// the certificate and signing requests that follow.
				this.m_objPara.EPortCAService.Init();
				this.m_objPara.EPortCAService.AchieveCALink(new string[2]{"VERIFYPASSWD",this.m_objPara.ICCardPassWord});
				com.obvolor.qpauth.DCAProxy.DCAProxyService service = new com.obvolor.qpauth.DCAProxy.DCAProxyService(webservice_ip);
				com.obvolor.qpauth.DCAProxy.EmsDataInfo empInfo = new com.obvolor.qpauth.DCAProxy.EmsDataInfo();
				empInfo.downType = "1";
				empInfo.tradeCode = "";
				empInfo.questTime = DateTime.Now.ToString("yyyyMMddHHmmss");
				empInfo.gno = "";
				empInfo.icCode = ICCode;
				empInfo.certNo = "";
				empInfo.manualNo = ManualNo;
				// The certificate number and the signature are both sent, and the signature covers
				// the same questTime sent in the request.
				com.obvolor.eportca.Result result = this.m_objPara.EPortCAService.AchieveCALink(new string[1]{"GETUNITINFOCERT"});
				if(result.blnSucced.Equals(true))
					empInfo.certNo = result.strInfo;
				else
					throw new Exception("获取证书号失败," + result.strInfo);
				string enterpriseSignData = "";
				string signString = ManualNo + "||" + empInfo.questTime;
				result = this.m_objPara.EPortCAService.AchieveCALink(new string[4]{ "SIGNDATA","TRUE", this.m_objPara.ICCardPassWord, signString});
				if(result.blnSucced)
					enterpriseSignData = result.strInfo;
				else
					throw new Exception("加签失败，" + result.strInfo);
				empInfo.signData = enterpriseSignData;
				byte[] byteArr = service.getEmsDownLoadAuth(empInfo.manualNo, empInfo.downType, empInfo.tradeCode, empInfo.icCode, empInfo.gno, empInfo.questTime, empInfo.certNo, empInfo.signData);
				// The service returns GZip bytes, which are unpacked as UTF-8 text before parsing.
				string authInfo = this.m_objPara.SystemService.GetUtilityHandler().GetCommunicationManager().UnGZipBytes(byteArr,"UTF-8");
				string reply = authInfo;
				authInfo = authInfo.Trim();
				int startIdx = authInfo.IndexOf("<GetAuthInfoResponse>");
				// 21 is the length of "<GetAuthInfoResponse>", so this skips the opening tag. The
				// next cut keeps only the inner XML.
				authInfo = authInfo.Substring(startIdx+21);
				int endIdx = authInfo.IndexOf("</GetAuthInfoResponse>");
				authInfo = authInfo.Substring(0, endIdx);

				// An empty payload between the tags means the service sent an error, so the full
				// reply is parsed and its ResultInfo text is raised.
				if(authInfo.Length==0)
				{
					XmlDocument xml = new XmlDocument();
					xml.XmlResolver = null;
					xml.LoadXml(reply);
					string content = xml.DocumentElement.SelectSingleNode("//ResultInfo").InnerText;
					throw new Exception(content);
				}


				XmlDocument authXml = new XmlDocument();
				authXml.XmlResolver = null;
				authXml.LoadXml(authInfo);
				// Every child of each top-level node is appended whatever its name, so list
				// positions follow document order.
				foreach(XmlNode nd in authXml.ChildNodes)
				{
					foreach(XmlNode node in nd.ChildNodes)
					{
						switch(node.Name)
						{
							case "ManualNo" :
								list.Add(node.InnerText);
								break;
							case "AuthCode" :
								list.Add(node.InnerText);
								break;
							default :
								list.Add(node.InnerText);
								break;
						}
					}
				}
				return list;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return null;
			}
			finally
			{
				this.m_objPara.EPortCAService.release();
			}
		}
		#endregion

		/// <summary>
		/// Reuses the shared CA service when one is configured and otherwise creates a local
		/// instance. It initializes either one, then asks for the card number and throws with the
		/// service's message on failure.
		/// </summary>
		private string GetID_CARD()
		{
			com.obvolor.eportca.interfacedefination.IEPortCA ca;
			if(GlbVarible.CAService == null)
			{
				ca = new com.obvolor.eportca.EPortCA();
				ca.Init();
			}
			else
			{
				ca = GlbVarible.CAService;
				ca.Init();
			}
			com.obvolor.eportca.Result res = ca.AchieveCALink(new string[1]{"GETICCODE"});
			if(res.blnSucced)
			{
				return res.strInfo;
			}
			else
				throw new Exception("无法读取卡号！" + res.strInfo);
		}
		#endregion

		#region 窗体属性


		/// <summary>
		/// Supplies the parameter object that getEmsAuth uses for communication, CA and options.
		/// Callers must invoke it before authorization is requested.
		/// </summary>
		public void Init(com.obvolor.cusdeci.common.interfacedefination.IInitParameter Para)
		{
			this.m_objPara = Para;
		}
		#endregion
		#endregion

		/// <summary>
		/// Fills the check list with one checked entry per '1' flag in strAuthCode, using labels
		/// that depend on the business-type index. For example, "101" at index 0 gives the first
		/// and third labels. strAuthCode must hold at least three characters.
		/// </summary>
		private void Bindclb()
		{
			// Index 0 and index 4 each have their own label set, and 1, 2, 3 and 5 share one. Any
			// other index, including -1, leaves the list unchanged.
			switch(this.cbxBIZ_TYPE.SelectedIndex)
			{
				case 0 :
					this.checkedListBox1.Items.Clear();
					if(strAuthCode.Substring(0,1) == "1")
					{
						this.checkedListBox1.Items.Add("查看权",true);
					}
					if(strAuthCode.Substring(1,1) == "1")
					{
						this.checkedListBox1.Items.Add("物料操作权",true);
					}
					if(strAuthCode.Substring(2,1) == "1")
					{
						this.checkedListBox1.Items.Add("物料调用权",true);
					}
					break;
				case 1 :
				case 2 :
				case 3 :
				case 5 :
					this.checkedListBox1.Items.Clear();
					if(strAuthCode.Substring(0,1) == "1")
					{
						this.checkedListBox1.Items.Add("查看权",true);
					}
					if(strAuthCode.Substring(1,1) == "1")
					{
						this.checkedListBox1.Items.Add("备案操作权",true);
					}
					if(strAuthCode.Substring(2,1) == "1")
					{
						this.checkedListBox1.Items.Add("代理报关权",true);
					}
					break;
				case 4 :
					this.checkedListBox1.Items.Clear();
					if(strAuthCode.Substring(0,1) == "1")
					{
						this.checkedListBox1.Items.Add("查看权",true);
					}
					if(strAuthCode.Substring(1,1) == "1")
					{
						this.checkedListBox1.Items.Add("备案操作权",true);
					}
					if(strAuthCode.Substring(2,1) == "1")
					{
						this.checkedListBox1.Items.Add("调用权",true);
					}
					break;
			}
		}

		/// <summary>
		/// Requires a current row and non-blank trade code, manual number and internal number. It
		/// then writes the editors into that row and rewrites the table.
		/// </summary>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			BindingManagerBase grid = this.dataGrid1.BindingContext[this.dataGrid1.DataSource,this.dataGrid1.DataMember];
			if(grid.Count == 0)
			{
				return;
			}
			DataRow row = ((DataRowView)grid.Current).Row;
			if(this.txtTRADE_CODE.Text.Trim()=="")
			{
				MessageBox.Show("经营单位代码不可为空！");
				return;
			}
			if(this.txtEMS_NO.Text.Trim()=="")
			{
				MessageBox.Show("手册编号不可为空！");
				return;
			}
			if(this.txtCOP_EMS_NO.Text.Trim()=="")
			{
				MessageBox.Show("企业内部编号不能为空！");
				return;
			}
			row["TRADE_CODE"] = this.txtTRADE_CODE.Text;					
			row["EMS_NO"] = this.txtEMS_NO.Text;
			row["COP_EMS_NO"] = this.txtCOP_EMS_NO.Text;
			// Stored as indexes, matching how Init and CurrentCellChanged read them back.
			row["BIZ_TYPE"] = this.cbxBIZ_TYPE.SelectedIndex.ToString();
			row["SYNONYM_CODE"] = this.txtSYNONYM_CODE.Text;
			row["GRANT_TYPE"] = this.cbxGRANT_TYPE.SelectedIndex.ToString();
			row["Auth_Code"] = this.strAuthCode;
			this.SaveToDb();
		}

		/// <summary>
		/// Mirrors Init's row loading for whichever row becomes current. strAuthCode falls back to
		/// "101" when the row has no code.
		/// </summary>
		private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
		{
			BindingManagerBase curr = this.dataGrid1.BindingContext[dataGrid1.DataSource, dataGrid1.DataMember];
			DataRow cur_row = ((DataRowView)curr.Current).Row;
			this.txtTRADE_CODE.Text = cur_row["TRADE_CODE"].ToString();
			this.txtEMS_NO.Text = cur_row["EMS_NO"].ToString();
			this.txtCOP_EMS_NO.Text = cur_row["COP_EMS_NO"].ToString();
			if(cur_row["Auth_Code"].ToString() != null && cur_row["Auth_Code"].ToString() != "")
			{
				strAuthCode = cur_row["Auth_Code"].ToString();
			}
			else
			{
				strAuthCode = "101";
			}

			if(cur_row["BIZ_TYPE"].ToString() != null && cur_row["BIZ_TYPE"].ToString() != "")
			{
				this.cbxBIZ_TYPE.SelectedIndex = Convert.ToInt32(cur_row["BIZ_TYPE"].ToString());
			}
			this.txtSYNONYM_CODE.Text = cur_row["SYNONYM_CODE"].ToString();
			if(cur_row["GRANT_TYPE"].ToString() != null && cur_row["GRANT_TYPE"].ToString() != "")
			{
				this.cbxGRANT_TYPE.SelectedIndex = Convert.ToInt32(cur_row["GRANT_TYPE"].ToString());
			}
			// Redraws even when the business index did not change, since the code may have
			// changed.
			this.Bindclb();
		}

		/// <summary>
		/// Dispatches on the button caption. Add and delete change only the in-memory table, and
		/// confirm writes the editors into the row at the grid's current index.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Text)
			{
				case "添加" :
					this.strAuthCode = "101";
					DataRow row = corpIcInfo.NewRow();
					row["SYNONYM_CODE"] = GlbVarible.TRADE_CODE;
					row["GRANT_TYPE"] = "1";
					corpIcInfo.Rows.Add(row);
					// Uses the table's row count for the new index. Rows already marked deleted
					// still count toward this number.
					this.dataGrid1.CurrentRowIndex = corpIcInfo.Rows.Count -1;
					break;
				case "删除" :
					if(this.dataGrid1.CurrentRowIndex == -1)
					{
						return;
					}
					try
					{
						BindingManagerBase grid = this.dataGrid1.BindingContext[this.dataGrid1.DataSource,this.dataGrid1.DataMember];
						DataRow currentRow = ((DataRowView)grid.Current).Row;
						// Marks the row deleted without saving; persistence happens only through
						// SaveToDb or btnOK_Click.
						currentRow.Delete();
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
					break;
				case "确定" :
					int curr_row = this.dataGrid1.CurrentRowIndex;
					if(this.txtCOP_EMS_NO.Text == "")
					{
						MessageBox.Show("企业内部编号不能为空！");
						return;
					}
					this.corpIcInfo.Rows[curr_row]["TRADE_CODE"] = this.txtTRADE_CODE.Text;					
					this.corpIcInfo.Rows[curr_row]["EMS_NO"] = this.txtEMS_NO.Text;
					this.corpIcInfo.Rows[curr_row]["COP_EMS_NO"] = this.txtCOP_EMS_NO.Text;
					this.corpIcInfo.Rows[curr_row]["BIZ_TYPE"] = this.cbxBIZ_TYPE.SelectedIndex.ToString();
					this.corpIcInfo.Rows[curr_row]["SYNONYM_CODE"] = this.txtSYNONYM_CODE.Text;
					this.corpIcInfo.Rows[curr_row]["GRANT_TYPE"] = this.cbxGRANT_TYPE.SelectedIndex.ToString();
					this.corpIcInfo.Rows[curr_row]["Auth_Code"] = this.strAuthCode;
					break;
			}
		}

		/// <summary>
		/// Rewrites the whole table with the same delete-then-insert batch as btnOK_Click. Errors
		/// are shown and the form stays open without setting a DialogResult.
		/// </summary>
		private void SaveToDb()
		{
			ArrayList list = new ArrayList();
			// The delete is first in the batch, so it runs before the inserts and every remaining
			// row is reinserted.
			list.Add("Delete from CorpIcInfo");
			foreach (DataRow row in this.corpIcInfo.Rows)
			{
				if(row.RowState == DataRowState.Deleted)
				{
					continue;
				}
				string[] strs = new string[]
												{
													row["biz_type"].ToString(),
													row["trade_code"].ToString(),
													row["cop_ems_no"].ToString(),
													row["synonym_code"].ToString(),
													row["ems_no"].ToString(),
													row["all_operator"].ToString(),
													row["grant_type"].ToString(),
													row["auth_code"].ToString()
												};
				for(int i = 0; i < strs.Length; i++)
				{
					strs[i] = strs[i].Replace("'", "''");
				}
				string sql = string.Format("INSERT INTO corpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,all_operator,grant_type,auth_code) " + 
																																"values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}')",strs);
				list.Add(sql);
			}

			try
			{
				updateDao.Update((string[])list.ToArray(typeof(string)),true);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
