/*
 * Implements a dialog that fetches an enterprise's internal number and rights for a filing manual
 * number and business unit code from a remote service, then saves them to a local CorpIcInfo
 * table. The host calls Init to pass in the parameter object, and the Load event creates the data
 * access object. A fetch reads the operator card number, signs a request through the CA service,
 * sends it, and unpacks a gzipped XML reply. The reply fills a read-only box and a checklist of
 * rights. The sync button then inserts or updates a local row, but only for the same manual number
 * and unit code that were fetched.
 */
namespace com.obvolor.qpauth.view
{
	using System;
    using System.Windows.Forms;
    using System.Data;
	using com.obvolor.qpauth.bll;
	using com.obvolor.qpauth.dao;

	/// <summary>
	/// 通用赋权窗体界面
	/// </summary>
    public class getEmsDownLoadAuthForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by Init. getEmsAuth uses it for the communication manager, the CA service and the
		/// card password, so Init must run before the fetch button is clicked.
		/// </summary>
		private com.obvolor.cusdeci.common.interfacedefination.IInitParameter m_objPara;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// 获取
		/// </summary>
		private System.Windows.Forms.Button btnGetAuth;
		/// <summary>
		/// 关闭
		/// </summary>
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnCopyToLocal;
		/// <summary>
		/// 表征企业管理信息的实体类提供数据操作和数据监听
		/// </summary>
		private UpdateDao updateDao=null;
  
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCOP_EMS_NO;
		private System.Windows.Forms.Label label2;
	    /// <summary>
	    /// Required designer variable.
	    /// </summary>
	    private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private AgentProcessor processor = new AgentProcessor();
        /// <summary>
        /// Manual number and unit code captured at the last fetch; the sync handler compares the
        /// text boxes against them so that stale rights are not saved.
        /// </summary>
        private string strEms_No;
        private string strTrade_Code;
        /// <summary>
        /// Rights flag string from the reply; six characters after a fetch, then cut to its first
        /// three before it is saved.
        /// </summary>
        private string strAuthCode;
        private System.Data.DataSet dataSet1;
        private System.Data.DataTable corpIcInfo;
        private GroupBox groupBox2;
        private TextBox txtTrade_Code;
        private Label label3;
        private TextBox txtEms_No;

        public getEmsDownLoadAuthForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the controls are released by
			// base.Dispose.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code

