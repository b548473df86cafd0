using System;

namespace com.obvolor.qpauth.DCAProxy
{
	public class DCAProxyService
	{
		public DCAProxyService(string ip)
		{
		}

		public byte[] getEmsDownLoadAuth(string manualNo, string downType, string tradeCode, string icCode, string gno, string questTime, string certNo, string signData)
		{
			throw new NotImplementedException("DCAProxy 尚未实现");
		}
	}

	public class EmsDataInfo
	{
		public string downType;
		public string tradeCode;
		public string questTime;
		public string gno;
		public string icCode;
		public string certNo;
		public string manualNo;
		public string signData;
	}
}
