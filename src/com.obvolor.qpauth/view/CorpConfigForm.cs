namespace com.obvolor.qpauth.view
{
	public class CorpConfigForm : BaseForm
	{
	}
}
