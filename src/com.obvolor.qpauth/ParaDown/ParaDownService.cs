/*
 * Calls the parameter download SOAP service at a full caller-supplied URL and returns its
 * Parameter result. AgentSendRecv.GetService uses that result's validateIp field as the host for
 * the data centre proxy.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace com.obvolor.qpauth.ParaDown
{
	/// <summary>
	/// 参数下载服务（Web 引用）：取得 WebService 地址
	/// </summary>
	[WebServiceBinding(Name = "ParaDownServiceSoap", Namespace = "http://tempuri.org/ParaDown")]
	public class ParaDownService : SoapHttpClientProtocol
	{
		public ParaDownService(string url)
		{
			// Unlike DCAProxyService, the URL is used whole, so it must include the scheme and
			// path.
			this.Url = url;
		}

		[SoapDocumentMethod("http://tempuri.org/ParaDown/getParameter", RequestNamespace = "http://tempuri.org/ParaDown", ResponseNamespace = "http://tempuri.org/ParaDown")]
		public Parameter getParameter()
		{
			object[] results = this.Invoke("getParameter", new object[0]);
			return (Parameter)results[0];
		}
	}

	[XmlType(Namespace = "http://tempuri.org/ParaDown")]
	public class Parameter
	{
		/// <summary>
		/// A host, optionally with a port, passed unchanged into the DCAProxyService constructor.
		/// </summary>
		public string validateIp;
	}
}
