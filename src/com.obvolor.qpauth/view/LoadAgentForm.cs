namespace com.obvolor.qpauth.view
{
    using com.obvolor.cusdeci.common.interfacedefination;
    using com.obvolor.eportca;
    using com.obvolor.eportca.interfacedefination;
    using com.obvolor.qpauth.bll;
    using com.obvolor.qpauth.dao;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Only the toolbar and the tree/list area are visible; the download group, button group, grid
    /// and status bar are built but hidden, so their handlers are reached only if those controls
    /// are shown.
    /// </summary>
    public class LoadAgentForm : BaseForm
    {
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button btnUserRegister;
        private System.ComponentModel.IContainer components = null;
        private CheckBox checkBox1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private DataColumn dataColumn1;
        private DataColumn dataColumn2;
        private DataColumn dataColumn3;
        private DataColumn dataColumn4;
        private DataColumn dataColumn5;
        private DataColumn dataColumn6;
        private DataColumn dataColumn7;
        private DataColumn dataColumn8;
        private DataGridTableStyle dataGridTableStyle1;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTextBoxColumn dataGridTextBoxColumn3;
        private DataGridTextBoxColumn dataGridTextBoxColumn4;
        private DataGridTextBoxColumn dataGridTextBoxColumn6;
        private DataGridTextBoxColumn dataGridTextBoxColumn7;
        private DataGridTextBoxColumn dataGridTextBoxColumn8;
        private DataGridTextBoxColumn dataGridTextBoxColumn9;
        private DataSet dataSet1;
        private DataTable dataTable1;
        private GroupBox m_gpAgentBtn;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ImageList imageList;
        private Label label1;
        private Label label2;
        private Label label3;
        private ListView m_lvEmsList;
        private Button m_btnApply;
        private Button m_btnClose;
        private Button m_btnDownLoad;
        private Button m_btnCfgParam;
        private Button m_btnCardSet;
        private Button m_btnSend;
        private Button m_btnError = null;
        private Button m_btnAssign;
        private Button m_btnAllSelect;
        private Button m_btnCancelAll;
        private DataGrid m_dgFs;
        /// <summary>
        /// Staging table with the schema of m_dtOperIcInfo; DoSaveToDb fills it from the tree and
        /// empties it again after every save attempt, successful or not.
        /// </summary>
        private DataTable m_dtAddOperIcInfo = null;
        /// <summary>
        /// Cached corporate rows; the list view shows one item per row, and tree child nodes carry
        /// rows from this table as their Tag, so it must be reloaded before LoadTreeData whenever
        /// the database changes.
        /// </summary>
        private DataTable m_dtCorpIcInfo = null;
        private DataTable m_dtOperIcInfo = null;
        private IInitParameter m_objParam = null;
        private Panel m_pnlEmsList;
        private RadioButton m_rdbAll;
        private RadioButton m_rdbHas;
        private RadioButton m_rdbWei;
        private StatusBar m_sb;
        private StatusBarPanel m_sbPnlCard;
        private StatusBarPanel m_sbPnlMain;
        private StatusBarPanel m_sbPnlTime;
        /// <summary>
        /// Tag string of the current card node, such as "OperIc1"; its last character decides
        /// checkBox1 in LoadListViewData, and it is "" when the selection is not a card or a card's
        /// child.
        /// </summary>
        private string m_strCurNodeTag = "";
        /// <summary>
        /// Card code (node text) of the current card; LoadListViewData only marks checked items
        /// when this is non-empty.
        /// </summary>
        private string m_strCurNodeText = "";
        private TreeView m_tvCard;
        private System.Windows.Forms.Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Splitter splitter1;
        private ToolBar toolBar1;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton3;
        private ToolBarButton toolBarButton4;
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton6;
        private ToolBarButton toolBarButton7;
        private ToolBarButton toolBarButton8;
        private ToolBarButton toolBarButton9;
        private AgentProcessor processor = null;
        private UpdateDao updateDao = null;
        private Label txtCurOper;
        /// <summary>
        /// Set to true after a successful download or when the assign button is pressed.
        /// </summary>
        private bool m_bHasLoad = false;
        private bool m_bHasSave = false;

        /// <summary>
        /// Run directory: a non-empty SysPath is used as given; otherwise it is the folder of the
        /// entry assembly, e.g. "C:\app\agent.exe" gives "C:\app", and a path without a backslash
        /// gives "". A null CAService leaves any service already stored in GlbVarible in place.
        /// </summary>
        public LoadAgentForm(IEPortCA CAService, string SysPath)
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
                string location = Assembly.GetEntryAssembly().Location;
                string dirPath = "";
                int index = location.LastIndexOf(@"\");
                if (index != -1)
                {
                    dirPath = location.Substring(0, index);
                }
                GlbVarible.strLocalRunDir = dirPath;
            }
            // Without a privileged card, InitializeComponent never runs, so the designer controls
            // stay null and the Load handler is not attached; only ErrorView's label and button
            // exist.
            if (GlbVarible.IsPrivCard)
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
        /// Creates the processor and data access object, then caches the corporate and operator
        /// tables. If creation throws, the user is sent to CfgParamForm and, on OK, the method
        /// calls itself again with the new settings; on cancel updateDao stays null and the table
        /// load is skipped.
        /// </summary>
        private void AtFirstLoad()
        {
            try
            {
                if (this.processor != null)
                {
                    this.processor = null;
                }
                this.processor = new AgentProcessor();
                this.updateDao = new UpdateDao(GlbVarible.dbConnstr);
            }
            catch
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                if (new CfgParamForm().ShowDialog() == DialogResult.OK)
                {
                    this.processor = null;
                    this.AtFirstLoad();
                }
            }
            try
            {
                // updateDao is null here only when construction failed and the configuration
                // dialog was cancelled.
                if (this.updateDao != null)
                {
                    DataSet corpSet = new DataSet();
                    this.updateDao.QryForCorpIcInfo(corpSet);
                    this.m_dtCorpIcInfo = corpSet.Tables[0];
                    DataSet operSet = this.updateDao.QryForOperIcInfo("");
                    this.m_dtOperIcInfo = operSet.Tables[0];
                    // Clone copies only the column layout, so the staging table starts with the
                    // operator schema and no rows.
                    this.m_dtAddOperIcInfo = this.m_dtOperIcInfo.Clone();
                    this.m_dtAddOperIcInfo.Rows.Clear();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void btnUserRegister_Click(object sender, EventArgs e)
        {
            UserRegForm form = new UserRegForm();
            form.ShowDialog();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            CorpSetForm form = new CorpSetForm();
            form.ShowDialog();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            CorpConfigForm form = new CorpConfigForm();
            form.ShowDialog();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.DoSaveToDb();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Verifies the password through the CA "VERIFYPASSWD" command and returns its success
        /// flag. The global service is used when present, otherwise a local EPortCA is created; in
        /// both cases Init runs first and release runs in finally, even when the call returns
        /// early. Any exception is shown and reported as false.
        /// </summary>
        private bool CheckPwd(string pwd)
        {
            try
            {
                if (GlbVarible.CAService == null)
                {
                    EPortCA ca = new EPortCA();
                    ca.Init();
                    try
                    {
                        com.obvolor.eportca.Result result = ca.AchieveCALink(new string[] { "VERIFYPASSWD", pwd });
                        return result.blnSucced;
                    }
                    finally
                    {
                        ca.release();
                    }
                }
                IEPortCA service = GlbVarible.CAService;
                service.Init();
                try
                {
                    com.obvolor.eportca.Result serviceResult = service.AchieveCALink(new string[] { "VERIFYPASSWD", pwd });
                    return serviceResult.blnSucced;
                }
                finally
                {
                    service.release();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside a SQL string literal, e.g. O'Neil
        /// becomes O''Neil; Convert.ToString turns null or DBNull into "".
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Requires a current operator in txtCurOper. Every child node of each matching card node
        /// becomes a staging row, with card_code set to the card text and ALL_OPERATOR taken from
        /// checkBox1. The batch then deletes all of the card's rows and inserts the staged ones. On
        /// success the cached tables are reloaded and true is returned; on failure a message is
        /// shown and false is returned.
        /// </summary>
        private bool DoSaveToDb()
        {
            if (this.txtCurOper.Text != "")
            {
                TreeNode cardNode = null;
                TreeNode emsNode = null;
                int index = 0;
                // Scans every card under the root rather than stopping at the first match, so two
                // card nodes with the same text both add rows.
                while (index < this.m_tvCard.Nodes[0].Nodes.Count)
                {
                    cardNode = this.m_tvCard.Nodes[0].Nodes[index];
                    if (cardNode.Text == this.txtCurOper.Text)
                    {
                        int j = 0;
                        while (j < cardNode.Nodes.Count)
                        {
                            emsNode = cardNode.Nodes[j];
                            // Only child nodes that carry a corporate DataRow in their Tag are
                            // saved.
                            if (emsNode.Tag != null)
                            {
                                DataRow tag = (DataRow) emsNode.Tag;
                                DataRow row = this.m_dtAddOperIcInfo.NewRow();
                                row["biz_type"] = tag["biz_type"];
                                row["trade_code"] = tag["trade_code"];
                                row["cop_ems_no"] = tag["cop_ems_no"];
                                row["synonym_code"] = tag["synonym_code"];
                                row["ems_no"] = tag["ems_no"];
                                row["auth_code"] = tag["auth_code"];
                                row["card_code"] = cardNode.Text;
                                // Checked box stores "1" and unchecked stores "0"; LoadTreeData
                                // later copies this flag into the card node tag.
                                if (this.checkBox1.Checked.Equals(true))
                                {
                                    row["ALL_OPERATOR"] = "1";
                                }
                                else
                                {
                                    row["ALL_OPERATOR"] = "0";
                                }
                                this.m_dtAddOperIcInfo.Rows.Add(row);
                            }
                            j++;
                        }
                    }
                    index++;
                }
                // One slot more than the staged rows, because slot 0 holds the delete; with two
                // staged rows the batch is delete, insert, insert.
                string[] sqls = new string[this.m_dtAddOperIcInfo.Rows.Count + 1];
                DataRow addRow = null;
                for (index = 0; index < this.m_dtAddOperIcInfo.Rows.Count; index++)
                {
                    addRow = this.m_dtAddOperIcInfo.Rows[index];
                    sqls[index + 1] = "INSERT INTO OperIcInfo(biz_type, trade_code, cop_ems_no, ems_no, synonym_code, auth_code, card_code,DEAL_FLAG,ALL_OPERATOR) VALUES('" + EscapeSql(addRow["biz_type"]) + "','" + EscapeSql(addRow["trade_code"]) + "','" + EscapeSql(addRow["cop_ems_no"]) + "','" + EscapeSql(addRow["ems_no"]) + "','" + EscapeSql(addRow["synonym_code"]) + "','" + EscapeSql(addRow["auth_code"]) + "','" + EscapeSql(addRow["card_code"]) + "','1','" + EscapeSql(addRow["ALL_OPERATOR"]) + "')";
                }
                // Deleting first makes the save a full replacement of the card's assignments; with
                // no staged rows only the delete runs, leaving the card with none.
                sqls[0] = "DELETE FROM OperIcInfo WHERE card_code = '" + EscapeSql(this.txtCurOper.Text) + "'";
                try
                {
                    // After the batch succeeds, the corporate and operator tables are reloaded and
                    // the staging table is reset, so the next save starts from an empty staging
                    // table.
                    this.updateDao.Update(sqls, true);
                    DataSet corpSet = new DataSet();
                    this.updateDao.QryForCorpIcInfo(corpSet);
                    this.m_dtCorpIcInfo = corpSet.Tables[0];
                    DataSet operSet = this.updateDao.QryForOperIcInfo("");
                    this.m_dtOperIcInfo = operSet.Tables[0];
                    this.m_dtAddOperIcInfo = this.m_dtOperIcInfo.Clone();
                    this.m_dtAddOperIcInfo.Rows.Clear();
                    return true;
                }
                catch
                {
                    //未保存的行不留待下次保存
                    this.m_dtAddOperIcInfo.Rows.Clear();
                    MessageBox.Show("更新失败!", "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                MessageBox.Show("请选择操作员卡号！");
            }
            return false;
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
        /// Shown instead of the normal layout when the card lacks privilege: a fixed 360 by 120
        /// dialog with a message label and a button whose click disposes the form.
        /// </summary>
        private void ErrorView()
        {
            this.Text = "系统提示";
            Label label = new Label();
            label.Text = "您没有权限访问该模块，如果要访问请用企业法人卡登录！";
            label.Left = 25;
            label.Top = 20;
            label.AutoSize = true;
            this.m_btnError = new Button();
            this.m_btnError.Text = "确定";
            this.m_btnError.Left = 140;
            this.m_btnError.Top = 50;
            this.m_btnError.FlatStyle = FlatStyle.System;
            this.m_btnError.Click += new System.EventHandler(this.m_btnError_Click);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Width = 360;
            base.Height = 120;
            base.Controls.Add(label);
            base.Controls.Add(this.m_btnError);
        }

        /// <summary>
        /// Resolves the card for the current selection: the selected node itself if its tag starts
        /// with "OperIc", otherwise its parent if the parent's tag does, and null when nothing is
        /// selected or neither matches.
        /// </summary>
        private TreeNode GetCardNode()
        {
            if (this.m_tvCard.SelectedNode == null)
            {
                return null;
            }
            if (this.m_tvCard.SelectedNode.Tag.ToString().StartsWith("OperIc"))
            {
                return this.m_tvCard.SelectedNode;
            }
            if (this.m_tvCard.SelectedNode.Parent.Tag.ToString().StartsWith("OperIc"))
            {
                return this.m_tvCard.SelectedNode.Parent;
            }
            return null;
        }

        /// <summary>
        /// Copies the corporate rows tagged on the current card's child nodes into a new table with
        /// m_dtCorpIcInfo's schema, so they can be filtered with Select; a card with three children
        /// gives three rows, and no card gives null.
        /// </summary>
        private DataTable GetEmsNodesDataTable()
        {
            TreeNode cardNode = this.GetCardNode();
            DataTable table = null;
            DataRow row = null;
            if ((cardNode != null) && (cardNode.Nodes != null))
            {
                table = this.m_dtCorpIcInfo.Clone();
                for (int i = 0; i < cardNode.Nodes.Count; i++)
                {
                    row = table.NewRow();
                    row["biz_type"] = ((DataRow) cardNode.Nodes[i].Tag)["biz_type"];
                    row["trade_code"] = ((DataRow) cardNode.Nodes[i].Tag)["trade_code"];
                    row["cop_ems_no"] = ((DataRow) cardNode.Nodes[i].Tag)["cop_ems_no"];
                    row["synonym_code"] = ((DataRow) cardNode.Nodes[i].Tag)["synonym_code"];
                    row["ems_no"] = ((DataRow) cardNode.Nodes[i].Tag)["ems_no"];
                    row["auth_code"] = ((DataRow) cardNode.Nodes[i].Tag)["auth_code"];
                    row["all_operator"] = ((DataRow) cardNode.Nodes[i].Tag)["all_operator"];
                    row["grant_type"] = ((DataRow) cardNode.Nodes[i].Tag)["grant_type"];
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// Only for a privileged card: fetches the reply text from AgentSendRecv and shows it when
        /// non-empty, showing any exception message instead.
        /// </summary>
        private void GetReply()
        {
            if (GlbVarible.IsPrivCard)
            {
                try
                {
                    string str = new AgentSendRecv().GetReply();
                    if (str != "")
                    {
                        MessageBox.Show(str);
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        /// <summary>
        /// Copies the host's card password and current user into GlbVarible; the password check on
        /// load reads GlbVarible.CardPwd, so this has to run before the form is shown for that
        /// check to use the host's password.
        /// </summary>
        public void InitForm(IInitParameter Param)
        {
            this.m_objParam = Param;
            GlbVarible.CardPwd = this.m_objParam.ICCardPassWord;
            GlbVarible.CurrentUser = this.m_objParam.SystemService.CurrentUser;
        }

        /// <summary>
        /// Same set-up as the first half of AtFirstLoad: replaces the processor and data access
        /// object, and on failure offers CfgParamForm and retries on OK.
        /// </summary>
        private void InitializeAgent()
        {
            try
            {
                if (this.processor != null)
                {
                    this.processor = null;
                }
                this.processor = new AgentProcessor();
                this.updateDao = new UpdateDao(GlbVarible.dbConnstr);
            }
            catch
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                if (new CfgParamForm().ShowDialog() == DialogResult.OK)
                {
                    this.processor = null;
                    this.InitializeAgent();
                }
            }
        }

        /// <summary>
        /// The toolbar handler dispatches on each button's Text, so a button's Text here must stay
        /// equal to its case label there or the button does nothing. The tree fills the left panel
        /// and the manual list the right one; the list's column order is what LoadListViewData
        /// writes and m_btnApply_Click reads by index.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoadAgentForm));
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.dataColumn8 = new System.Data.DataColumn();
            this.m_dgFs = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.m_sb = new System.Windows.Forms.StatusBar();
            this.m_sbPnlMain = new System.Windows.Forms.StatusBarPanel();
            this.m_sbPnlCard = new System.Windows.Forms.StatusBarPanel();
            this.m_sbPnlTime = new System.Windows.Forms.StatusBarPanel();
            this.m_gpAgentBtn = new System.Windows.Forms.GroupBox();
            this.btnUserRegister = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.m_btnCardSet = new System.Windows.Forms.Button();
            this.m_btnCfgParam = new System.Windows.Forms.Button();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_btnSend = new System.Windows.Forms.Button();
            this.m_btnAssign = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_rdbAll = new System.Windows.Forms.RadioButton();
            this.m_rdbWei = new System.Windows.Forms.RadioButton();
            this.m_rdbHas = new System.Windows.Forms.RadioButton();
            this.m_btnDownLoad = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_pnlEmsList = new System.Windows.Forms.Panel();
            this.txtCurOper = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnCancelAll = new System.Windows.Forms.Button();
            this.m_btnAllSelect = new System.Windows.Forms.Button();
            this.m_btnApply = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_lvEmsList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tvCard = new System.Windows.Forms.TreeView();
            this.dataSet2 = new System.Data.DataSet();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton8 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton9 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgFs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlCard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlTime)).BeginInit();
            this.m_gpAgentBtn.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.m_pnlEmsList.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet2)).BeginInit();
            base.SuspendLayout();
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Locale = new System.Globalization.CultureInfo("zh-CN");
            this.dataSet1.Tables.AddRange(new DataTable[] { this.dataTable1 });
            this.dataTable1.Columns.AddRange(new DataColumn[] { this.dataColumn1, this.dataColumn2, this.dataColumn3, this.dataColumn4, this.dataColumn5, this.dataColumn6, this.dataColumn7, this.dataColumn8 });
            this.dataTable1.Constraints.AddRange(new Constraint[] { new UniqueConstraint("Constraint1", new string[] { "biz_type", "trade_code", "cop_ems_no", "synonym_code" }, true) });
            this.dataTable1.PrimaryKey = new DataColumn[] { this.dataColumn1, this.dataColumn2, this.dataColumn3, this.dataColumn4 };
            this.dataTable1.TableName = "CorpIcInfo";
            this.dataColumn1.AllowDBNull = false;
            this.dataColumn1.ColumnName = "biz_type";
            this.dataColumn2.AllowDBNull = false;
            this.dataColumn2.ColumnName = "trade_code";
            this.dataColumn3.AllowDBNull = false;
            this.dataColumn3.ColumnName = "cop_ems_no";
            this.dataColumn4.AllowDBNull = false;
            this.dataColumn4.ColumnName = "synonym_code";
            this.dataColumn5.ColumnName = "auth_code";
            this.dataColumn6.ColumnName = "all_operator";
            this.dataColumn7.ColumnName = "grant_type";
            this.dataColumn8.ColumnName = "ems_no";
            this.m_dgFs.BackgroundColor = Color.Gainsboro;
            this.m_dgFs.CaptionBackColor = Color.SteelBlue;
            this.m_dgFs.CaptionForeColor = SystemColors.ControlLightLight;
            this.m_dgFs.CaptionText = "已下载的委托关系列表";
            this.m_dgFs.DataMember = "CorpIcInfo";
            this.m_dgFs.DataSource = this.dataSet1;
            this.m_dgFs.Enabled = false;
            this.m_dgFs.HeaderForeColor = SystemColors.ControlText;
            this.m_dgFs.Location = new System.Drawing.Point(300, 860);
            this.m_dgFs.Name = "m_dgFs";
            this.m_dgFs.ReadOnly = true;
            this.m_dgFs.Size = new System.Drawing.Size(780, 288);
            this.m_dgFs.TabIndex = 1;
            this.m_dgFs.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle1 });
            this.m_dgFs.Visible = false;
            this.dataGridTableStyle1.DataGrid = this.m_dgFs;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] { this.dataGridTextBoxColumn6, this.dataGridTextBoxColumn3, this.dataGridTextBoxColumn4, this.dataGridTextBoxColumn8, this.dataGridTextBoxColumn7, this.dataGridTextBoxColumn9 });
            this.dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "CorpIcInfo";
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            this.dataGridTextBoxColumn6.HeaderText = "经营单位代码";
            this.dataGridTextBoxColumn6.MappingName = "trade_code";
            this.dataGridTextBoxColumn6.NullText = "";
            this.dataGridTextBoxColumn6.Width = 90;
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "企业内部编号";
            this.dataGridTextBoxColumn3.MappingName = "cop_ems_no";
            this.dataGridTextBoxColumn3.NullText = "";
            this.dataGridTextBoxColumn3.Width = 0x65;
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "手册号";
            this.dataGridTextBoxColumn4.MappingName = "ems_no";
            this.dataGridTextBoxColumn4.NullText = "";
            this.dataGridTextBoxColumn4.Width = 90;
            this.dataGridTextBoxColumn8.Format = "";
            this.dataGridTextBoxColumn8.FormatInfo = null;
            this.dataGridTextBoxColumn8.HeaderText = "业务类型";
            this.dataGridTextBoxColumn8.MappingName = "biz_type";
            this.dataGridTextBoxColumn8.NullText = "";
            this.dataGridTextBoxColumn8.Width = 0x4b;
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            this.dataGridTextBoxColumn7.HeaderText = "权限信息";
            this.dataGridTextBoxColumn7.MappingName = "auth_code";
            this.dataGridTextBoxColumn7.NullText = "";
            this.dataGridTextBoxColumn7.Width = 0x4b;
            this.dataGridTextBoxColumn9.Format = "";
            this.dataGridTextBoxColumn9.FormatInfo = null;
            this.dataGridTextBoxColumn9.HeaderText = "授权企业全部操作员";
            this.dataGridTextBoxColumn9.MappingName = "all_operator";
            this.dataGridTextBoxColumn9.NullText = "";
            this.dataGridTextBoxColumn9.Width = 120;
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "报关单信息";
            this.dataGridTextBoxColumn1.MappingName = "Column1";
            this.dataGridTextBoxColumn1.NullText = "";
            this.dataGridTextBoxColumn1.Width = 0x4b;
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "报关员信息";
            this.dataGridTextBoxColumn2.MappingName = "Column2";
            this.dataGridTextBoxColumn2.NullText = "";
            this.dataGridTextBoxColumn2.Width = 0x4b;
            this.m_sb.Dock = System.Windows.Forms.DockStyle.None;
            this.m_sb.Enabled = false;
            this.m_sb.Location = new System.Drawing.Point(828, 1144);
            this.m_sb.Name = "m_sb";
            this.m_sb.Panels.AddRange(new StatusBarPanel[] { this.m_sbPnlMain, this.m_sbPnlCard, this.m_sbPnlTime });
            this.m_sb.ShowPanels = true;
            this.m_sb.Size = new System.Drawing.Size(0x272, 0x16);
            this.m_sb.TabIndex = 2;
            this.m_sb.Text = "状态信息";
            this.m_sb.Visible = false;
            this.m_sbPnlMain.AutoSize = StatusBarPanelAutoSize.Spring;
            this.m_sbPnlMain.Text = "还未下载";
            this.m_sbPnlMain.Width = 280;
            this.m_sbPnlCard.Width = 50;
            this.m_sbPnlTime.Alignment = HorizontalAlignment.Right;
            this.m_sbPnlTime.AutoSize = StatusBarPanelAutoSize.Spring;
            this.m_sbPnlTime.Width = 280;
            this.m_gpAgentBtn.Controls.Add(this.btnUserRegister);
            this.m_gpAgentBtn.Controls.Add(this.button2);
            this.m_gpAgentBtn.Controls.Add(this.button1);
            this.m_gpAgentBtn.Controls.Add(this.m_btnCardSet);
            this.m_gpAgentBtn.Controls.Add(this.m_btnCfgParam);
            this.m_gpAgentBtn.Controls.Add(this.m_btnClose);
            this.m_gpAgentBtn.Controls.Add(this.m_btnSend);
            this.m_gpAgentBtn.Controls.Add(this.m_btnAssign);
            this.m_gpAgentBtn.Location = new System.Drawing.Point(8, 0x1c0);
            this.m_gpAgentBtn.Name = "m_gpAgentBtn";
            this.m_gpAgentBtn.Size = new System.Drawing.Size(0x22c, 0x34);
            this.m_gpAgentBtn.TabIndex = 3;
            this.m_gpAgentBtn.TabStop = false;
            this.m_gpAgentBtn.Visible = false;
            this.btnUserRegister.FlatStyle = FlatStyle.System;
            this.btnUserRegister.Location = new System.Drawing.Point(12, 120);
            this.btnUserRegister.Name = "btnUserRegister";
            this.btnUserRegister.Size = new System.Drawing.Size(80, 0x18);
            this.btnUserRegister.TabIndex = 10;
            this.btnUserRegister.Text = "帐号注册";
            this.btnUserRegister.Visible = false;
            this.btnUserRegister.Click += new System.EventHandler(this.btnUserRegister_Click);
            this.button2.FlatStyle = FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(0xc6, 15);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 0x18);
            this.button2.TabIndex = 9;
            this.button2.Text = "企业信息";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button1.FlatStyle = FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(0x11f, 15);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 0x18);
            this.button1.TabIndex = 8;
            this.button1.Text = "手册设置";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.m_btnCardSet.FlatStyle = FlatStyle.System;
            this.m_btnCardSet.Location = new System.Drawing.Point(0x6d, 15);
            this.m_btnCardSet.Name = "m_btnCardSet";
            this.m_btnCardSet.Size = new System.Drawing.Size(80, 0x18);
            this.m_btnCardSet.TabIndex = 7;
            this.m_btnCardSet.Text = "卡号设置";
            this.m_btnCardSet.Click += new System.EventHandler(this.m_btnCardSet_Click);
            this.m_btnCfgParam.FlatStyle = FlatStyle.System;
            this.m_btnCfgParam.Location = new System.Drawing.Point(12, 0x10);
            this.m_btnCfgParam.Name = "m_btnCfgParam";
            this.m_btnCfgParam.Size = new System.Drawing.Size(0x58, 0x17);
            this.m_btnCfgParam.TabIndex = 6;
            this.m_btnCfgParam.Text = "系统配置";
            this.m_btnCfgParam.Click += new System.EventHandler(this.m_btnCfgParam_Click);
            this.m_btnClose.FlatStyle = FlatStyle.System;
            this.m_btnClose.Location = new System.Drawing.Point(0x1d1, 15);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Size = new System.Drawing.Size(80, 0x18);
            this.m_btnClose.TabIndex = 5;
            this.m_btnClose.Text = "关闭";
            this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
            this.m_btnSend.FlatStyle = FlatStyle.System;
            this.m_btnSend.Location = new System.Drawing.Point(0x178, 0x10);
            this.m_btnSend.Name = "m_btnSend";
            this.m_btnSend.Size = new System.Drawing.Size(80, 0x17);
            this.m_btnSend.TabIndex = 2;
            this.m_btnSend.Text = "发送报文";
            this.m_btnSend.Click += new System.EventHandler(this.m_btnSend_Click);
            this.m_btnAssign.FlatStyle = FlatStyle.System;
            this.m_btnAssign.Location = new System.Drawing.Point(0x68, 120);
            this.m_btnAssign.Name = "m_btnAssign";
            this.m_btnAssign.Size = new System.Drawing.Size(0x58, 0x18);
            this.m_btnAssign.TabIndex = 1;
            this.m_btnAssign.Text = "分配委托关系";
            this.m_btnAssign.Visible = false;
            this.m_btnAssign.Click += new System.EventHandler(this.m_btnAssign_Click);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.m_btnDownLoad);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(1112, 0x3f0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0xfc, 80);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "根据条件下载";
            this.groupBox1.Visible = false;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.m_rdbAll);
            this.panel1.Controls.Add(this.m_rdbWei);
            this.panel1.Controls.Add(this.m_rdbHas);
            this.panel1.Location = new System.Drawing.Point(8, 20);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(160, 0x34);
            this.panel1.TabIndex = 4;
            this.m_rdbAll.Checked = true;
            this.m_rdbAll.Location = new System.Drawing.Point(12, 0x1c);
            this.m_rdbAll.Name = "m_rdbAll";
            this.m_rdbAll.Size = new System.Drawing.Size(0x39, 0x18);
            this.m_rdbAll.TabIndex = 7;
            this.m_rdbAll.TabStop = true;
            this.m_rdbAll.Text = "全部";
            this.m_rdbWei.Location = new System.Drawing.Point(12, 3);
            this.m_rdbWei.Name = "m_rdbWei";
            this.m_rdbWei.Size = new System.Drawing.Size(0x40, 0x18);
            this.m_rdbWei.TabIndex = 5;
            this.m_rdbWei.Text = "未下载";
            this.m_rdbHas.Location = new System.Drawing.Point(0x60, 3);
            this.m_rdbHas.Name = "m_rdbHas";
            this.m_rdbHas.Size = new System.Drawing.Size(0x40, 0x18);
            this.m_rdbHas.TabIndex = 4;
            this.m_rdbHas.Text = "已下载";
            this.m_btnDownLoad.FlatStyle = FlatStyle.System;
            this.m_btnDownLoad.Location = new System.Drawing.Point(0xb0, 20);
            this.m_btnDownLoad.Name = "m_btnDownLoad";
            this.m_btnDownLoad.Size = new System.Drawing.Size(0x41, 0x2d);
            this.m_btnDownLoad.TabIndex = 0;
            this.m_btnDownLoad.Text = "下载委托关系";
            this.m_btnDownLoad.Click += new System.EventHandler(this.m_btnDownLoad_Click);
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 0x1c);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(0x35a, 0x19c);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.panel2.Controls.Add(this.m_pnlEmsList);
            this.panel2.Controls.Add(this.splitter1);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 0x11);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(0x354, 392);
            this.panel2.TabIndex = 9;
            this.m_pnlEmsList.BorderStyle = BorderStyle.Fixed3D;
            this.m_pnlEmsList.Controls.Add(this.m_btnApply);
            this.m_pnlEmsList.Controls.Add(this.txtCurOper);
            this.m_pnlEmsList.Controls.Add(this.checkBox1);
            this.m_pnlEmsList.Controls.Add(this.label3);
            this.m_pnlEmsList.Controls.Add(this.m_btnCancelAll);
            this.m_pnlEmsList.Controls.Add(this.m_btnAllSelect);
            this.m_pnlEmsList.Controls.Add(this.label2);
            this.m_pnlEmsList.Controls.Add(this.m_lvEmsList);
            this.m_pnlEmsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlEmsList.Location = new System.Drawing.Point(0xff, 0);
            this.m_pnlEmsList.Name = "m_pnlEmsList";
            this.m_pnlEmsList.Size = new System.Drawing.Size(0x255, 392);
            this.m_pnlEmsList.TabIndex = 8;
            this.txtCurOper.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.txtCurOper.ForeColor = SystemColors.ActiveCaption;
            this.txtCurOper.Location = new System.Drawing.Point(0xe8, 4);
            this.txtCurOper.Name = "txtCurOper";
            this.txtCurOper.Size = new System.Drawing.Size(100, 0x10);
            this.txtCurOper.TabIndex = 0x12;
            this.checkBox1.Location = new System.Drawing.Point(0x13c, 0x164);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(0x7c, 0x18);
            this.checkBox1.TabIndex = 5;
            this.checkBox1.Text = "授权所有操作员卡";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0x90, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x4f, 0x11);
            this.label3.TabIndex = 0x11;
            this.label3.Text = "当前操作员卡";
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            this.m_btnCancelAll.Location = new System.Drawing.Point(0x40, 0x164);
            this.m_btnCancelAll.Name = "m_btnCancelAll";
            this.m_btnCancelAll.Size = new System.Drawing.Size(50, 0x18);
            this.m_btnCancelAll.TabIndex = 2;
            this.m_btnCancelAll.Text = "全不选";
            this.m_btnCancelAll.Click += new System.EventHandler(this.m_btnCancelAll_Click);
            this.m_btnAllSelect.Location = new System.Drawing.Point(8, 0x164);
            this.m_btnAllSelect.Name = "m_btnAllSelect";
            this.m_btnAllSelect.Size = new System.Drawing.Size(50, 0x18);
            this.m_btnAllSelect.TabIndex = 1;
            this.m_btnAllSelect.Text = "全选";
            this.m_btnAllSelect.Click += new System.EventHandler(this.m_btnAllSelect_Click);
            this.m_btnApply.Location = new System.Drawing.Point(0x1bc, 0x164);
            this.m_btnApply.Name = "m_btnApply";
            this.m_btnApply.Size = new System.Drawing.Size(0x90, 0x18);
            this.m_btnApply.TabIndex = 3;
            this.m_btnApply.Text = "保存并发送分配信息(&A)";
            this.m_btnApply.Click += new System.EventHandler(this.m_btnApply_Click);
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.label2.Location = new System.Drawing.Point(8, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x42, 0x11);
            this.label2.TabIndex = 12;
            this.label2.Text = "待分配手册";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            this.m_lvEmsList.CheckBoxes = true;
            this.m_lvEmsList.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader5, this.columnHeader3, this.columnHeader4, this.columnHeader6, this.columnHeader7 });
            this.m_lvEmsList.FullRowSelect = true;
            this.m_lvEmsList.GridLines = true;
            this.m_lvEmsList.Location = new System.Drawing.Point(4, 0x18);
            this.m_lvEmsList.MultiSelect = false;
            this.m_lvEmsList.Name = "m_lvEmsList";
            this.m_lvEmsList.Size = new System.Drawing.Size(0x2d4, 316);
            this.m_lvEmsList.TabIndex = 0;
            this.m_lvEmsList.View = System.Windows.Forms.View.Details;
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
            this.columnHeader6.Width = 100;
            this.columnHeader7.Text = "";
            this.splitter1.BackColor = SystemColors.Control;
            this.splitter1.Location = new System.Drawing.Point(0xfc, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 392);
            this.splitter1.TabIndex = 7;
            this.splitter1.TabStop = false;
            this.panel3.BorderStyle = BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.m_tvCard);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(0xfc, 392);
            this.panel3.TabIndex = 6;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.label1.Location = new System.Drawing.Point(8, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x74, 0x11);
            this.label1.TabIndex = 6;
            this.label1.Text = "操作员卡已分配手册";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            this.m_tvCard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_tvCard.Font = new System.Drawing.Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.m_tvCard.HideSelection = false;
            this.m_tvCard.HotTracking = true;
            this.m_tvCard.ImageIndex = -1;
            this.m_tvCard.ItemHeight = 20;
            this.m_tvCard.Location = new System.Drawing.Point(4, 0x18);
            this.m_tvCard.Name = "m_tvCard";
            this.m_tvCard.SelectedImageIndex = -1;
            this.m_tvCard.Size = new System.Drawing.Size(0xf4, 0x174);
            this.m_tvCard.TabIndex = 5;
            this.m_tvCard.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvCard_AfterSelect);
            this.dataSet2.DataSetName = "NewDataSet";
            this.dataSet2.Locale = new System.Globalization.CultureInfo("zh-CN");
            this.toolBar1.Appearance = ToolBarAppearance.Flat;
            this.toolBar1.AutoSize = false;
            this.toolBar1.Buttons.AddRange(new ToolBarButton[] { this.toolBarButton1, this.toolBarButton2, this.toolBarButton3, this.toolBarButton4, this.toolBarButton8, this.toolBarButton9, this.toolBarButton7, this.toolBarButton5, this.toolBarButton6 });
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(0x35a, 0x1c);
            this.toolBar1.TabIndex = 6;
            this.toolBar1.TextAlign = ToolBarTextAlign.Right;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            this.toolBarButton1.ImageIndex = 2;
            this.toolBarButton1.Text = "卡号设置";
            this.toolBarButton2.ImageIndex = 4;
            this.toolBarButton2.Text = "企业信息";
            this.toolBarButton3.ImageIndex = 5;
            this.toolBarButton3.Text = "手册设置";
            this.toolBarButton4.ImageIndex = 1;
            this.toolBarButton4.Text = "发送报文";
            this.toolBarButton4.Visible = false;
            this.toolBarButton8.ImageIndex = 0;
            this.toolBarButton8.Text = "设置授权";
            this.toolBarButton9.ImageIndex = 0;
            this.toolBarButton9.Text = "删除授权";
            this.toolBarButton7.ImageIndex = 6;
            this.toolBarButton7.Text = "获取内部编号";
            this.toolBarButton5.ImageIndex = 3;
            this.toolBarButton5.Text = "系统设置";
            this.toolBarButton6.ImageIndex = 7;
            this.toolBarButton6.Text = "系统退出";
            this.imageList.ColorDepth = ColorDepth.Depth24Bit;
            this.imageList.ImageSize = new System.Drawing.Size(0x18, 0x18);
            this.imageList.ImageStream = (ImageListStreamer) resources.GetObject("imageList.ImageStream");
            this.imageList.TransparentColor = Color.Transparent;
            base.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            base.ClientSize = new System.Drawing.Size(0x35a, 443);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.m_dgFs);
            base.Controls.Add(this.m_sb);
            base.Controls.Add(this.m_gpAgentBtn);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.toolBar1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "LoadAgentForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "委托关系授权管理";
            base.Load += new System.EventHandler(this.LoadAgentForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgFs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlCard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbPnlTime)).EndInit();
            this.m_gpAgentBtn.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.m_pnlEmsList.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet2)).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Order matters: the agent objects must exist before the tree is loaded, and the tree must
        /// be built before the list, which looks up the current card's children in it. LoadTreeData
        /// clears the current card, so the first list shows every corporate row unchecked.
        /// </summary>
        private void LoadAgentForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.InitializeAgent();
                this.LoadTreeData();
                this.LoadListViewData();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
            // The card password check runs after the data load; a failing CA call shows its
            // message from inside CheckPwd.
            if (this.CheckPwd(GlbVarible.CardPwd))
            {
            }
        }

        /// <summary>
        /// Rebuilds the manual list: one item per cached corporate row with columns trade_code,
        /// cop_ems_no, ems_no, biz_type, auth_code and ALL_OPERATOR. When a card is current, items
        /// whose four key fields match one of that card's child rows are checked. checkBox1 starts
        /// unchecked and is set from the card tag only when at least one item matches.
        /// </summary>
        private void LoadListViewData()
        {
            if (this.updateDao != null)
            {
                this.m_lvEmsList.Items.Clear();
                this.checkBox1.Checked = false;
                this.updateDao.QryForOperIcInfo(this.m_strCurNodeText);
                for (int i = 0; i < this.m_dtCorpIcInfo.Rows.Count; i++)
                {
                    DataRow row = this.m_dtCorpIcInfo.Rows[i];
                    string[] items = new string[] { row["trade_code"].ToString(), row["cop_ems_no"].ToString(), row["ems_no"].ToString(), row["biz_type"].ToString(), row["auth_code"].ToString(), row["ALL_OPERATOR"].ToString() };
                    ListViewItem item = new ListViewItem(items);
                    item.Checked = false;
                    DataTable emsNodesDataTable = null;
                    // With no current card, every item stays unchecked.
                    if (this.m_strCurNodeText != "")
                    {
                        // If the current card node cannot be resolved, the method returns and the
                        // list keeps only the items added before this row.
                        emsNodesDataTable = this.GetEmsNodesDataTable();
                        if (emsNodesDataTable == null)
                        {
                            return;
                        }
                        DataRow[] rowArray = emsNodesDataTable.Select("trade_code ='" + row["trade_code"].ToString() + "' and synonym_code = '" + row["synonym_code"].ToString() + "' and cop_ems_no = '" + row["cop_ems_no"].ToString() + "' and biz_type = '" + row["biz_type"].ToString() + "'");
                        if (rowArray.Length > 0)
                        {
                            item.Checked = true;
                            // The flag is the last character of the card tag: "OperIc1" checks the
                            // box, while "OperIc0" or a bare "OperIc" clears it.
                            this.checkBox1.Checked = this.m_strCurNodeTag.EndsWith("1");
                        }
                    }
                    this.m_lvEmsList.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the card tree from scratch and clears the current-card state and label. Each
        /// card row becomes a node tagged "OperIc"; its operator rows, queried by the card row's
        /// first column, become child nodes named by cop_ems_no and tagged with the matching
        /// corporate DataRow. Operator rows with no matching corporate row on all four keys are
        /// left out of the tree.
        /// </summary>
        private void LoadTreeData()
        {
            try
            {
                if (this.updateDao != null)
                {
                    this.m_tvCard.Nodes.Clear();
                    this.m_strCurNodeTag = "";
                    this.m_strCurNodeText = "";
                    this.txtCurOper.Text = "";
                    this.m_tvCard.Nodes.Add(new TreeNode("报关行操作员卡"));
                    DataSet cardSet = this.updateDao.QryForIcCardInfo();
                    for (int i = 0; i < cardSet.Tables[0].Rows.Count; i++)
                    {
                        TreeNode cardNode = null;
                        DataRow row = cardSet.Tables[0].Rows[i];
                        cardNode = new TreeNode(row["card_code"].ToString()) {
                            BackColor = Color.AliceBlue,
                            Tag = "OperIc"
                        };
                        this.m_tvCard.Nodes[0].Nodes.Add(cardNode);
                        TreeNode emsNode = null;
                        DataRow operRow = null;
                        DataRow corpRow = null;
                        DataSet operSet = this.updateDao.QryForOperIcInfo(row[0].ToString());
                        if ((operSet != null) && (operSet.Tables[0] != null))
                        {
                            for (int j = 0; j < operSet.Tables[0].Rows.Count; j++)
                            {
                                operRow = operSet.Tables[0].Rows[j];
                                emsNode = new TreeNode(operRow["cop_ems_no"].ToString());
                                string filterExpression = "biz_type = '" + operRow["biz_type"].ToString() + "' and trade_code = '" + operRow["trade_code"].ToString() + "' and cop_ems_no = '" + operRow["cop_ems_no"].ToString() + "' and synonym_code = '" + operRow["synonym_code"].ToString() + "'";
                                if (this.m_dtCorpIcInfo.Select(filterExpression).Length > 0)
                                {
                                    // Each matching row overwrites the card tag, so the last one
                                    // decides the flag: rows with all_operator 0 then 1 leave
                                    // "OperIc1".
                                    cardNode.Tag = "OperIc" + operRow["all_operator"].ToString();
                                    corpRow = this.m_dtCorpIcInfo.Select(filterExpression)[0];
                                    emsNode.Tag = corpRow;
                                    cardNode.Nodes.Add(emsNode);
                                }
                            }
                        }
                    }
                    // Every card is expanded so the assigned manuals are visible without clicking.
                    this.m_tvCard.ExpandAll();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Standalone entry point: a null service keeps whatever GlbVarible already holds, and the
        /// empty path makes the run directory come from the entry assembly.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new LoadAgentForm(null, ""));
        }

        private void m_btnAllSelect_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.m_lvEmsList.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary>
        /// Needs a selected card. Checked list items replace the card's child nodes, each tagged
        /// with the corporate row found by trade_code, cop_ems_no and biz_type from sub-items 0, 1
        /// and 3. The card tag is rewritten from checkBox1, the tree is saved, and the card is sent
        /// only when the save succeeds.
        /// </summary>
        private void m_btnApply_Click(object sender, EventArgs e)
        {
            if ((this.m_tvCard.SelectedNode != null) && this.m_strCurNodeTag.StartsWith("OperIc"))
            {
                Cursor.Current = Cursors.WaitCursor;
                ListView.CheckedListViewItemCollection checkedItems = this.m_lvEmsList.CheckedItems;
                if ((checkedItems != null) && (checkedItems.Count > 0))
                {
                    string[] copEmsNos = new string[checkedItems.Count];
                    TreeNode[] emsNodes = new TreeNode[checkedItems.Count];
                    DataRow row = null;
                    for (int i = 0; i < checkedItems.Count; i++)
                    {
                        copEmsNos[i] = checkedItems[i].SubItems[1].Text;
                        emsNodes[i] = new TreeNode();
                        emsNodes[i].Text = copEmsNos[i];
                        // The filter leaves out synonym_code, so when several corporate rows share
                        // the other three keys the first one returned is used.
                        row = this.m_dtCorpIcInfo.Select("trade_code ='" + checkedItems[i].SubItems[0].Text + "' and cop_ems_no = '" + checkedItems[i].SubItems[1].Text + "' and biz_type = '" + checkedItems[i].SubItems[3].Text + "'")[0];
                        emsNodes[i].Tag = row;
                    }
                    TreeNode cardNode = this.GetCardNode();
                    if (cardNode != null)
                    {
                        // Clearing before AddRange makes the tree hold exactly the checked
                        // manuals, and the save below replaces the database rows to match.
                        cardNode.Nodes.Clear();
                        cardNode.Nodes.AddRange(emsNodes);
                        cardNode.ExpandAll();
                    }
                    cardNode.Tag = "OperIc" + (this.checkBox1.Checked ? "1" : "0");
                }
                else if ((this.m_tvCard.SelectedNode != null) && this.m_strCurNodeTag.StartsWith("OperIc"))
                {
                    // With nothing checked the card loses all its children, so the save deletes
                    // every assignment for that card.
                    TreeNode cardNode = this.GetCardNode();
                    if (cardNode != null)
                    {
                        cardNode.Nodes.Clear();
                    }
                }
                // DoSaveToDb reads the tree, so the node edits above have to come first; a failed
                // save returns before anything is sent.
                bool saved = this.DoSaveToDb();
                Cursor.Current = Cursors.Default;
                if (!saved)
                {
                    return;
                }
            }
            else
            {
                MessageBox.Show("请先选择操作员卡", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    // Sends by the current card text kept in m_strCurNodeText, which the tree
                    // edits above do not change.
                    this.Send(this.m_strCurNodeText);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Only for a privileged card, this opens the agent configuration dialog modally, owned by
        /// this form.
        /// </summary>
        private void m_btnAssign_Click(object sender, EventArgs e)
        {
            if (GlbVarible.IsPrivCard)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.m_bHasLoad = true;
                if (this.m_bHasLoad)
                {
                    new CfgAgentForm().ShowDialog(this);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void m_btnCancelAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.m_lvEmsList.Items)
            {
                item.Checked = false;
            }
        }

        private void m_btnCardSet_Click(object sender, EventArgs e)
        {
            new CardSetFrom().ShowDialog();
        }

        private void m_btnCfgParam_Click(object sender, EventArgs e)
        {
            if (GlbVarible.IsPrivCard)
            {
                new CfgParamForm().ShowDialog();
            }
        }

        /// <summary>
        /// Disposing the form also closes it.
        /// </summary>
        private void m_btnClose_Click(object sender, EventArgs e)
        {
            base.Dispose();
        }

        /// <summary>
        /// Downloads the agent settings through the processor. On success the bound grid's table is
        /// emptied and refilled from the database, and the assign and send buttons are enabled. A
        /// false result or an exception shows a failure message and updates the status text.
        /// </summary>
        private void m_btnDownLoad_Click(object sender, EventArgs e)
        {
            if (GlbVarible.IsPrivCard)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.m_sbPnlMain.Text = "正在下载...";
                try
                {
                    if (!this.processor.DownAgentSetting(true))
                    {
                        MessageBox.Show("下载失败!", "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.m_sbPnlMain.Text = "下载失败，请重试";
                        return;
                    }
                    this.m_bHasLoad = true;
                    if (this.dataSet1.Tables != null)
                    {
                        this.dataSet1.Tables[0].Rows.Clear();
                    }
                    this.updateDao.QryForCorpIcInfo(this.dataSet1);
                    MessageBox.Show("下载成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.m_sbPnlMain.Text = "下载成功";
                    this.m_btnAssign.Enabled = this.m_btnSend.Enabled = true;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("下载失败!" + exception.Message, "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.m_sbPnlMain.Text = "下载失败，请重试";
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void m_btnError_Click(object sender, EventArgs e)
        {
            base.Dispose();
        }

        /// <summary>
        /// Sends for the card of the current selection; with no card resolved, GetCardNode returns
        /// null, the Text access throws, and the catch shows that message.
        /// </summary>
        private void m_btnSend_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    this.Send(this.GetCardNode().Text);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Works out the card for a card node or a manual under one and records its tag and text.
        /// The list is rebuilt only when the card changes, so moving between manuals of the same
        /// card keeps the check marks the user has set. The root or any other node clears the
        /// current card and hides the "current operator card" label.
        /// </summary>
        private void m_tvCard_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string prevNodeText = this.m_strCurNodeText;
            if ((this.m_tvCard.SelectedNode.Tag != null) && this.m_tvCard.SelectedNode.Tag.ToString().StartsWith("OperIc"))
            {
                this.m_strCurNodeTag = this.m_tvCard.SelectedNode.Tag.ToString();
                this.m_strCurNodeText = this.m_tvCard.SelectedNode.Text;
                if (prevNodeText != this.m_strCurNodeText)
                {
                    this.LoadListViewData();
                }
            }
            else if (((this.m_tvCard.SelectedNode.Parent != null) && (this.m_tvCard.SelectedNode.Parent.Tag != null)) && this.m_tvCard.SelectedNode.Parent.Tag.ToString().StartsWith("OperIc"))
            {
                this.m_strCurNodeTag = this.m_tvCard.SelectedNode.Parent.Tag.ToString();
                this.m_strCurNodeText = this.m_tvCard.SelectedNode.Parent.Text;
                if (prevNodeText != this.m_strCurNodeText)
                {
                    this.LoadListViewData();
                }
            }
            else
            {
                this.m_strCurNodeTag = "";
                this.m_strCurNodeText = "";
            }
            this.txtCurOper.Text = this.m_strCurNodeText;
            if (this.txtCurOper.Text == "")
            {
                this.label3.Visible = false;
            }
            else
            {
                this.label3.Visible = true;
            }
        }

        /// <summary>
        /// Only for a privileged card. The send's success and failure are reported here, and the
        /// global send counter grows only on success; exceptions are caught inside, so callers'
        /// catch blocks see only errors raised before Send is called.
        /// </summary>
        private void Send(string strCardNo)
        {
            if (GlbVarible.IsPrivCard)
            {
                try
                {
                    new AgentSendRecv().SendMessageByCardNo(strCardNo);
                    MessageBox.Show("发送成功！", "结果", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    GlbVarible.iCountSendToWebService++;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("发送失败！" + exception.Message, "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Buttons are told apart by their Text. The set, delete and internal-number dialogs may
        /// change assignments, so the tree and then the list are rebuilt after each one closes.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            switch (e.Button.Text)
            {
                case "设置授权":
                {
                    SetAgentForm setAgentForm = new SetAgentForm(GlbVarible.CAService, GlbVarible.strLocalRunDir);
                    setAgentForm.ShowDialog();
                    this.LoadTreeData();
                    this.LoadListViewData();
                    return;
                }
                case "删除授权":
                {
                    DelAgentForm delAgentForm = new DelAgentForm(GlbVarible.CAService, GlbVarible.strLocalRunDir);
                    delAgentForm.ShowDialog();
                    this.LoadTreeData();
                    this.LoadListViewData();
                    return;
                }
                case "获取内部编号":
                {
                    getEmsDownLoadAuthForm getAuthForm = new getEmsDownLoadAuthForm();
                    getAuthForm.Init(this.m_objParam);
                    getAuthForm.ShowDialog();
                    this.LoadTreeData();
                    this.LoadListViewData();
                    return;
                }
                case "卡号设置":
                {
                    new CardSetFrom().ShowDialog();
                    this.LoadTreeData();
                    // LoadTreeData has already cleared the current card, so the list comes back
                    // with nothing checked.
                    this.m_strCurNodeText = "";
                    this.LoadListViewData();
                    return;
                }
                case "企业信息":
                {
                    new CorpConfigForm().ShowDialog();
                    return;
                }
                case "手册设置":
                {
                    CorpSetForm corpSetForm = new CorpSetForm();
                    corpSetForm.Init(this.m_objParam);
                    corpSetForm.ShowDialog();
                    // The cached corporate and operator tables are refreshed before the tree is
                    // rebuilt, so child node tags point at current rows; a query failure is shown
                    // and the rebuild still runs on the old tables.
                    try
                    {
                        DataSet corpSet = new DataSet();
                        this.updateDao.QryForCorpIcInfo(corpSet);
                        this.m_dtCorpIcInfo = corpSet.Tables[0];
                        DataSet operSet = this.updateDao.QryForOperIcInfo("");
                        this.m_dtOperIcInfo = operSet.Tables[0];
                        this.m_dtAddOperIcInfo = this.m_dtOperIcInfo.Clone();
                        this.m_dtAddOperIcInfo.Rows.Clear();
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    this.LoadTreeData();
                    this.m_strCurNodeText = "";
                    this.LoadListViewData();
                    return;
                }
                case "发送报文":
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        try
                        {
                            this.Send(this.GetCardNode().Text);
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.Message);
                        }
                        // The finally block still restores the cursor after this return.
                        return;
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                case "系统设置":
                {
                    if (GlbVarible.IsPrivCard)
                    {
                        new CfgParamForm().ShowDialog();
                    }
                    return;
                }
                case "系统退出":
                {
                    // Close raises the normal closing events, unlike the Dispose call used by the
                    // close button.
                    base.Close();
                    return;
                }
            }
        }

        private System.Data.DataSet dataSet2;
    }
}
