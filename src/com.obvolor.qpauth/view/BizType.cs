/*
 * Business types; each name ends in its own numeric value.
 */
namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 业务类型
	/// </summary>
	public enum BizType
	{
		电子账册_0 = 0,
		电子化手册_1 = 1,
		纸质手册_2 = 2,
		深加工结转_3 = 3,
		报关单_4 = 4,
		外发加工_5 = 5
	}
}
