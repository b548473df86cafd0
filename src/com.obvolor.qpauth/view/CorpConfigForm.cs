/*
 * A dialog that edits the global trade code. It shows the current value, and on OK stores the
 * trimmed text into GlbVarible.TRADE_CODE, which agent messages and reply queries use, then closes
 * with OK.
 */
using System;
using System.Windows.Forms;
using com.obvolor.qpauth.bll;

namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 企业信息：报关行（被授权企业）的海关代码
	/// </summary>
	public class CorpConfigForm : BaseForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTRADE_CODE;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public CorpConfigForm()
		{
			this.InitializeComponent();
			this.txtTRADE_CODE.Text = GlbVarible.TRADE_CODE;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtTRADE_CODE = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(12, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 20);
			this.label1.Text = "报关行海关代码";
			this.txtTRADE_CODE.Location = new System.Drawing.Point(135, 17);
			this.txtTRADE_CODE.MaxLength = 10;
			this.txtTRADE_CODE.Name = "txtTRADE_CODE";
			this.txtTRADE_CODE.Size = new System.Drawing.Size(120, 21);
			this.btnOK.Location = new System.Drawing.Point(100, 55);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(70, 23);
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(185, 55);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(70, 23);
			this.btnCancel.Text = "取消";
			this.ClientSize = new System.Drawing.Size(275, 92);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtTRADE_CODE);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CorpConfigForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "企业信息";
			this.ResumeLayout(false);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Blank or whitespace-only input keeps the dialog open and the old code unchanged.
			if (this.txtTRADE_CODE.Text.Trim() == "")
			{
				MessageBox.Show("报关行海关代码不可为空！");
				return;
			}
			GlbVarible.TRADE_CODE = this.txtTRADE_CODE.Text.Trim();
			// Setting DialogResult closes a modal dialog; Cancel closes it without touching
			// TRADE_CODE.
			this.DialogResult = DialogResult.OK;
		}
	}
}