        /// <summary>
        /// The sync button starts disabled and is enabled only after a fetch succeeds. Both bottom
        /// buttons carry DialogResult.Cancel, so clicking either one also closes the form when it
        /// is shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtCOP_EMS_NO = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtEms_No = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnGetAuth = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataSet1 = new System.Data.DataSet();
            this.corpIcInfo = new System.Data.DataTable();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtTrade_Code = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCopyToLocal = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.corpIcInfo)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.checkedListBox1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtCOP_EMS_NO);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(0, 88);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(504, 152);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "权限信息";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Location = new System.Drawing.Point(136, 48);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(360, 100);
            this.checkedListBox1.TabIndex = 17;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 16);
            this.label4.TabIndex = 16;
            this.label4.Text = "权限信息";
            this.label4.Visible = false;
            // 
            // txtCOP_EMS_NO
            // 
            this.txtCOP_EMS_NO.Location = new System.Drawing.Point(136, 19);
            this.txtCOP_EMS_NO.Name = "txtCOP_EMS_NO";
            this.txtCOP_EMS_NO.ReadOnly = true;
            this.txtCOP_EMS_NO.Size = new System.Drawing.Size(360, 21);
            this.txtCOP_EMS_NO.TabIndex = 3;
            this.txtCOP_EMS_NO.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "企业内部编号";
            // 
            // txtEms_No
            // 
            this.txtEms_No.Location = new System.Drawing.Point(128, 17);
            this.txtEms_No.Name = "txtEms_No";
            this.txtEms_No.Size = new System.Drawing.Size(280, 21);
            this.txtEms_No.TabIndex = 1;
            this.txtEms_No.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "备案手册编号";
            // 
            // btnGetAuth
            // 
            this.btnGetAuth.Location = new System.Drawing.Point(416, 32);
            this.btnGetAuth.Name = "btnGetAuth";
            this.btnGetAuth.Size = new System.Drawing.Size(72, 23);
            this.btnGetAuth.TabIndex = 9;
            this.btnGetAuth.Text = "获取";
            this.btnGetAuth.Click += new System.EventHandler(this.btnGetAuth_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(424, 248);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 8;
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
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtTrade_Code);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.btnGetAuth);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txtEms_No);
            this.groupBox2.Location = new System.Drawing.Point(8, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(496, 72);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            // 
            // txtTrade_Code
            // 
            this.txtTrade_Code.Location = new System.Drawing.Point(128, 43);
            this.txtTrade_Code.Name = "txtTrade_Code";
            this.txtTrade_Code.Size = new System.Drawing.Size(280, 21);
            this.txtTrade_Code.TabIndex = 11;
            this.txtTrade_Code.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "经营单位代码";
            // 
            // btnCopyToLocal
            // 
            this.btnCopyToLocal.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCopyToLocal.Enabled = false;
            this.btnCopyToLocal.Location = new System.Drawing.Point(280, 248);
            this.btnCopyToLocal.Name = "btnCopyToLocal";
            this.btnCopyToLocal.Size = new System.Drawing.Size(128, 23);
            this.btnCopyToLocal.TabIndex = 8;
            this.btnCopyToLocal.Text = "企业编号同步到本地";
            this.btnCopyToLocal.Click += new System.EventHandler(this.btnCopyToLocal_Click);
            // 
            // getEmsDownLoadAuthForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(514, 279);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCopyToLocal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "getEmsDownLoadAuthForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "企业内部编号获取";
            this.Load += new System.EventHandler(this.getEmsDownLoadAuthForm_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.corpIcInfo)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

		#region 扩展方法

		/// <summary>
		/// 绑定下拉列表框的内容
		/// </summary>
		/// <param name="box"></param>
		/// <param name="enumType"></param>
		private void BindComboboxItem(System.Windows.Forms.ComboBox box,Type enumType)
		{
			// DisplayMember and ValueMember name the Name and Value that GetItems sets on each
			// Item, so those names must stay in step.
			box.DataSource = GetItems(enumType); 
			box.DisplayMember="Name"; 
			box.ValueMember="Value"; 
		
		}
	
		/// <summary>
		/// 获取数据项
		/// </summary>
		/// <param name="enumType"></param>
		/// <returns></returns>
		private Item[] GetItems(Type enumType)
		{
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			// Each enum value is unboxed as int. For an enum {A=1, B=2} the result is two items:
			// ("A","1") and ("B","2").
			foreach (int value in Enum.GetValues(enumType))
			{
				Item item = new Item();
				item.Name = Enum.GetName(enumType,value);
				item.Value = value.ToString();
				items.Add(item);
			}
			return (Item[])items.ToArray(typeof(Item));
		}
		/// <summary>
		/// 添加一个新的操作员信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Appends an empty row. Its columns come only from whatever schema corpIcInfo has at
			// that moment.
			corpIcInfo.Rows.Add(GetNewCorpItem());
		}

		/// <summary>
		/// 根据表结构创建新行
		/// </summary>
		/// <returns></returns>
		private DataRow GetNewCorpItem()
		{
			// NewRow builds a row from the table schema but does not attach it; the caller must
			// call Rows.Add.
			DataRow newRow=corpIcInfo.NewRow();
            return newRow;
		}
		#endregion
       
		/// <summary>
		/// 获取企业内部编号和权限信息。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnGetAuth_Click(object sender, System.EventArgs e)
		{
            // Both inputs are checked before the wait cursor is set, so an early return never
            // leaves the cursor busy.
            if (txtEms_No.Text.Trim() == "")
            {
                MessageBox.Show("手册编号不可为空！");
                return;
            }
            if (txtTrade_Code.Text.Trim() == "")
            {
                MessageBox.Show("经营单位代码不可为空！");
                return;
            }
			System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
			try
			{
                // Disables sync and clears the old rights first, so a failed fetch cannot leave
                // the previous result savable.
                this.btnCopyToLocal.Enabled = false;
                checkedListBox1.Items.Clear();
                strEms_No = txtEms_No.Text;
                strTrade_Code = txtTrade_Code.Text;
                // A card read failure throws here and is shown by the catch below.
                String strIcCard = GetID_CARD();
                System.Collections.ArrayList result = getEmsAuth(strIcCard, strEms_No);
                // A null result means getEmsAuth has already shown its own error message.
                if (result == null)
                {
                    return;
                }

                // The reply values arrive in document order: index 2 is the internal number and
                // index 1 is the six-character flag string. If the reply has fewer values, the
                // indexing throws and the catch shows the message.
                if (result[1].ToString() == "000000")
                {
                    MessageBox.Show("该操作员卡没有任何授权！");
                    return;
                }
                this.txtCOP_EMS_NO.Text = result[2].ToString();
                strAuthCode = result[1].ToString();
                // Each position flags one right. For example, "110000" adds the view right and the
                // agent filing change right, both checked.
                if (strAuthCode.Substring(0, 1) == "1")
                {
                    checkedListBox1.Items.Add("查看权", true);
                }
                if (strAuthCode.Substring(1, 1) == "1")
                {
                    checkedListBox1.Items.Add("代理备案变更权", true);
                }
                if (strAuthCode.Substring(2, 1) == "1")
                {
                    checkedListBox1.Items.Add("代理报关权", true);
                }
                if (strAuthCode.Substring(3, 1) == "1")
                {
                    checkedListBox1.Items.Add("代理保税核查数据备案权", true);
                }
                if (strAuthCode.Substring(4, 1) == "1")
                {
                    checkedListBox1.Items.Add("代理内销征税备案权", true);
                }
                if (strAuthCode.Substring(5, 1) == "1")
                {
                    checkedListBox1.Items.Add("代理深加工结转、外发加工备案权", true);
                }
                this.btnCopyToLocal.Enabled = true;
       
                // Only the first three flags are kept for saving; with "110000" the stored value
                // is "110".
                strAuthCode = strAuthCode.Substring(0, 3);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}
			finally
			{
				System.Windows.Forms.Cursor.Current=Cursors.Default;
			}
		}

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// 窗体加载时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void getEmsDownLoadAuthForm_Load(object sender, System.EventArgs e)
		{
            // Sync depends on this object, so it has to exist before the sync button can work.
            updateDao = new UpdateDao(GlbVarible.dbConnstr);
		}

		/// <summary>
		/// 初始化窗体参数
		/// </summary>
		/// <param name="Para"></param>
		public void Init(com.obvolor.cusdeci.common.interfacedefination.IInitParameter Para)
		{
			m_objPara=Para;
		}

        #region 赋予权限
        /// <summary>
        /// 获取操作员卡号
        /// </summary>
        /// <returns></returns>
        private String GetID_CARD()
        {
            com.obvolor.eportca.interfacedefination.IEPortCA epCA;
            // A shared CA service is reused when one is set, otherwise a new one is made. Init
            // runs in both cases before the card is queried.
            if (GlbVarible.CAService == null)
            {
                epCA = new com.obvolor.eportca.EPortCA();
                epCA.Init();
            }
            else
            {
                epCA = GlbVarible.CAService;
                epCA.Init();
            }
            com.obvolor.eportca.Result resultEsp;
            resultEsp = epCA.AchieveCALink(new String[] { "GETICCODE" });
            if (resultEsp.blnSucced)
            {
                return resultEsp.strInfo;
            }
            else
            {
                // The CA message is appended so the dialog shows why the card could not be read.
                throw new Exception("无法读取卡号！" + resultEsp.strInfo);
            }
        }

        /// <summary>
        /// 企业赋权
        /// </summary>
        /// <param name="ICCode"></param>
        /// <param name="ManualNo"></param>
        /// <returns></returns>
        public System.Collections.ArrayList getEmsAuth(String ICCode, String ManualNo)
        {
            com.obvolor.qpauth.ParaDown.ParaDownService paraDown = new com.obvolor.qpauth.ParaDown.ParaDownService(GlbVarible.ParaDownService);
            System.Collections.ArrayList returnCollection = new System.Collections.ArrayList(3);

            // Refreshes the communication service before the server address is chosen.
            m_objPara.SystemService.GetUtilityHandler().GetCommunicationManager().RefeshService();
            //自动获得服务器IP
            string IP;
            // The address comes from downloaded parameters when auto assignment is "true",
            // otherwise from the configured web service. If the result is blank, the system
            // default data IP is used.
            if (GlbVarible.AutoAssignPara == "true")
            {
                IP = paraDown.getParameter().validateIp;
            }
            else
            {
                IP = GlbVarible.WebService;
            }

            if (IP == null || IP.Trim() == "")
            {
                IP = m_objPara.SystemService.GetBusinessHandler().GetSystemOptionManager().DefaultDataIP;
            }

            try
            {
                // The password is verified before any certificate or signing call; its result is
                // not checked here.
                m_objPara.EPortCAService.Init();
                m_objPara.EPortCAService.AchieveCALink(new String[] { "VERIFYPASSWD", m_objPara.ICCardPassWord });

                com.obvolor.qpauth.DCAProxy.DCAProxyService service = new com.obvolor.qpauth.DCAProxy.DCAProxyService(IP);
                
                com.obvolor.qpauth.DCAProxy.EmsDataInfo authParam = new com.obvolor.qpauth.DCAProxy.EmsDataInfo();

                //获得请求发送数据
                authParam.downType = "1";
                authParam.tradeCode = "";
                // The 14-digit local timestamp is sent as questTime and is also part of the signed
                // text.
                authParam.questTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                authParam.gno = "";
                authParam.icCode = ICCode;
                authParam.certNo = "";
                authParam.manualNo = ManualNo;
                com.obvolor.eportca.Result certResult = m_objPara.EPortCAService.AchieveCALink(new String[] { "GETUNITINFOCERT" });
                if (certResult.blnSucced.Equals(true))
                {
                    authParam.certNo = certResult.strInfo;
                }
                else
                {
                    throw new Exception("获取证书号失败," + certResult.strInfo);
                }

                //CA加签
                string signData = "";

                // The signed text is the manual number and the timestamp joined by "||", matching
                // the manualNo and questTime fields sent alongside it.
                string signString = authParam.manualNo + "||" + authParam.questTime;
                com.obvolor.eportca.Result signResult = m_objPara.EPortCAService.AchieveCALink(new String[] { "SIGNDATA", "TRUE", m_objPara.ICCardPassWord, signString });
                if (signResult.blnSucced)
                {
                    signData = signResult.strInfo;
                }
                else
                {
                    throw new Exception("加签失败，" + signResult.strInfo);
                }

                authParam.signData = signData;


                byte[] retBytes;
                retBytes = service.getEmsDownLoadAuth(authParam.manualNo, authParam.downType, authParam.tradeCode, authParam.icCode, authParam.gno, authParam.questTime, authParam.certNo, authParam.signData);

                // The reply is gzip-compressed; it is unpacked as UTF-8 text. The full text is
                // kept in xmlInfo for error parsing.
                String retInfo = m_objPara.SystemService.GetUtilityHandler().GetCommunicationManager().UnGZipBytes(retBytes, "UTF-8");
                string xmlInfo = retInfo;
                retInfo = retInfo.Trim();
                // The opening tag is 21 characters long, so the offset skips past it. The end
                // index then keeps only the inner XML.
                int startIdx = retInfo.IndexOf("<GetAuthInfoResponse>");
                retInfo = retInfo.Substring(startIdx + 21);
                int endIdx = retInfo.IndexOf("</GetAuthInfoResponse>");
                retInfo = retInfo.Substring(0, endIdx);

                // An empty body means the server sent no rights data, so the ResultInfo text from
                // the whole reply becomes the error message.
                if (retInfo.Length == 0)
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // Clearing the resolver stops the parser from loading external resources named
                    // in the reply.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlInfo);
                    string errMsg = doc.DocumentElement.SelectSingleNode("//ResultInfo").InnerText;
                    throw new Exception(errMsg);
                }

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(retInfo);
                // Every child of each top-level node is appended whatever its name, because all
                // three switch branches add InnerText. Callers therefore depend on element order,
                // not element names.
                foreach (System.Xml.XmlNode authNode in xmlDoc.ChildNodes)
                {
                    foreach (System.Xml.XmlNode node in authNode.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "ManualNo":
                                returnCollection.Add(node.InnerText);
                                break;
                            case "AuthCode":
                                returnCollection.Add(node.InnerText);
                                break;
                            default:
                                returnCollection.Add(node.InnerText);
                                break;
                        }
                        
                    }
                }



                return returnCollection;
            }
            catch (Exception ee)
            {
                System.Windows.Forms.MessageBox.Show(ee.Message);
                // Errors are shown here and turned into null, so the caller does not show them a
                // second time.
                return null;
            }
            finally
            {
                // Runs on success and on failure, after the CA service was initialised in the try
                // block.
                m_objPara.EPortCAService.release();
            }
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so values fit inside quoted SQL literals: a'b becomes a''b.
            // Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Saves the fetched result to the local table, keyed by manual number.
        /// </summary>
        private void btnCopyToLocal_Click(object sender, EventArgs e)
        {
            if (txtEms_No.Text.Trim() == "")
            {
                MessageBox.Show("手册编号不可为空！");
                return;
            }
            if (txtTrade_Code.Text.Trim() == "")
            {
                MessageBox.Show("经营单位代码不可为空！");
                return;
            }
            try
            {
                //保存：手册编号、经营单位代码须与获取时相同
                if (txtEms_No.Text != strEms_No || txtTrade_Code.Text != strTrade_Code)
                {
                    MessageBox.Show("手册编号或经营单位代码已更改，请重新获取！");
                    return;
                }
                strEms_No = txtEms_No.Text;
                strTrade_Code = txtTrade_Code.Text;
                // The code is already three characters long after a successful fetch, so cutting
                // it again leaves it unchanged.
                strAuthCode = strAuthCode.Substring(0, 3);

                if (strEms_No != "")
                {
                    String sqlStr;
                    DataSet ds = updateDao.QryForCorpIcInfo();
                    // Chooses an insert when no local row has this manual number, otherwise an
                    // update of that row. synonym_code is taken from the global trade code, while
                    // trade_code comes from the text box.
                    if (ds.Tables[0].Select("ems_no='" + EscapeSql(strEms_No) + "'").Length == 0)
                    {
                        sqlStr = "insert into CorpIcInfo (biz_type,cop_ems_no,ems_no,synonym_code,trade_code,auth_code,all_operator,grant_type) values ('1','" + EscapeSql(this.txtCOP_EMS_NO.Text) +
                        "','" + EscapeSql(strEms_No) + "','" + EscapeSql(GlbVarible.TRADE_CODE) + "','" +
                        EscapeSql(strTrade_Code) + "','" + EscapeSql(strAuthCode) + "','0','1')";
                    }
                    else
                    {
                        sqlStr = "update CorpIcInfo set biz_type='1',cop_ems_no='" + EscapeSql(this.txtCOP_EMS_NO.Text) +
                        "',synonym_code='" + EscapeSql(GlbVarible.TRADE_CODE) + "',trade_code='" +
                        EscapeSql(strTrade_Code) + "',auth_code='" + EscapeSql(strAuthCode) + "',all_operator='0',grant_type='1'" +
                        " where ems_no='" + EscapeSql(strEms_No) + "'";
                    }

                    // A database error here reaches the catch below and is shown in place of the
                    // completion message.
                    updateDao.Update(sqlStr);
                    MessageBox.Show("完成同步！","确定");
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
        }
	}
	
}
