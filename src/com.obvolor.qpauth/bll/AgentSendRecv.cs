using System;

namespace com.obvolor.qpauth.bll
{
	/// <summary>
	/// 委托关系授权信息的发送与回执
	/// </summary>
	public class AgentSendRecv
	{
		public void SendMessageByCardNo(string cardNo)
		{
			throw new NotImplementedException("发送尚未实现");
		}

		public void SendMessage(string copEmsNo)
		{
			throw new NotImplementedException("发送尚未实现");
		}

		public void SendMessage()
		{
			throw new NotImplementedException("发送尚未实现");
		}

		public void SendDelMessage(string copEmsNo)
		{
			throw new NotImplementedException("发送尚未实现");
		}

		public string GetReply()
		{
			throw new NotImplementedException("回执尚未实现");
		}
	}
}
