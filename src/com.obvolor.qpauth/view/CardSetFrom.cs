namespace com.obvolor.qpauth.view
{
	public class CardSetFrom : BaseForm
	{
	}
}
