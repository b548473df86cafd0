/*
 * A Windows Forms dialog that records and sends requests to delete operator-card authorisations
 * for a chosen handbook. The constructor checks IsPrivCard and either builds the full UI or a
 * small error dialog. AtFirstLoad caches the corporate handbook table and the existing delete
 * rows. Picking a handbook fills the two card lists, and the arrow buttons move cards between
 * them. Sending first rewrites that handbook's rows through UpdateDao, reloads the cached tables,
 * then calls AgentSendRecv. iHasChanged tracks unsaved moves across selections.
 */
namespace com.obvolor.qpauth.view
{
    using com.obvolor.eportca;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class DelAgentForm : Form
    {
        private com.obvolor.qpauth.bll.AgentProcessor processor = null;
        private com.obvolor.qpauth.dao.UpdateDao updateDao = null;
        /// <summary>
        /// Handbook rows loaded from QryForCorpIcInfo; both the search and the list view read from
        /// it instead of querying again.
        /// </summary>
        private DataTable m_dtCorpIcInfo = null;
        /// <summary>
        /// Rows already saved for deletion, matched by card_code and cop_ems_no; reloaded after
        /// every save.
        /// </summary>
        private DataTable m_dtOperDelIcInfo = null;
        private DataTable m_dtAddOperIcInfo = null;
        private com.obvolor.cusdeci.common.interfacedefination.IInitParameter m_objParam;
        private Button m_btnError = null;
        /// <summary>
        /// cop_ems_no of the handbook whose cards are shown, set in FillListBox and used as the
        /// delete key and send argument.
        /// </summary>
        private string strCOP_EMS_NO = "";
        /// <summary>
        /// Selected list view row; DoSaveToDb copies its subitem columns into each inserted row.
        /// </summary>
        private ListViewItem m_itemCurEms = null;
        /// <summary>
        /// Non-zero means the card lists were edited since the last save or reload; each move adds
        /// one or more.
        /// </summary>
        private int iHasChanged = 0;
        private int iToRow = 0;
        private Button btnCancelAll;
        private Button btnCancelOne;
        private Button btnChooseAll;
        private Button btnChooseOne;
        private Button btnClose;
        private Button btnSearch;
        private Button btnSendResult;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private Container components = null;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private Label label1;
        private Label label2;
        private ListView m_lvEmsList;
        private ListBox lbxAssigned;
        private ListBox lbxToAssign;
        private TextBox txtCOP_EMS_NO;
        private TextBox txtEMS_NO;

        /// <summary>
        /// Stores the CA service globally when one is given and picks the run directory, then
        /// builds the normal UI only for IsPrivCard; otherwise only ErrorView runs, so the Load
        /// handler and its password check are never wired.
        /// </summary>
        public DelAgentForm(com.obvolor.eportca.interfacedefination.IEPortCA CAService, string SysPath)
        {
            if (CAService != null)
            {
                bll.GlbVarible.CAService = CAService;
            }
            if (SysPath != "")
            {
                bll.GlbVarible.strLocalRunDir = SysPath;
            }
            else
            {
                // Takes the directory part of the entry assembly path by cutting at the last
                // backslash, e.g. C:\app\run.exe gives C:\app; with no backslash the path stays
                // empty.
                string location = Assembly.GetEntryAssembly().Location;
                string path = "";
                int length = location.LastIndexOf(@"\");
                if (length != -1)
                {
                    path = location.Substring(0, length);
                }
                bll.GlbVarible.strLocalRunDir = path;
            }
            if (bll.GlbVarible.IsPrivCard)
            {
                this.InitializeComponent();
                this.AtFirstLoad();
            }
            else
            {
                this.ErrorView();
            }
        }
        /// <summary>
        /// Verifies the card password through the shared CA service if one is set, or a new EPortCA
        /// otherwise. Init precedes the VERIFYPASSWD call and release runs in finally even if it
        /// throws. Any exception is shown and counts as failure.
        /// </summary>
        private bool CheckPwd(string pwd)
        {
            Result result;
            try
            {
                if (bll.GlbVarible.CAService != null)
                {
                    com.obvolor.eportca.interfacedefination.IEPortCA caService = bll.GlbVarible.CAService;
                    caService.Init();
                    try
                    {
                        result = caService.AchieveCALink(new string[] { "VERIFYPASSWD", pwd });
                    }
                    finally
                    {
                        caService.release();
                    }
                    return result.blnSucced;
                }
                EPortCA ca = new EPortCA();
                ca.Init();
                try
                {
                    result = ca.AchieveCALink(new string[] { "VERIFYPASSWD", pwd });
                }
                finally
                {
                    ca.release();
                }
                return result.blnSucced;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a bare dialog with a message and an OK button in code, in place of
        /// InitializeComponent, for users without the required card.
        /// </summary>
        private void ErrorView()
        {
            this.Text = "系统提示";
            Label label = new Label();
            label.Text = "您没有权限访问该模块，如果要访问请用企业法人卡登录！";
            label.Left = 0x19;
            label.Top = 20;
            label.AutoSize = true;
            this.m_btnError = new Button();
            this.m_btnError.Text = "确定";
            this.m_btnError.Left = 140;
            this.m_btnError.Top = 50;
            this.m_btnError.FlatStyle = FlatStyle.System;
            this.m_btnError.Click += new EventHandler(this.m_btnError_Click);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Width = 360;
            base.Height = 120;
            base.Controls.Add(label);
            base.Controls.Add(this.m_btnError);
        }

        private void m_btnError_Click(object sender, EventArgs e)
        {
            base.Dispose();
        }

        /// <summary>
        /// Creates the processor and DAO; on failure it offers the configuration dialog and retries
        /// recursively for as long as the user confirms with OK. On cancel, updateDao can stay
        /// null, which later handlers check for.
        /// </summary>
        private void InitializeAgent()
        {
            try
            {
                if (this.processor != null)
                {
                    this.processor = null;
                }
                this.processor = new bll.AgentProcessor();
                this.updateDao = new qpauth.dao.UpdateDao(bll.GlbVarible.dbConnstr);
            }
            catch
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                CfgParamForm form = new CfgParamForm();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.processor = null;
                    this.InitializeAgent();
                }
            }
        }

        /// <summary>
        /// Refills the list view from the cached handbook table; the seven values follow the column
        /// header order, and DoSaveToDb reads subitems by these positions.
        /// </summary>
        private void LoadListViewData()
        {
            if (this.updateDao != null)
            {
                this.m_lvEmsList.Items.Clear();
                this.updateDao.QryForOperDelIcInfo();
                for (int i = 0; i < this.m_dtCorpIcInfo.Rows.Count; i++)
                {
                    DataRow row = this.m_dtCorpIcInfo.Rows[i];
                    string[] items = new string[] { row["trade_code"].ToString(), row["cop_ems_no"].ToString(), row["ems_no"].ToString(), row["biz_type"].ToString(), row["auth_code"].ToString(), row["ALL_OPERATOR"].ToString(), row["synonym_code"].ToString() };
                    ListViewItem item = new ListViewItem(items);
                    this.m_lvEmsList.Items.Add(item);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the search box and handbook list on top, all cards on the left, cards marked
        /// for deletion on the right, and send and close at the bottom, with the arrow buttons
        /// between the lists. The Load handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.btnSearch = new Button();
            this.txtCOP_EMS_NO = new TextBox();
            this.label2 = new Label();
            this.txtEMS_NO = new TextBox();
            this.label1 = new Label();
            this.m_lvEmsList = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.groupBox2 = new GroupBox();
            this.btnClose = new Button();
            this.btnSendResult = new Button();
            this.groupBox3 = new GroupBox();
            this.lbxToAssign = new ListBox();
            this.groupBox4 = new GroupBox();
            this.lbxAssigned = new ListBox();
            this.btnChooseOne = new Button();
            this.btnChooseAll = new Button();
            this.btnCancelOne = new Button();
            this.btnCancelAll = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.Controls.Add(this.btnSearch);
            this.groupBox1.Controls.Add(this.txtCOP_EMS_NO);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtEMS_NO);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_lvEmsList);
            this.groupBox1.Dock = DockStyle.Top;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x308, 0xb8);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "手册查询";
            this.btnSearch.Location = new Point(0x2c0, 0x10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(0x38, 0x18);
            this.btnSearch.TabIndex = 7;
            this.btnSearch.Text = "查询";
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.txtCOP_EMS_NO.Location = new Point(0x148, 0x10);
            this.txtCOP_EMS_NO.Name = "txtCOP_EMS_NO";
            this.txtCOP_EMS_NO.Size = new Size(0x98, 0x15);
            this.txtCOP_EMS_NO.TabIndex = 6;
            this.txtCOP_EMS_NO.Text = string.Empty;
            this.label2.Location = new Point(0xf8, 0x16);
            this.label2.Name = "label2";
            this.label2.Size = new Size(80, 0x10);
            this.label2.TabIndex = 5;
            this.label2.Text = "企业内部编号";
            this.txtEMS_NO.Location = new Point(0x40, 0x10);
            this.txtEMS_NO.Name = "txtEMS_NO";
            this.txtEMS_NO.Size = new Size(0x90, 0x15);
            this.txtEMS_NO.TabIndex = 4;
            this.txtEMS_NO.Text = string.Empty;
            this.label1.Location = new Point(0x10, 0x16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x30, 0x10);
            this.label1.TabIndex = 3;
            this.label1.Text = "手册号";
            this.m_lvEmsList.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader5, this.columnHeader3, this.columnHeader4, this.columnHeader6, this.columnHeader7 });
            this.m_lvEmsList.Dock = DockStyle.Bottom;
            this.m_lvEmsList.FullRowSelect = true;
            this.m_lvEmsList.GridLines = true;
            this.m_lvEmsList.Location = new Point(3, 0x2d);
            this.m_lvEmsList.MultiSelect = false;
            this.m_lvEmsList.Name = "m_lvEmsList";
            this.m_lvEmsList.Size = new Size(0x302, 0x88);
            this.m_lvEmsList.TabIndex = 2;
            this.m_lvEmsList.View = View.Details;
            this.m_lvEmsList.SelectedIndexChanged += new EventHandler(this.m_lvEmsList_SelectedIndexChanged);
            this.columnHeader1.Text = "经营单位代码";
            this.columnHeader1.Width = 110;
            this.columnHeader2.Text = "企业内部编号";
            this.columnHeader2.Width = 0x69;
            this.columnHeader5.Text = "手册号";
            this.columnHeader5.Width = 0x69;
            this.columnHeader3.Text = "业务类型";
            this.columnHeader3.Width = 80;
            this.columnHeader4.Text = "权限信息";
            this.columnHeader4.Width = 80;
            this.columnHeader6.Text = "是否授权报关行全部操作员";
            this.columnHeader6.Width = 0xc3;
            this.columnHeader7.Text = "被授权企业海关代码";
            this.groupBox2.Controls.Add(this.btnClose);
            this.groupBox2.Controls.Add(this.btnSendResult);
            this.groupBox2.Dock = DockStyle.Bottom;
            this.groupBox2.Location = new Point(0, 0x1bd);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0x308, 0x30);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.btnClose.Location = new Point(0x2bd, 0x10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(0x40, 0x18);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnSendResult.Location = new Point(0x225, 0x10);
            this.btnSendResult.Name = "btnSendResult";
            this.btnSendResult.Size = new Size(0x90, 0x18);
            this.btnSendResult.TabIndex = 0;
            this.btnSendResult.Text = "发送委托关系删除信息";
            this.btnSendResult.Click += new EventHandler(this.btnSendResult_Click);
            this.groupBox3.Controls.Add(this.lbxToAssign);
            this.groupBox3.Dock = DockStyle.Left;
            this.groupBox3.Location = new Point(0, 0xb8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(0x150, 0x105);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "所有操作员卡";
            this.lbxToAssign.Dock = DockStyle.Fill;
            this.lbxToAssign.ItemHeight = 12;
            this.lbxToAssign.Location = new Point(3, 0x11);
            this.lbxToAssign.MultiColumn = true;
            this.lbxToAssign.Name = "lbxToAssign";
            this.lbxToAssign.SelectionMode = SelectionMode.MultiExtended;
            this.lbxToAssign.Size = new Size(0x14a, 0xe8);
            this.lbxToAssign.TabIndex = 0;
            this.groupBox4.Controls.Add(this.lbxAssigned);
            this.groupBox4.Dock = DockStyle.Right;
            this.groupBox4.Location = new Point(440, 0xb8);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(0x150, 0x105);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "已发送删除的操作员卡";
            this.lbxAssigned.Dock = DockStyle.Fill;
            this.lbxAssigned.ItemHeight = 12;
            this.lbxAssigned.Location = new Point(3, 0x11);
            this.lbxAssigned.MultiColumn = true;
            this.lbxAssigned.Name = "lbxAssigned";
            this.lbxAssigned.SelectionMode = SelectionMode.MultiExtended;
            this.lbxAssigned.Size = new Size(0x14a, 0xe8);
            this.lbxAssigned.TabIndex = 0;
            this.btnChooseOne.Location = new Point(368, 224);
            this.btnChooseOne.Name = "btnChooseOne";
            this.btnChooseOne.Size = new Size(40, 0x18);
            this.btnChooseOne.TabIndex = 6;
            this.btnChooseOne.Text = ">";
            this.btnChooseOne.Click += new EventHandler(this.btnChooseOne_Click);
            this.btnChooseAll.Location = new Point(368, 0x100);
            this.btnChooseAll.Name = "btnChooseAll";
            this.btnChooseAll.Size = new Size(40, 0x18);
            this.btnChooseAll.TabIndex = 7;
            this.btnChooseAll.Text = ">>";
            this.btnChooseAll.Click += new EventHandler(this.btnChooseAll_Click);
            this.btnCancelOne.Location = new Point(368, 0x150);
            this.btnCancelOne.Name = "btnCancelOne";
            this.btnCancelOne.Size = new Size(40, 0x18);
            this.btnCancelOne.TabIndex = 8;
            this.btnCancelOne.Text = "<";
            this.btnCancelOne.Click += new EventHandler(this.btnCancelOne_Click);
            this.btnCancelAll.Location = new Point(368, 0x170);
            this.btnCancelAll.Name = "btnCancelAll";
            this.btnCancelAll.Size = new Size(40, 0x18);
            this.btnCancelAll.TabIndex = 9;
            this.btnCancelAll.Text = "<<";
            this.btnCancelAll.Click += new EventHandler(this.btnCancelAll_Click);
            base.AutoScaleBaseSize = new Size(6, 14);
            base.ClientSize = new Size(0x308, 0x1ed);
            base.Controls.Add(this.btnCancelAll);
            base.Controls.Add(this.btnCancelOne);
            base.Controls.Add(this.btnChooseAll);
            base.Controls.Add(this.btnChooseOne);
            base.Controls.Add(this.groupBox4);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.MaximizeBox = false;
            base.MaximumSize = new Size(0x310, 520);
            base.MinimumSize = new Size(0x310, 520);
            base.Name = "DelAgentForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "删除授权信息";
            base.Load += new EventHandler(this.DelAgentForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        public void InitForm(com.obvolor.cusdeci.common.interfacedefination.IInitParameter Param)
        {
            this.m_objParam = Param;
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment; this runs a SetAgentForm with no CA
        /// service and an empty path.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new SetAgentForm(null, ""));
        }

        /// <summary>
        /// Same DAO setup and retry as InitializeAgent, followed by loading both cached tables.
        /// </summary>
        private void AtFirstLoad()
        {
            try
            {
                if (this.processor != null)
                {
                    this.processor = null;
                }
                this.processor = new bll.AgentProcessor();
                this.updateDao = new qpauth.dao.UpdateDao(bll.GlbVarible.dbConnstr);
            }
            catch
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                CfgParamForm form = new CfgParamForm();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.processor = null;
                    this.AtFirstLoad();
                }
            }
            try
            {
                if (this.updateDao != null)
                {
                    DataSet corpSet = new DataSet();
                    this.updateDao.QryForCorpIcInfo(corpSet);
                    this.m_dtCorpIcInfo = corpSet.Tables[0];
                    DataSet operDelSet = this.updateDao.QryForOperDelIcInfo("");
                    this.m_dtOperDelIcInfo = operDelSet.Tables[0];
                    // Clone copies only the columns, so this table shares the schema of the delete
                    // rows and holds none.
                    this.m_dtAddOperIcInfo = this.m_dtOperDelIcInfo.Clone();
                    this.m_dtAddOperIcInfo.Rows.Clear();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal, e.g. a'b becomes a''b;
        /// null becomes an empty string.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Shows every IC card on the left and, on the right, those cards that already have a saved
        /// delete row for the current handbook. The caller clears both lists first, because this
        /// method only adds items.
        /// </summary>
        private void FillListBox()
        {
            try
            {
                this.strCOP_EMS_NO = "";
                this.m_itemCurEms = null;
                // The handbook is taken from the focused list view item only while the list view
                // has focus; with focus but no focused item nothing is filled.
                if (this.m_lvEmsList.Focused)
                {
                    if (this.m_lvEmsList.FocusedItem != null)
                    {
                        this.strCOP_EMS_NO = this.m_lvEmsList.FocusedItem.SubItems[1].Text;
                        this.m_itemCurEms = this.m_lvEmsList.FocusedItem;
                    }
                    else
                    {
                        return;
                    }
                }
                DataTable table = this.updateDao.QryForIcCardInfo().Tables[0];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string cardCode = table.Rows[i]["card_code"].ToString();
                    this.lbxToAssign.Items.Add(cardCode);
                }
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    string cardCode = table.Rows[j]["card_code"].ToString();
                    // The card code and handbook number are embedded in a DataTable filter
                    // expression, so both are escaped.
                    if (this.m_dtOperDelIcInfo.Select("card_code='" + EscapeQuotes(cardCode) + "' and cop_ems_no ='" + EscapeQuotes(this.strCOP_EMS_NO) + "'").Length != 0)
                    {
                        this.lbxAssigned.Items.Add(cardCode);
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// With unsaved edits the user chooses Yes to save and send, which still uses the
        /// previously selected row because FillListBox has not run yet. No discards the edits and
        /// reloads the lists, and Cancel only clears the flag. Without edits the lists are reloaded
        /// for the new row.
        /// </summary>
        private void m_lvEmsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.iHasChanged != 0)
            {
                DialogResult result = MessageBox.Show("是否保存？", "授权信息已更改", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    this.iHasChanged = 0;
                    this.btnSendResult_Click(sender, e);
                }
                if (result == DialogResult.No)
                {
                    this.lbxToAssign.Items.Clear();
                    this.lbxAssigned.Items.Clear();
                    this.FillListBox();
                    this.iHasChanged = 0;
                }
                if (result == DialogResult.Cancel)
                {
                    this.iHasChanged = 0;
                }
            }
            else
            {
                this.lbxToAssign.Items.Clear();
                this.lbxAssigned.Items.Clear();
                this.FillListBox();
            }
        }
        private void btnChooseOne_Click(object sender, EventArgs e)
        {
            if (this.lbxToAssign.SelectedItems.Count != 0)
            {
                // Counts one change per selected card, even when the card was already on the
                // right.
                for (int i = 0; i < this.lbxToAssign.SelectedItems.Count; i++)
                {
                    if (!this.lbxAssigned.Items.Contains(this.lbxToAssign.SelectedItems[i]))
                    {
                        this.lbxAssigned.Items.Add(this.lbxToAssign.SelectedItems[i]);
                    }
                    this.iHasChanged++;
                }
            }
            else
            {
                MessageBox.Show("请选择需要删除授权的卡号！");
            }
        }

        /// <summary>
        /// Copies every card not yet on the right and then empties the left list, unlike the
        /// single-move button, which leaves the left list unchanged.
        /// </summary>
        private void btnChooseAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.lbxToAssign.Items.Count; i++)
            {
                if (!this.lbxAssigned.Items.Contains(this.lbxToAssign.Items[i]))
                {
                    this.lbxAssigned.Items.Add(this.lbxToAssign.Items[i]);
                }
            }
            this.lbxToAssign.Items.Clear();
            this.iHasChanged++;
        }

        private void btnCancelOne_Click(object sender, EventArgs e)
        {
            if (this.lbxAssigned.SelectedItems.Count != 0)
            {
                // The selection is copied first because removing items changes SelectedItems while
                // it is being iterated.
                ArrayList list = new ArrayList(this.lbxAssigned.SelectedItems.Count);
                for (int i = 0; i < this.lbxAssigned.SelectedItems.Count; i++)
                {
                    list.Add(this.lbxAssigned.SelectedItems[i]);
                }
                for (int j = 0; j < list.Count; j++)
                {
                    this.lbxAssigned.Items.Remove(list[j]);
                }
                this.iHasChanged++;
            }
            else
            {
                MessageBox.Show("请选择需要删除授权的卡号！");
            }
        }

        private void btnCancelAll_Click(object sender, EventArgs e)
        {
            this.lbxAssigned.Items.Clear();
            this.iHasChanged++;
        }

        /// <summary>
        /// Rewrites this handbook's delete rows as one batch: a DELETE by cop_ems_no followed by
        /// one INSERT for each card on the right, e.g. two cards give three statements. Each INSERT
        /// takes its values from the selected row's subitems 0–4 and 6, with DEAL_FLAG '3' and
        /// ALL_OPERATOR '0'. Both cached tables are then reloaded and the change count is reset.
        /// </summary>
        private void DoSaveToDb()
        {
            string[] sqlList = new string[this.lbxAssigned.Items.Count + 1];
            sqlList[0] = "DELETE FROM OperDelIcInfo WHERE cop_ems_no = '" + EscapeQuotes(this.strCOP_EMS_NO) + "'";
            for (int i = 0; i < this.lbxAssigned.Items.Count; i++)
            {
                sqlList[i + 1] = "insert into OperDelIcInfo (biz_type, trade_code, cop_ems_no, ems_no, synonym_code, auth_code, card_code,DEAL_FLAG,ALL_OPERATOR) VALUES('" + EscapeQuotes(this.m_itemCurEms.SubItems[3].Text) + "','" + EscapeQuotes(this.m_itemCurEms.SubItems[0].Text) + "','" + EscapeQuotes(this.m_itemCurEms.SubItems[1].Text) + "','" + EscapeQuotes(this.m_itemCurEms.SubItems[2].Text) + "','" + EscapeQuotes(this.m_itemCurEms.SubItems[6].Text) + "','" + EscapeQuotes(this.m_itemCurEms.SubItems[4].Text) + "','" + EscapeQuotes(this.lbxAssigned.Items[i].ToString()) + "','3','0')";
            }
            this.updateDao.Update(sqlList, true);
            DataSet corpSet = new DataSet();
            this.updateDao.QryForCorpIcInfo(corpSet);
            this.m_dtCorpIcInfo = corpSet.Tables[0];
            DataSet operDelSet = this.updateDao.QryForOperDelIcInfo("");
            this.m_dtOperDelIcInfo = operDelSet.Tables[0];
            this.m_dtAddOperIcInfo = this.m_dtOperDelIcInfo.Clone();
            this.m_dtAddOperIcInfo.Rows.Clear();
            this.iHasChanged = 0;
        }

        /// <summary>
        /// Saves first, then sends; Send catches its own errors, so this handler's message mainly
        /// reports database failures, and a failed save skips the send.
        /// </summary>
        private void btnSendResult_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    this.DoSaveToDb();
                    this.Send();
                }
                catch (Exception exception)
                {
                    MessageBox.Show("发送失败！" + exception.Message, "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Sends the delete message for the current handbook only when IsPrivCard is set, and
        /// counts each successful send in the global counter.
        /// </summary>
        private void Send()
        {
            if (bll.GlbVarible.IsPrivCard)
            {
                try
                {
                    qpauth.bll.AgentSendRecv recv = new qpauth.bll.AgentSendRecv();
                    recv.SendDelMessage(this.strCOP_EMS_NO);
                    MessageBox.Show("发送成功！", "结果", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    bll.GlbVarible.iCountSendToWebService++;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("发送失败！" + exception.Message, "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Filters the cached handbook table in memory by substring match on both fields, e.g. B12
        /// becomes ems_no like '%B12%', and refills the list view in the same column order.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            string emsNo = this.txtEMS_NO.Text.Trim();
            string copEmsNo = this.txtCOP_EMS_NO.Text.Trim();
            if (this.updateDao != null)
            {
                this.m_lvEmsList.Items.Clear();
                foreach (DataRow row in this.m_dtCorpIcInfo.Select("ems_no like '%" + EscapeQuotes(emsNo) + "%' and cop_ems_no like '%" + EscapeQuotes(copEmsNo) + "%'"))
                {
                    string[] items = new string[] { row["trade_code"].ToString(), row["cop_ems_no"].ToString(), row["ems_no"].ToString(), row["biz_type"].ToString(), row["auth_code"].ToString(), row["ALL_OPERATOR"].ToString(), row["synonym_code"].ToString() };
                    ListViewItem item = new ListViewItem(items);
                    this.m_lvEmsList.Items.Add(item);
                }
            }
        }
        /// <summary>
        /// Runs InitializeAgent again, which replaces the objects AtFirstLoad created, and then
        /// closes the form if the stored card password fails verification.
        /// </summary>
        private void DelAgentForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.InitializeAgent();
            }
            catch
            {
            }
            if (!this.CheckPwd(bll.GlbVarible.CardPwd))
            {
                MessageBox.Show("IC卡密码验证失败！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                base.Close();
            }
        }
    }
}
