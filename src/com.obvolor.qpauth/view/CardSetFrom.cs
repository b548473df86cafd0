/*
 * A dialog for keeping the list of operator card codes. It loads codes from IcCardInfo into a list
 * box in sorted order, inserts a trimmed new code, and deletes the selected code. The list is
 * reloaded after each successful change.
 */
using System;
using System.Data;
using System.Windows.Forms;
using com.obvolor.qpauth.bll;
using com.obvolor.qpauth.dao;

namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 卡号设置：报关行操作员卡的列表、添加与删除
	/// </summary>
	public class CardSetFrom : BaseForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCardCode;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ListBox lbxCard;
		private UpdateDao updateDao = null;

		public CardSetFrom()
		{
			this.InitializeComponent();
			// The DAO must exist before LoadCards, which reads through it.
			this.updateDao = new UpdateDao(GlbVarible.dbConnstr);
			this.LoadCards();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtCardCode = new System.Windows.Forms.TextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lbxCard = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 20);
			this.label1.Text = "操作员卡号";
			this.txtCardCode.Location = new System.Drawing.Point(95, 12);
			this.txtCardCode.MaxLength = 20;
			this.txtCardCode.Name = "txtCardCode";
			this.txtCardCode.Size = new System.Drawing.Size(150, 21);
			this.btnAdd.Location = new System.Drawing.Point(255, 11);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(70, 23);
			this.btnAdd.Text = "添加";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.lbxCard.Location = new System.Drawing.Point(12, 45);
			this.lbxCard.Name = "lbxCard";
			this.lbxCard.Size = new System.Drawing.Size(233, 200);
			this.btnDel.Location = new System.Drawing.Point(255, 45);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(70, 23);
			this.btnDel.Text = "删除";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(255, 222);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(70, 23);
			this.btnClose.Text = "关闭";
			this.ClientSize = new System.Drawing.Size(340, 260);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtCardCode);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lbxCard);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnClose);
			this.CancelButton = this.btnClose;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CardSetFrom";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "卡号设置";
			this.ResumeLayout(false);
		}

		private void LoadCards()
		{
			this.lbxCard.Items.Clear();
			foreach (DataRow row in this.updateDao.QryForIcCardInfo().Tables[0].Rows)
			{
				this.lbxCard.Items.Add(row["card_code"].ToString());
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			string cardCode = this.txtCardCode.Text.Trim();
			if (cardCode == "")
			{
				MessageBox.Show("操作员卡号不可为空！");
				return;
			}
			try
			{
				// Every exception from the insert is shown as the duplicate-code message, and the
				// text box keeps its content.
				this.updateDao.Update("INSERT INTO IcCardInfo(card_code) VALUES('" + cardCode.Replace("'", "''") + "')");
			}
			catch
			{
				MessageBox.Show("添加失败，该卡号已经存在！", "结果", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			this.txtCardCode.Text = "";
			// The box is cleared and the list reloaded only after a successful insert, so a failed
			// entry stays editable.
			this.LoadCards();
		}

		private void btnDel_Click(object sender, EventArgs e)
		{
			if (this.lbxCard.SelectedItem == null)
			{
				MessageBox.Show("请选择要删除的卡号！");
				return;
			}
			// The list item text is the stored card_code, so it matches the row exactly.
			this.updateDao.Update("DELETE FROM IcCardInfo WHERE card_code = '" + this.lbxCard.SelectedItem.ToString().Replace("'", "''") + "'");
			this.LoadCards();
		}
	}
}
