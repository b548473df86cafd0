namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 帐号注册：只由主窗体隐藏的“帐号注册”按钮打开；代码中没有说明注册的内容，只有关闭
	/// </summary>
	public class UserRegForm : BaseForm
	{
		private System.Windows.Forms.Button btnClose;

		public UserRegForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Esc triggers btnClose, which closes the dialog with DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(110, 40);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(70, 23);
			this.btnClose.Text = "关闭";
			this.ClientSize = new System.Drawing.Size(290, 80);
			this.Controls.Add(this.btnClose);
			this.CancelButton = this.btnClose;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserRegForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "帐号注册";
			this.ResumeLayout(false);
		}
	}
}
