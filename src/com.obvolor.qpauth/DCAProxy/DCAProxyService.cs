/*
 * Wraps the data centre proxy SOAP endpoint as a client. The constructor builds the endpoint
 * address from a host string. Each method packs its arguments in order into an object array, sends
 * them through SoapHttpClientProtocol.Invoke, and casts the first result element to its return
 * type. EmsDataInfo carries the same eight values as the manual authorization query.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace com.obvolor.qpauth.DCAProxy
{
	/// <summary>
	/// 电子口岸数据中心代理服务（Web 引用）：手册授权查询、委托关系授权报文的发送、回执与下载
	/// </summary>
	[WebServiceBinding(Name = "DCAProxyServiceSoap", Namespace = "http://tempuri.org/DCAProxy")]
	public class DCAProxyService : SoapHttpClientProtocol
	{
		public DCAProxyService(string ip)
		{
			this.Url = "http://" + ip + "/DCAProxy";
		}

		[SoapDocumentMethod("http://tempuri.org/DCAProxy/getEmsDownLoadAuth", RequestNamespace = "http://tempuri.org/DCAProxy", ResponseNamespace = "http://tempuri.org/DCAProxy")]
		[return: XmlElement(DataType = "base64Binary")]
		public byte[] getEmsDownLoadAuth(string manualNo, string downType, string tradeCode, string icCode, string gno, string questTime, string certNo, string signData)
		{
			// Invoke matches the array to this method's parameters by position, so the order here
			// must follow the parameter list.
			object[] results = this.Invoke("getEmsDownLoadAuth", new object[] { manualNo, downType, tradeCode, icCode, gno, questTime, certNo, signData });
			// The response arrives as base64 text and is returned already decoded to bytes, as the
			// XmlElement return attribute declares.
			return (byte[])results[0];
		}

		/// <summary>
		/// 发送委托关系授权报文：msgType 为 card（一张卡）、manual（一本手册）、all（全部）、delete（删除）
		/// </summary>
		[SoapDocumentMethod("http://tempuri.org/DCAProxy/sendAgentMessage", RequestNamespace = "http://tempuri.org/DCAProxy", ResponseNamespace = "http://tempuri.org/DCAProxy")]
		public void sendAgentMessage(string msgType, string agentCode, string key, string rows)
		{
			// No result is read, so the caller learns of a rejection only through the
			// SoapException that Invoke throws on a SOAP fault.
			this.Invoke("sendAgentMessage", new object[] { msgType, agentCode, key, rows });
		}

		[SoapDocumentMethod("http://tempuri.org/DCAProxy/getReply", RequestNamespace = "http://tempuri.org/DCAProxy", ResponseNamespace = "http://tempuri.org/DCAProxy")]
		public string getReply(string agentCode)
		{
			object[] results = this.Invoke("getReply", new object[] { agentCode });
			return (string)results[0];
		}

		/// <summary>
		/// 下载委托给该报关行的手册
		/// </summary>
		[SoapDocumentMethod("http://tempuri.org/DCAProxy/getAgentEms", RequestNamespace = "http://tempuri.org/DCAProxy", ResponseNamespace = "http://tempuri.org/DCAProxy")]
		public string getAgentEms(string agentCode)
		{
			object[] results = this.Invoke("getAgentEms", new object[] { agentCode });
			return (string)results[0];
		}
	}

	/// <summary>
	/// Holds the eight values that getEmsDownLoadAuth takes as parameters, as public fields with no
	/// behaviour of their own.
	/// </summary>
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
