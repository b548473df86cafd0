using System;

namespace com.obvolor.qpauth.bll
{
	/// <summary>
	/// 委托关系下载
	/// </summary>
	public class AgentProcessor
	{
		public bool DownAgentSetting(bool overwrite)
		{
			throw new NotImplementedException("下载委托关系尚未实现");
		}
	}
}
