using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.obvolor.eportca;
using com.obvolor.eportca.interfacedefination;

namespace com.obvolor.qpauth.bll
{
	/// <summary>
	/// 全局变量：运行目录、IC卡服务、以及运行目录下配置文件 QPAuth.ini 中的设置
	/// </summary>
	public class GlbVarible
	{
		public const string SettingsFile = "QPAuth.ini";

		public static IEPortCA CAService = null;
		public static string strLocalRunDir = "";
		public static string CardPwd = "";
		public static string CurrentUser = "";
		public static int iCountSendToWebService = 0;

		/// <summary>
		/// 当前IC卡是否企业法人卡
		/// </summary>
		public static bool IsPrivCard
		{
			get
			{
				// A set CAService is reused, otherwise a new EPortCA is made. Either way Init and
				// release bracket this one query, so every read of the property opens and closes
				// the card link, even on the shared instance.
				IEPortCA ca = CAService == null ? new EPortCA() : CAService;
				ca.Init();
				try
				{
					Result result = ca.AchieveCALink(new string[] { "ISPRIVCARD" });
					return result.blnSucced && result.strInfo == "1";
				}
				finally
				{
					ca.release();
				}
			}
		}

		/// <summary>
		/// 本地数据库文件（相对路径在运行目录下）
		/// </summary>
		public static string Database
		{
			get { return ReadSetting("Database"); }
			set { WriteSetting("Database", value); }
		}

		public static string dbConnstr
		{
			// Path.Combine keeps an absolute Database path unchanged and joins a relative one to
			// the run directory. For example, run dir C:\qp and "qp.db" give "Data
			// Source=C:\qp\qp.db;Version=3;".
			get { return "Data Source=" + Path.Combine(strLocalRunDir, Database) + ";Version=3;"; }
		}

		/// <summary>
		/// 报关行（被授权企业）海关代码
		/// </summary>
		public static string TRADE_CODE
		{
			get { return ReadSetting("TRADE_CODE"); }
			set { WriteSetting("TRADE_CODE", value); }
		}

		public static string ParaDownService
		{
			get { return ReadSetting("ParaDownService"); }
			set { WriteSetting("ParaDownService", value); }
		}

		public static string AutoAssignPara
		{
			get { return ReadSetting("AutoAssignPara"); }
			set { WriteSetting("AutoAssignPara", value); }
		}

		public static string WebService
		{
			get { return ReadSetting("WebService"); }
			set { WriteSetting("WebService", value); }
		}

		private static string SettingsPath
		{
			get { return Path.Combine(strLocalRunDir, SettingsFile); }
		}

		private static List<string> ReadLines()
		{
			// The file is read again on every setting access. A missing file reads as no settings.
			return File.Exists(SettingsPath) ? new List<string>(File.ReadAllLines(SettingsPath, Encoding.UTF8)) : new List<string>();
		}

		/// <summary>
		/// The first line starting with "key=" wins. Matching is case-sensitive and allows no space
		/// before '='. A missing key yields "".
		/// </summary>
		private static string ReadSetting(string key)
		{
			foreach (string line in ReadLines())
			{
				if (line.StartsWith(key + "="))
				{
					return line.Substring(key.Length + 1).Trim();
				}
			}
			return "";
		}

		/// <summary>
		/// This rewrites the whole file. The first matching line is replaced, otherwise the pair is
		/// appended. The file is created if absent.
		/// </summary>
		private static void WriteSetting(string key, string value)
		{
			List<string> lines = ReadLines();
			int index = lines.FindIndex(delegate(string line) { return line.StartsWith(key + "="); });
			if (index == -1)
			{
				lines.Add(key + "=" + value);
			}
			else
			{
				lines[index] = key + "=" + value;
			}
			File.WriteAllLines(SettingsPath, lines.ToArray(), Encoding.UTF8);
		}
	}
}
