/*
 * Sends agent authorization messages for one card, one manual, everything, or a manual deletion,
 * and fetches replies. Each send reads rows from the local database through UpdateDao, narrows
 * them to one manual where needed, and serializes them as DataSet XML. It then passes them to the
 * proxy service with the global trade code. A new service client is created for every call.
 */
using System;
using System.Data;
using com.obvolor.qpauth.dao;
using com.obvolor.qpauth.DCAProxy;
using com.obvolor.qpauth.ParaDown;

namespace com.obvolor.qpauth.bll
{
	/// <summary>
	/// 委托关系授权信息的发送与回执：发送调用者刚保存的授权记录，服务拒绝时抛出其原因
	/// </summary>
	public class AgentSendRecv
	{
		/// <summary>
		/// Constructing UpdateDao opens the database and runs the schema script, so creating an
		/// AgentSendRecv fails when the database cannot be opened.
		/// </summary>
		private UpdateDao updateDao = new UpdateDao(GlbVarible.dbConnstr);

		/// <summary>
		/// 服务地址：自动获取时取参数下载服务的 validateIp，否则取设置中的 WebService
		/// </summary>
		public static DCAProxyService GetService()
		{
			if (GlbVarible.AutoAssignPara == "true")
			{
				// In auto mode, every call makes an extra round trip to the parameter service
				// before the real request.
				return new DCAProxyService(new ParaDownService(GlbVarible.ParaDownService).getParameter().validateIp);
			}
			return new DCAProxyService(GlbVarible.WebService);
		}

		/// <summary>
		/// 发送一张操作员卡的授权
		/// </summary>
		public void SendMessageByCardNo(string cardNo)
		{
			this.Send("card", cardNo, this.updateDao.QryForOperIcInfo(cardNo).Tables[0]);
		}

		/// <summary>
		/// 发送一本手册的授权
		/// </summary>
		public void SendMessage(string copEmsNo)
		{
			// The whole OperIcInfo table is read and then filtered in memory by cop_ems_no,
			// because Query can filter only by card code.
			this.Send("manual", copEmsNo, Rows(this.updateDao.QryForOperIcInfo("").Tables[0], copEmsNo));
		}

		/// <summary>
		/// 发送全部授权
		/// </summary>
		public void SendMessage()
		{
			this.Send("all", "", this.updateDao.QryForOperIcInfo("").Tables[0]);
		}

		/// <summary>
		/// 发送一本手册的删除授权；服务接受后，本地这些卡对该手册的授权随之删除
		/// </summary>
		public void SendDelMessage(string copEmsNo)
		{
			DataTable rows = Rows(this.updateDao.QryForOperDelIcInfo("").Tables[0], copEmsNo);
			// The send runs first: if the service throws, the local rows stay, and deletion
			// happens only after a successful send.
			this.Send("delete", copEmsNo, rows);
			// One DELETE is built per row sent: two rows for manual M1 give statements for cards A
			// and B, run in one transaction. An empty row set gives an empty array and deletes
			// nothing.
			string[] sqls = new string[rows.Rows.Count];
			for (int i = 0; i < rows.Rows.Count; i++)
			{
				sqls[i] = "DELETE FROM OperIcInfo WHERE cop_ems_no = '" + copEmsNo.Replace("'", "''") + "' AND card_code = '" + rows.Rows[i]["card_code"].ToString().Replace("'", "''") + "'";
			}
			this.updateDao.Update(sqls, true);
		}

		/// <summary>
		/// 上次取回执以来服务的回执，没有时为空串
		/// </summary>
		public string GetReply()
		{
			return GetService().getReply(GlbVarible.TRADE_CODE);
		}

		private void Send(string msgType, string key, DataTable rows)
		{
			DataSet ds = new DataSet("Rows");
			// The table is copied because a DataTable can belong to only one DataSet. The DataSet
			// name "Rows" becomes the root element of the XML.
			ds.Tables.Add(rows.Copy());
			GetService().sendAgentMessage(msgType, GlbVarible.TRADE_CODE, key, ds.GetXml());
		}

		private static DataTable Rows(DataTable table, string copEmsNo)
		{
			DataTable rows = table.Clone();
			// Doubling quotes keeps a manual number such as O'1 as one literal inside the Select
			// filter expression.
			foreach (DataRow row in table.Select("cop_ems_no = '" + copEmsNo.Replace("'", "''") + "'"))
			{
				rows.ImportRow(row);
			}
			return rows;
		}
	}
}
