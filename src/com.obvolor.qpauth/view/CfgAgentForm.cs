/*
 * Lets a user assign manual records (rows of the corporate IC table) to operator cards and store
 * the result in the OperIcInfo table. The constructor opens the data access object and reads the
 * corporate rows and the baseline card assignments. The Load handler then builds a tree of cards
 * with their assigned records, plus a checkable list of all records. Selecting a card checks its
 * records in the list, Apply replaces that card's child nodes with the checked rows, and the save
 * buttons compare the tree against the baseline to build INSERT and DELETE statements. The tree,
 * the three DataTables and the saved flag are shared state, and the node tags ("OperIc" on cards,
 * a DataRow on records) are what the handlers use to tell nodes apart.
 */
using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

using com.obvolor.qpauth.bll;
using com.obvolor.qpauth.dao;

namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// Window for assigning records to operator cards; all of its state lives in the tree, the
	/// fields below and the list's check marks.
	/// </summary>
	public class CfgAgentForm : BaseForm
	{
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TreeView m_tvCard;
		private System.Data.DataSet dataSet1;
		private System.Windows.Forms.Button m_btnClose;
		private System.Windows.Forms.Button m_btnSaveUp;
		private System.Windows.Forms.Button m_btnSaveNoUp;
		private System.Windows.Forms.Panel m_pnlEmsList;
		private System.Windows.Forms.Button m_btnApply;
		private System.Windows.Forms.Button m_btnAllSelect;
		private System.Windows.Forms.Button m_btnCancelAll;
		private System.Windows.Forms.ListView m_lvEmsList;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtCurOper;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Data access used for every query and for the final batch of statements; it is created in
		/// AtFirstLoad, before any handler can run.
		/// </summary>
		UpdateDao updateDao = null;
		AgentProcessor processor = null;

		/// <summary>
		/// Holds "OperIc" while the selection is a card or a record under a card, and "" otherwise;
		/// Apply refuses to run unless it is "OperIc".
		/// </summary>
		private string m_strCurNodeTag = "";
		/// <summary>
		/// Card code (node text) of the card the current selection belongs to. AfterSelect compares
		/// it to skip needless list reloads, and while it is "" the list shows no checks.
		/// </summary>
		private string m_strCurNodeText = "";
		/// <summary>
		/// Every record the list shows; the DataRow tags on the tree's record nodes are rows of
		/// this table.
		/// </summary>
		private DataTable m_dtCorpIcInfo = null;
		/// <summary>
		/// Baseline assignments that DoSaveToDb compares against. Matched rows are removed from it
		/// during a save, so afterwards it holds only the rows that were deleted.
		/// </summary>
		private DataTable m_dtOperIcInfo = null;
		/// <summary>
		/// Has the same columns as the baseline but no rows until a save collects the new
		/// assignments into it.
		/// </summary>
		private DataTable m_dtAddOperIcInfo = null;
		
		/// <summary>
		/// Set only after Update succeeds; once it is true, DoSaveToDb refuses to save again, and
		/// nothing in this form resets it.
		/// </summary>
		private bool m_bHasSave = false;//记录当前授权关系是否已经保存过

		public CfgAgentForm()
		{
			InitializeComponent();

			// Runs before the Load event, so m_dtCorpIcInfo and updateDao are ready when
			// LoadTreeData and LoadListViewData read them.
			AtFirstLoad();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here; the DataTables and the DAO are left to
			// the garbage collector.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// 加载操作员卡和授权关系树形节点
		/// </summary>
		private void LoadTreeData()
        {
            try {
                // The root created next stays at Nodes[0]; DoSaveToDb walks its children as the
                // list of cards.
                this.m_tvCard.Nodes.Clear();
                this.m_tvCard.Nodes.Add(new TreeNode("报关行操作员卡"));
                DataSet cardSet = this.updateDao.QryForIcCardInfo();

                for (int i = 0; i < cardSet.Tables[0].Rows.Count; i = i + 1) 
                {
                    DataRow cardRow = cardSet.Tables[0].Rows[i];

                    // Card node text is the card code; DoSaveToDb writes it as card_code and
                    // AfterSelect copies it into m_strCurNodeText.
                    TreeNode cardNode = new TreeNode(cardRow["card_code"].ToString());

                    cardNode.BackColor = Color.AliceBlue;
                    // The "OperIc" tag is how GetCardNode and AfterSelect recognise a card node.
                    cardNode.Tag = "OperIc";
                    this.m_tvCard.Nodes[0].Nodes.Add(cardNode);

                    // Assignments are fetched using the first column of the card row.
                    DataSet operSet = this.updateDao.QryForOperIcInfo(cardRow[0].ToString());

                    if ((operSet != null) && (null != operSet.Tables[0])) 
                    {
                        DataRow operRow;
                        TreeNode emsNode;

                        for (int j = 0; j < operSet.Tables[0].Rows.Count; j = j + 1)
                        {
                            operRow = operSet.Tables[0].Rows[j];
                            emsNode = new TreeNode(operRow["cop_ems_no"].ToString());

                            // Matches on four keys, e.g. biz_type 'A', trade_code 'T1', cop_ems_no
                            // 'E1', synonym_code 'S1'. All four must equal a corporate row for the
                            // record to appear.
                            string filterExpression = "biz_type = '" + operRow["biz_type"].ToString() + "' and trade_code = '" + operRow["trade_code"].ToString() + "' and cop_ems_no = '" + operRow["cop_ems_no"].ToString() + "' and synonym_code = '" + operRow["synonym_code"].ToString() + "'";
                            // An assignment with no matching corporate row gets no node. Because a
                            // save only keeps baseline rows that match tree nodes, such a row then
                            // receives a DELETE.
                            if (this.m_dtCorpIcInfo.Select(filterExpression).Length != 0) 
                            {
                                DataRow corpRow;
                                corpRow = this.m_dtCorpIcInfo.Select(filterExpression)[0];
                                // The tag is the corporate row, not the assignment row;
                                // GetEmsNodesDataTable and DoSaveToDb read their fields from it.
                                emsNode.Tag = corpRow;
                                cardNode.Nodes.Add(emsNode);
                            }
                        }
                    }
                }
                this.m_tvCard.ExpandAll();

            } catch (Exception exception) {
                // On an error the message is shown and the tree keeps whatever nodes were added
                // before the failure.
                MessageBox.Show(exception.Message);
            }
        }
		/// <summary>
		/// 初次运行时执行
		/// </summary>
		private void AtFirstLoad()
        {
            try 
            {
                if (this.processor != null) 
                {
                    this.processor = null;
                }
                // If either constructor throws, the catch below asks the user to reconfigure.
                this.processor = new AgentProcessor();
                this.updateDao = new UpdateDao(GlbVarible.dbConnstr);
            }
            catch 
            {
                MessageBox.Show("数据库连接或者WebService不可用，请重新配置！","警告",MessageBoxButtons.OK,MessageBoxIcon.Warning);

                // If the user confirms the settings dialog, the recursive call retries the whole
                // method. The outer call then still continues into the loading block below, so the
                // tables are read a second time.
                CfgParamForm cfgParamForm = new CfgParamForm();
                if (cfgParamForm.ShowDialog() == DialogResult.OK)
                {
                    this.processor = null;
                    this.AtFirstLoad();
                }
            }

            try 
            {
                DataSet localinfo_dataset = new DataSet();
                // The DAO fills the supplied DataSet, and its first table becomes the corporate
                // record list.
                this.updateDao.QryForCorpIcInfo(localinfo_dataset);

                this.m_dtCorpIcInfo = localinfo_dataset.Tables[0];
                // Called with an empty card code; its first table becomes the baseline
                // assignments.
                DataSet operSet = this.updateDao.QryForOperIcInfo("");

                this.m_dtOperIcInfo = operSet.Tables[0];
                // Clone copies the columns only, giving the pending-insert table the same schema
                // as the baseline.
                this.m_dtAddOperIcInfo = this.m_dtOperIcInfo.Clone();
                this.m_dtAddOperIcInfo.Rows.Clear();
            }
            catch (Exception exception) 
            {
                MessageBox.Show(exception.Message);
            }


        }
        private void LoadListViewData() 
        {
            // If the tables failed to load in AtFirstLoad, the list is left as it was.
            if (this.m_dtCorpIcInfo == null)
            {
                return;
            }
            this.m_lvEmsList.Items.Clear();
            // Reset here; it is set again only when a record of the current card matches.
            this.checkBox1.Checked = false;

            this.updateDao.QryForOperIcInfo(this.m_strCurNodeText);
            string[] items = new string[6];
            ListViewItem item = null;

            for (int i = 0; i < this.m_dtCorpIcInfo.Rows.Count; i++) 
            {
                DataRow row = this.m_dtCorpIcInfo.Rows[i];

                // The column order fixes the SubItems indexes Apply reads back: 0 is trade_code, 1
                // is cop_ems_no, 3 is biz_type.
                items[0] = row["trade_code"].ToString();
                items[1] = row["cop_ems_no"].ToString();
                items[2] = row["ems_no"].ToString();
                items[3] = row["biz_type"].ToString();
                items[4] = row["auth_code"].ToString();
                items[5] = row["ALL_OPERATOR"].ToString();

                item = new ListViewItem(items);
                item.Checked = false;

                DataTable emsNodesDataTable = null;

                // With no card selected, every row stays unchecked.
                if (this.m_strCurNodeText != "") 
                {
                    // Rebuilt from the card's child nodes for each list row, so it always reflects
                    // the tree, including edits made by Apply that are not yet saved.
                    emsNodesDataTable = this.GetEmsNodesDataTable();

                    DataRow[] rowArray = emsNodesDataTable.Select("trade_code ='" + row["trade_code"].ToString() + "' and synonym_code = '" + row["synonym_code"].ToString() + "' and cop_ems_no = '" + row["cop_ems_no"].ToString() + "' and biz_type = '" + row["biz_type"].ToString() + "'");

                    if (rowArray.Length > 0) 
                    {
                        item.Checked = true;

                        // Each matching row overwrites the checkbox, so the last match wins. For
                        // example, if rows with "1" and then "0" both match, the box ends up
                        // cleared.
                        if (rowArray[0]["ALL_OPERATOR"].ToString().Equals("1"))
                        {
                            this.checkBox1.Checked = true;
                        } 
                        else 
                        {
                            this.checkBox1.Checked = false;
                        }
                    }
                }

                this.m_lvEmsList.Items.Add(item);
            }
        }
        private void CfgAgentForm_Load(object sender, EventArgs e) 
        {
            // The tree comes first. Since no card is selected yet, the list loads with every row
            // unchecked.
            LoadTreeData();
            LoadListViewData();			

        }
        /// <summary>
        /// Returns the selected node if it is a card, or its parent if the selection is a record
        /// under a card; otherwise null. Callers first make sure a card context is selected.
        /// </summary>
        private TreeNode GetCardNode() 
        {
            if (this.m_tvCard.SelectedNode.Tag.ToString() == "OperIc") 
            {
                return this.m_tvCard.SelectedNode;
            }
            if (this.m_tvCard.SelectedNode.Parent.Tag.ToString() == "OperIc") 
            {
                return this.m_tvCard.SelectedNode.Parent;
            }
            return null;
        }
        private DataTable GetEmsNodesDataTable() 
        {
            TreeNode cardNode = this.GetCardNode();
            DataTable table = null;
            DataRow row = null;

            if ((cardNode != null) && (cardNode.Nodes != null)) 
            {
                // Clone gives the corporate columns. One row is copied per child record node, and
                // the result is null when there is no card.
                table = this.m_dtCorpIcInfo.Clone();

                for (int i = 0; i < cardNode.Nodes.Count; i++) 
                {
                    row = table.NewRow();
                    row["biz_type"] = ((DataRow)cardNode.Nodes[i].Tag)["biz_type"];
                    row["trade_code"] = ((DataRow)cardNode.Nodes[i].Tag)["trade_code"];
                    row["cop_ems_no"] = ((DataRow)cardNode.Nodes[i].Tag)["cop_ems_no"];
                    row["synonym_code"] = ((DataRow)cardNode.Nodes[i].Tag)["synonym_code"];
                    row["ems_no"] = ((DataRow)cardNode.Nodes[i].Tag)["ems_no"];
                    row["auth_code"] = ((DataRow)cardNode.Nodes[i].Tag)["auth_code"];
                    row["all_operator"] = ((DataRow)cardNode.Nodes[i].Tag)["all_operator"];
                    row["grant_type"] = ((DataRow)cardNode.Nodes[i].Tag)["grant_type"];
                    table.Rows.Add(row);
                }
            }
            return table;
        }
        /// <summary>
        /// 保存并发送按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSaveUp_Click(object sender, EventArgs e) 
        {
            // The wait cursor covers both the save and the send.
            Cursor.Current = Cursors.WaitCursor;

            //保存
            this.DoSaveToDb();

            //发送
            if (this.m_bHasSave)
            {
                this.SendMessage();
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// 发送
        /// </summary>
        private void SendMessage()
        {
            try 
            {
                //调用bll层，进行发送
                AgentSendRecv send = new AgentSendRecv(); 
   
                // Only a successful send increments the global counter. Failures are shown to the
                // user and not rethrown.
                send.SendMessage();
                MessageBox.Show("发送成功！","结果",MessageBoxButtons.OK,MessageBoxIcon.Information);
                GlbVarible.iCountSendToWebService++;
            } 
            catch (Exception exception) 
            {
                MessageBox.Show("发送失败:" + exception.Message,"结果",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 保存待发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSaveNoUp_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            //保存到数据
            this.DoSaveToDb();

            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnClose_Click(object sender, EventArgs e)
        {
            // Disposing the form closes it without saving anything still pending.
            this.Dispose();
        }

        /// <summary>
        /// 分配按钮：给操作员卡分配授权关系
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnApply_Click(object sender, EventArgs e) 
        {
            // Needs a selected node that belongs to a card; otherwise only the hint is shown.
            if ((this.m_tvCard.SelectedNode != null) && (this.m_strCurNodeTag == "OperIc")) 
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
                        // The record node text is the list's cop_ems_no column.
                        copEmsNos[i] = checkedItems[i].SubItems[1].Text;
                        emsNodes[i] = new TreeNode();
                        emsNodes[i].Text = copEmsNos[i];
                        // Looks up the corporate row by trade_code, cop_ems_no and biz_type only,
                        // and takes the first match as the node tag.
                        row = this.m_dtCorpIcInfo.Select("trade_code ='" + checkedItems[i].SubItems[0].Text + "' and cop_ems_no = '" + checkedItems[i].SubItems[1].Text + "' and biz_type = '" + checkedItems[i].SubItems[3].Text + "'")[0];
                        emsNodes[i].Tag = row;
                    }
                
                    TreeNode cardNode = this.GetCardNode();
                    if (cardNode != null) 
                    {
                        // Replaces the card's records completely, so anything unchecked in the
                        // list is dropped from this card.
                        cardNode.Nodes.Clear();
                        cardNode.Nodes.AddRange(emsNodes);
                        cardNode.ExpandAll();
                    }
                } 
                else 
                {
                    if ((this.m_tvCard.SelectedNode != null) && (this.m_strCurNodeTag == "OperIc"))
                    {
                        TreeNode cardNode = this.GetCardNode();
                        if (cardNode != null) 
                        {
                            // Applying with nothing checked clears the card's records before the
                            // hint appears.
                            cardNode.Nodes.Clear();
                        }
                    }
                    MessageBox.Show("请先选择手册","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
                }
                Cursor.Current = Cursors.Default;
            }
            else 
            {
                MessageBox.Show("请先选择操作员卡","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnAllSelect_Click(object sender, EventArgs e)
        {
            // Changes only the check marks; the tree is not touched until Apply.
            foreach(ListViewItem item in this.m_lvEmsList.Items)
            {
                item.Checked = true;

            }
        }
        /// <summary>
        /// 全不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnCancelAll_Click(object sender, EventArgs e)
        {
            foreach(ListViewItem item in this.m_lvEmsList.Items)
            {
                item.Checked = false;
            }

        }
        private void m_tvCard_AfterSelect(object sender, TreeViewEventArgs e) 
        {
            // The previous card is kept so the list reloads only when the selection moves to a
            // different card.
            string prevNodeText = this.m_strCurNodeText;

            if ((this.m_tvCard.SelectedNode.Tag != null) && (this.m_tvCard.SelectedNode.Tag.ToString() == "OperIc")) 
            {
                this.m_strCurNodeTag = "OperIc";
                this.m_strCurNodeText = this.m_tvCard.SelectedNode.Text;

                if (prevNodeText != this.m_strCurNodeText) 
                {
                    this.LoadListViewData();
                }
            } 
            else if ((this.m_tvCard.SelectedNode.Parent != null) && (this.m_tvCard.SelectedNode.Parent.Tag != null) && (this.m_tvCard.SelectedNode.Parent.Tag.ToString() == "OperIc")) 
            {
                this.m_strCurNodeTag = "OperIc";
                this.m_strCurNodeText = this.m_tvCard.SelectedNode.Parent.Text;

                if (prevNodeText != this.m_strCurNodeText) 
                {
                    this.LoadListViewData();
                }
            } 
            else 
            {
                // The root or any untagged node clears the card context, but the list keeps its
                // previous rows and checks.
                this.m_strCurNodeTag = "";
                this.m_strCurNodeText = "";
            }
            this.txtCurOper.Text = this.m_strCurNodeText;
        }

        private static string EscapeSql(object value)
        {
            // Doubles single quotes for SQL literals, e.g. a'b becomes a''b; a null value becomes
            // "".
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        private void DoSaveToDb()
        {
            //是否执行数据操作，由标志变量控制
            //如果执行，修改m_bHasSave
            if(this.m_bHasSave)
            {
                MessageBox.Show("已经保存!","结果",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;                    
            }            

            TreeNode nodeCard = null;
            TreeNode nodeAgent = null;
            // A snapshot so a failed save can restore the baseline that the loop below shrinks.
            DataTable savedOperIcInfo = this.m_dtOperIcInfo.Copy();
            if (this.m_tvCard.Nodes[0].Nodes!=null)
            {
                for(int i = 0; i < this.m_tvCard.Nodes[0].Nodes.Count; i++) 
                {
                    nodeCard = this.m_tvCard.Nodes[0].Nodes[i];

                    if (nodeCard.Nodes!= null)
                    {
                        DataRow corpRow = null;
                        DataRow drNewRow = null;
                      
                        for(int j = 0; j < nodeCard.Nodes.Count; j++) 
                        {
                            nodeAgent = nodeCard.Nodes[j];
                            if (nodeAgent.Tag != null) 
                            {
                                corpRow = (DataRow)nodeAgent.Tag;

                                // Compares each record node with the baseline, keyed on four
                                // fields plus the card code. A node with no baseline match becomes
                                // a pending insert, and a matched baseline row is removed so it
                                // will not be deleted.
                                if ((this.m_dtOperIcInfo.Select("biz_type = '" + corpRow["biz_type"].ToString() + "' and trade_code = '" + corpRow["trade_code"].ToString() + "' and cop_ems_no = '" + corpRow["cop_ems_no"].ToString() + "' and synonym_code = '" + corpRow["synonym_code"].ToString() + "' and card_code = '" + nodeCard.Text + "'")).Length == 0) 
                                {
                                    drNewRow = this.m_dtAddOperIcInfo.NewRow();

                                    drNewRow["biz_type"] = corpRow["biz_type"];
                                    drNewRow["trade_code"] = corpRow["trade_code"];
                                    drNewRow["cop_ems_no"] = corpRow["cop_ems_no"];
                                    drNewRow["synonym_code"] = corpRow["synonym_code"];
                                    drNewRow["ems_no"] = corpRow["ems_no"];
                                    drNewRow["auth_code"] = corpRow["auth_code"];
                                    drNewRow["card_code"] = nodeCard.Text;
 
                                    // The single checkbox value is written to every new row in
                                    // this save, whichever card the row belongs to.
                                    if (checkBox1.Checked.Equals(true))
                                    {
                                        drNewRow["ALL_OPERATOR"] = "1";
                                    }
                                    else
                                    {
                                        drNewRow["ALL_OPERATOR"] = "0";
                                    }
 
                                    this.m_dtAddOperIcInfo.Rows.Add(drNewRow);
                                } 
                                else 
                                {   //remove

                                    DataRow dr = this.m_dtOperIcInfo.Select("biz_type = '"
                                        +corpRow["biz_type"].ToString()+ "' and trade_code = '"+corpRow["trade_code"].ToString()
                                        +"' and cop_ems_no = '"+corpRow["cop_ems_no"].ToString()
                                        +"' and synonym_code = '"+corpRow["synonym_code"].ToString()+"'"
                                        +" and card_code = '"+nodeCard.Text+"'")[0];
                                    // Whatever stays in the baseline after the loop matched no
                                    // node and is turned into a DELETE below.
                                    this.m_dtOperIcInfo.Rows.Remove(dr);

                                }
                            }
                        }
                    }
                }
            }

            // INSERTs take the first addCount slots and DELETEs follow. For example, 2 adds and 1
            // leftover give sqls[0..1] as INSERT and sqls[2] as DELETE.
            string[] sqls = new string[this.m_dtAddOperIcInfo.Rows.Count + this.m_dtOperIcInfo.Rows.Count];

            int addCount = this.m_dtAddOperIcInfo.Rows.Count;
            DataRow operRow;

            for (int i = 0; i < this.m_dtAddOperIcInfo.Rows.Count; i++) 
            {
                operRow = this.m_dtAddOperIcInfo.Rows[i];
                // New rows are written with DEAL_FLAG '1'; the other values come from the tagged
                // corporate row.
                sqls[i] = "INSERT INTO OperIcInfo(biz_type, trade_code, cop_ems_no, ems_no, synonym_code, auth_code, card_code,DEAL_FLAG,ALL_OPERATOR) VALUES('" 
                        + EscapeSql(operRow["biz_type"]) + "','" + EscapeSql(operRow["trade_code"]) + "','" + EscapeSql(operRow["cop_ems_no"]) + "','" 
                        + EscapeSql(operRow["ems_no"]) + "','" + EscapeSql(operRow["synonym_code"]) + "','" + EscapeSql(operRow["auth_code"])
                        + "','" + EscapeSql(operRow["card_code"]) + "','1','"
                        + EscapeSql(operRow["ALL_OPERATOR"]) +"')";
            }           

            for (int i = 0; i < this.m_dtOperIcInfo.Rows.Count; i++) 
            {
                operRow = this.m_dtOperIcInfo.Rows[i];
                sqls[addCount+i] = "DELETE FROM OperIcInfo " + " WHERE biz_type = '" + EscapeSql(operRow["biz_type"]) 
                    + "' AND trade_code = '" + EscapeSql(operRow["trade_code"]) + "' AND cop_ems_no = '" + EscapeSql(operRow["cop_ems_no"]) 
                    + "' AND synonym_code = '" + EscapeSql(operRow["synonym_code"]) + "' AND card_code = '" + EscapeSql(operRow["card_code"]) + "'";
            }

            try 
            {
                // The flag is set only if Update returns without throwing.
                updateDao.Update(sqls, true);
                m_bHasSave = true;
                MessageBox.Show("保存成功!","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
            catch 
            {
                //未保存：恢复内存中的授权关系，以便重试
                this.m_dtOperIcInfo = savedOperIcInfo;
                // Clearing the pending inserts together with the restored baseline lets the next
                // save rebuild the difference from scratch.
                this.m_dtAddOperIcInfo.Rows.Clear();
                MessageBox.Show("保存失败!","结果",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }            
        }        

        private void m_rdbtnEms_CheckedChanged(object sender, EventArgs e)
        {
        
        }

        private void m_lvEmsList_SelectedIndexChanged(object sender, EventArgs e)
        {
        
        }

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.m_btnClose = new System.Windows.Forms.Button();
			this.m_btnSaveUp = new System.Windows.Forms.Button();
			this.m_btnSaveNoUp = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.m_tvCard = new System.Windows.Forms.TreeView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_pnlEmsList = new System.Windows.Forms.Panel();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtCurOper = new System.Windows.Forms.TextBox();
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
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.dataSet1 = new System.Data.DataSet();
			this.groupBox3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.m_pnlEmsList.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnClose
			// 
			this.m_btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnClose.Location = new System.Drawing.Point(756, -4);
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.Size = new System.Drawing.Size(85, 23);
			this.m_btnClose.TabIndex = 2;
			this.m_btnClose.Text = "退出";
			this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
			// 
			// m_btnSaveUp
			// 
			this.m_btnSaveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnSaveUp.Location = new System.Drawing.Point(580, -4);
			this.m_btnSaveUp.Name = "m_btnSaveUp";
			this.m_btnSaveUp.Size = new System.Drawing.Size(85, 23);
			this.m_btnSaveUp.TabIndex = 1;
			this.m_btnSaveUp.Text = "保存并发送";
			this.m_btnSaveUp.Click += new System.EventHandler(this.m_btnSaveUp_Click);
			// 
			// m_btnSaveNoUp
			// 
			this.m_btnSaveNoUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnSaveNoUp.Location = new System.Drawing.Point(668, -4);
			this.m_btnSaveNoUp.Name = "m_btnSaveNoUp";
			this.m_btnSaveNoUp.Size = new System.Drawing.Size(85, 23);
			this.m_btnSaveNoUp.TabIndex = 0;
			this.m_btnSaveNoUp.Text = "保存待发送";
			this.m_btnSaveNoUp.Click += new System.EventHandler(this.m_btnSaveNoUp_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.m_btnClose,
																					this.m_btnSaveUp,
																					this.m_btnSaveNoUp});
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox3.Location = new System.Drawing.Point(0, 490);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(868, 52);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			// 
			// m_tvCard
			// 
			this.m_tvCard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_tvCard.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.m_tvCard.HideSelection = false;
			this.m_tvCard.HotTracking = true;
			this.m_tvCard.ImageIndex = -1;
			this.m_tvCard.ItemHeight = 20;
			this.m_tvCard.Location = new System.Drawing.Point(4, 44);
			this.m_tvCard.Name = "m_tvCard";
			this.m_tvCard.SelectedImageIndex = -1;
			this.m_tvCard.Size = new System.Drawing.Size(330, 436);
			this.m_tvCard.TabIndex = 5;
			this.m_tvCard.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvCard_AfterSelect);
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.m_pnlEmsList,
																				 this.splitter1,
																				 this.panel2});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(868, 490);
			this.panel1.TabIndex = 8;
			// 
			// m_pnlEmsList
			// 
			this.m_pnlEmsList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_pnlEmsList.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.checkBox1,
																				   this.label3,
																				   this.txtCurOper,
																				   this.m_btnCancelAll,
																				   this.m_btnAllSelect,
																				   this.m_btnApply,
																				   this.label2,
																				   this.m_lvEmsList});
			this.m_pnlEmsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlEmsList.Location = new System.Drawing.Point(343, 0);
			this.m_pnlEmsList.Name = "m_pnlEmsList";
			this.m_pnlEmsList.Size = new System.Drawing.Size(525, 490);
			this.m_pnlEmsList.TabIndex = 8;
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(316, 304);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(172, 24);
			this.checkBox1.TabIndex = 18;
			this.checkBox1.Text = "是否授权报关行全部操作员";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 308);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 17);
			this.label3.TabIndex = 17;
			this.label3.Text = "当前选择的操作员卡为";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCurOper
			// 
			this.txtCurOper.BackColor = System.Drawing.SystemColors.Info;
			this.txtCurOper.Location = new System.Drawing.Point(136, 306);
			this.txtCurOper.Name = "txtCurOper";
			this.txtCurOper.ReadOnly = true;
			this.txtCurOper.Size = new System.Drawing.Size(172, 21);
			this.txtCurOper.TabIndex = 16;
			this.txtCurOper.Text = "";
			// 
			// m_btnCancelAll
			// 
			this.m_btnCancelAll.Location = new System.Drawing.Point(64, 264);
			this.m_btnCancelAll.Name = "m_btnCancelAll";
			this.m_btnCancelAll.Size = new System.Drawing.Size(50, 23);
			this.m_btnCancelAll.TabIndex = 15;
			this.m_btnCancelAll.Text = "全不选";
			this.m_btnCancelAll.Click += new System.EventHandler(this.m_btnCancelAll_Click);
			// 
			// m_btnAllSelect
			// 
			this.m_btnAllSelect.Location = new System.Drawing.Point(8, 264);
			this.m_btnAllSelect.Name = "m_btnAllSelect";
			this.m_btnAllSelect.Size = new System.Drawing.Size(50, 23);
			this.m_btnAllSelect.TabIndex = 14;
			this.m_btnAllSelect.Text = "全选";
			this.m_btnAllSelect.Click += new System.EventHandler(this.m_btnAllSelect_Click);
			// 
			// m_btnApply
			// 
			this.m_btnApply.Location = new System.Drawing.Point(120, 264);
			this.m_btnApply.Name = "m_btnApply";
			this.m_btnApply.Size = new System.Drawing.Size(188, 23);
			this.m_btnApply.TabIndex = 13;
			this.m_btnApply.Text = "分配给当前选择的操作员卡(&A)";
			this.m_btnApply.Click += new System.EventHandler(this.m_btnApply_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(91, 17);
			this.label2.TabIndex = 12;
			this.label2.Text = "可选手册号列表";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_lvEmsList
			// 
			this.m_lvEmsList.CheckBoxes = true;
			this.m_lvEmsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1,
																						  this.columnHeader2,
																						  this.columnHeader5,
																						  this.columnHeader3,
																						  this.columnHeader4,
																						  this.columnHeader6,
                                                                                          this.columnHeader7
                                                                                                           });

			this.m_lvEmsList.FullRowSelect = true;
			this.m_lvEmsList.GridLines = true;
			this.m_lvEmsList.Location = new System.Drawing.Point(4, 44);
			this.m_lvEmsList.MultiSelect = false;
			this.m_lvEmsList.Name = "m_lvEmsList";
			this.m_lvEmsList.Size = new System.Drawing.Size(488, 212);
			this.m_lvEmsList.TabIndex = 11;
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
			this.columnHeader6.Width = 100;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Control;
			this.splitter1.Location = new System.Drawing.Point(340, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 490);
			this.splitter1.TabIndex = 7;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label1,
																				 this.m_tvCard});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(340, 490);
			this.panel2.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(166, 17);
			this.label1.TabIndex = 6;
			this.label1.Text = "各操作员卡所拥有手册号列表";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("zh-CN");
			// 
			// CfgAgentForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(868, 542);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.groupBox3});
			this.Name = "CfgAgentForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "分配委托关系";
			this.Load += new System.EventHandler(this.CfgAgentForm_Load);
			this.groupBox3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.m_pnlEmsList.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
