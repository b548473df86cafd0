using System.Windows.Forms;

namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 委托关系授权管理窗体的基类
	/// </summary>
	public class BaseForm : Form
	{
	}
}
