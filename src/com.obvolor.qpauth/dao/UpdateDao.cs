/*
 * Wraps the local SQLite database. The constructor runs an embedded schema script. Queries fill
 * DataSets through a data adapter with an optional card_code filter, and updates run lists of
 * statements with or without a transaction. Each call opens its own connection and disposes it
 * before returning.
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace com.obvolor.qpauth.dao
{
	/// <summary>
	/// 本地数据库（SQLite）的查询与更新
	/// </summary>
	public class UpdateDao
	{
		private string connstr;

		/// <summary>
		/// 打开数据库，新数据库建表；无法打开时抛出异常
		/// </summary>
		public UpdateDao(string connstr)
		{
			this.connstr = connstr;
			string schema;
			// The embedded script is read whole and run as a single command on every construction,
			// including against an existing database. If the resource is missing, the StreamReader
			// constructor throws.
			using (StreamReader reader = new StreamReader(typeof(UpdateDao).Assembly.GetManifestResourceStream("QPAuth.sql")))
			{
				schema = reader.ReadToEnd();
			}
			this.Update(schema);
		}

		/// <summary>
		/// 手册信息填入 ds 的 corpIcInfo 表：逐列逐行添加，使已绑定该表的控件（Mono 的 DataGrid）得到通知
		/// </summary>
		public DataSet QryForCorpIcInfo(DataSet ds)
		{
			DataTable filled = this.Query(new DataSet(), "corpIcInfo", "SELECT * FROM CorpIcInfo", "").Tables[0];
			// An existing corpIcInfo table is reused so that bound controls keep their reference.
			// Columns it lacks are added by name and type, and its existing columns stay as they
			// are.
			DataTable table = ds.Tables.Contains("corpIcInfo") ? ds.Tables["corpIcInfo"] : ds.Tables.Add("corpIcInfo");
			foreach (DataColumn column in filled.Columns)
			{
				if (!table.Columns.Contains(column.ColumnName))
				{
					table.Columns.Add(column.ColumnName, column.DataType);
				}
			}
			// Mono 的 DataGrid 在窗体显示前收到空表的第一行时不建行：先放一个空行（暂不检查约束），导入后再移去
			bool enforce = ds.EnforceConstraints;
			ds.EnforceConstraints = false;
			DataRow first = table.NewRow();
			table.Rows.Add(first);
			foreach (DataRow row in filled.Rows)
			{
				table.ImportRow(row);
			}
			table.Rows.Remove(first);
			// Restoring the caller's setting re-checks constraints over the imported rows, which
			// can throw ConstraintException.
			ds.EnforceConstraints = enforce;
			return ds;
		}

		public DataSet QryForCorpIcInfo()
		{
			return this.QryForCorpIcInfo(new DataSet());
		}

		/// <summary>
		/// 操作员卡的授权关系，cardCode 为空时取全部
		/// </summary>
		public DataSet QryForOperIcInfo(string cardCode)
		{
			// An empty cardCode adds no WHERE clause, so every row is returned.
			return this.Query(new DataSet(), "OperIcInfo", "SELECT * FROM OperIcInfo", cardCode);
		}

		public DataSet QryForOperIcInfo()
		{
			return this.QryForOperIcInfo("");
		}

		public DataSet QryForOperDelIcInfo(string cardCode)
		{
			return this.Query(new DataSet(), "OperDelIcInfo", "SELECT * FROM OperDelIcInfo", cardCode);
		}

		public DataSet QryForOperDelIcInfo()
		{
			return this.QryForOperDelIcInfo("");
		}

		public DataSet QryForIcCardInfo()
		{
			return this.Query(new DataSet(), "IcCardInfo", "SELECT card_code FROM IcCardInfo ORDER BY card_code", "");
		}

		/// <summary>
		/// 执行一组语句；inTransaction 为真时全部成功或全部不执行
		/// </summary>
		public void Update(string[] sqls, bool inTransaction)
		{
			using (SqliteConnection conn = this.Open())
			{
				// Without a transaction, each statement commits on its own, so a failure midway
				// leaves the earlier statements applied.
				SqliteTransaction trans = inTransaction ? conn.BeginTransaction() : null;
				foreach (string sql in sqls)
				{
					using (SqliteCommand cmd = new SqliteCommand(sql, conn, trans))
					{
						cmd.ExecuteNonQuery();
					}
				}
				if (trans != null)
				{
					// If any statement throws, Commit is skipped and disposing the connection
					// discards the open transaction.
					trans.Commit();
				}
			}
		}

		public void Update(string sql)
		{
			this.Update(new string[] { sql }, false);
		}

		private DataSet Query(DataSet ds, string tableName, string sql, string cardCode)
		{
			using (SqliteConnection conn = this.Open())
			using (SqliteCommand cmd = new SqliteCommand(sql, conn))
			{
				if (cardCode != "")
				{
					// The filter is appended to the base query, so the SQL passed in must not
					// already contain a WHERE clause.
					cmd.CommandText += " WHERE card_code = @card_code";
					cmd.Parameters.AddWithValue("@card_code", cardCode);
				}
				// The command's connection is already open here; Fill creates or fills the table
				// named tableName.
				new SqliteDataAdapter(cmd).Fill(ds, tableName);
			}
			return ds;
		}

		private SqliteConnection Open()
		{
			SqliteConnection conn = new SqliteConnection(this.connstr);
			conn.Open();
			return conn;
		}
	}
}
