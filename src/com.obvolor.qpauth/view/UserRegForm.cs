namespace com.obvolor.qpauth.view
{
	public class UserRegForm : BaseForm
	{
	}
}
