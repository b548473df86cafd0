namespace com.obvolor.qpauth.view
{
	/// <summary>
	/// 权限类型
	/// </summary>
	public enum GrantType
	{
		授权企业_0 = 0,
		被授权企业_1 = 1
	}
}
