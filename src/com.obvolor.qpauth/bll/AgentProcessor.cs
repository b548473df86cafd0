using System;
using System.Collections;
using System.Xml;
using com.obvolor.qpauth.dao;

namespace com.obvolor.qpauth.bll
{
	/// <summary>
	/// 委托关系下载
	/// </summary>
	public class AgentProcessor
	{
		/// <summary>
		/// 从服务下载委托给本报关行（GlbVarible.TRADE_CODE）的手册写入 CorpIcInfo；replace 为真时先清空本地手册。
		/// 服务没有手册或不可用时返回 false；写入本地数据库失败时抛出异常
		/// </summary>
		public bool DownAgentSetting(bool replace)
		{
			ArrayList sqls = new ArrayList();
			try
			{
				XmlDocument doc = new XmlDocument();
				// No resolver is set, so external DTDs or entities named in the service reply are
				// not fetched while parsing.
				doc.XmlResolver = null;
				doc.LoadXml(AgentSendRecv.GetService().getAgentEms(GlbVarible.TRADE_CODE));
				XmlNodeList manuals = doc.DocumentElement.SelectNodes("Manual");
				// This return comes before anything is queued, so replace never empties CorpIcInfo
				// when the service lists no manuals.
				if (manuals.Count == 0)
				{
					return false;
				}
				if (replace)
				{
					sqls.Add("DELETE FROM CorpIcInfo");
				}
				foreach (XmlElement manual in manuals)
				{
					string[] values = new string[] { manual.GetAttribute("biz_type"), manual.GetAttribute("trade_code"), manual.GetAttribute("cop_ems_no"), GlbVarible.TRADE_CODE, manual.GetAttribute("ems_no"), manual.GetAttribute("auth_code") };
					for (int i = 0; i < values.Length; i++)
					{
						values[i] = values[i].Replace("'", "''");
					}
					// Placeholders {1} and {2} are trade_code and cop_ems_no, so a manual already
					// stored under that pair is replaced, not duplicated.
					sqls.Add(string.Format("DELETE FROM CorpIcInfo WHERE trade_code = '{1}' AND cop_ems_no = '{2}'", values));
					sqls.Add(string.Format("INSERT INTO CorpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,auth_code,all_operator,grant_type) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','0','1')", values));
				}
			}
			catch (Exception)
			{
				return false;
			}
			// This runs outside the try, so database errors reach the caller instead of becoming
			// false.
			new UpdateDao(GlbVarible.dbConnstr).Update((string[])sqls.ToArray(typeof(string)), true);
			return true;
		}
	}
}
