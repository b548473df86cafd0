using System;

namespace com.obvolor.qpauth.ParaDown
{
	public class ParaDownService
	{
		public ParaDownService(string url)
		{
		}

		public Parameter getParameter()
		{
			throw new NotImplementedException("ParaDown 尚未实现");
		}
	}

	public class Parameter
	{
		public string validateIp;
	}
}
