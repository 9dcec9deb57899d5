// 替代品（stand-in）：Mono 没有 OLE DB，这里以 Mono.Data.Sqlite 代替 System.Data.OleDb 中程序用到的成员。
// Provider=SQLOLEDB...：SQL Server 的替代，Data Source 须为本机（localhost、127.0.0.1、.、(local) 或本机名，
// “,端口”忽略），否则 Open 如连不上服务器一样出错；数据库为文件 $STUBS_DATA/<Initial Catalog>.db。
// Provider=Microsoft.Jet.OLEDB.4.0：Data Source 即数据库文件。文件不存在时出错，不新建数据库。
// SQL 只改写 select top N ... 为 select ... limit N；? 参数原样交给 Mono.Data.Sqlite（按顺序绑定无名参数）。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		public string ConnectionString;
		internal SqliteConnection Inner;

		public ConnectionState State
		{
			get
			{
				return Inner == null ? ConnectionState.Closed : Inner.State;
			}
		}

		/// <summary>
		/// A second Open on an open connection replaces Inner without closing it, whereas
		/// OleDbConnection throws InvalidOperationException in that case.
		/// </summary>
		public void Open()
		{
			Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string part in (ConnectionString ?? "").Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0)
				{
					keys[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim().Trim('"');
				}
			}
			string provider, source, file;
			keys.TryGetValue("Provider", out provider);
			keys.TryGetValue("Data Source", out source);
			if ((provider ?? "").StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
			{
				string catalog;
				keys.TryGetValue("Initial Catalog", out catalog);
				if (!IsThisMachine((source ?? "").Split(',')[0].Trim()))
				{
					throw new InvalidOperationException("[DBNETLIB][ConnectionOpen (Connect()).]SQL Server 不存在或访问被拒绝。");
				}
				string folder = Environment.GetEnvironmentVariable("STUBS_DATA");
				file = Path.Combine(string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder, (catalog ?? "") + ".db");
			}
			else if ((provider ?? "").StartsWith("Microsoft.Jet.OLEDB", StringComparison.OrdinalIgnoreCase))
			{
				file = (source ?? "").Replace('\\', '/');
			}
			else
			{
				throw new InvalidOperationException("未指定 OLE DB 提供程序：" + provider);
			}
			if (!File.Exists(file))
			{
				throw new InvalidOperationException("无法打开数据库“" + file + "”。");
			}
			Inner = new SqliteConnection("Data Source=" + file + ";Version=3;");
			Inner.Open();
		}

		private static bool IsThisMachine(string server)
		{
			foreach (string name in new string[] { "localhost", "127.0.0.1", ".", "(local)", Environment.MachineName, Dns.GetHostName() })
			{
				if (string.Equals(server, name, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		public void Close()
		{
			if (Inner != null)
			{
				Inner.Close();
				Inner = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}

	public class OleDbParameterCollection
	{
		internal SqliteCommand Inner;

		// OLE DB 按位置绑定参数，名称不起作用，所以以无名参数交给 ?
		public void AddWithValue(string name, object value)
		{
			SqliteParameter parameter = Inner.CreateParameter();
			parameter.Value = value;
			Inner.Parameters.Add(parameter);
		}
	}

	public class OleDbCommand : IDisposable
	{
		internal SqliteCommand Inner;
		public OleDbParameterCollection Parameters = new OleDbParameterCollection();

		public OleDbCommand(string sql, OleDbConnection cnn)
		{
			Match top = Regex.Match(sql, @"^(\s*select\s+)top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (top.Success)
			{
				sql = top.Groups[1].Value + top.Groups[3].Value + " limit " + top.Groups[2].Value;
			}
			// The command takes cnn.Inner at construction, so it must be created after Open; the
			// real OleDbCommand accepts a closed or null connection and binds at execution.
			Inner = new SqliteCommand(sql, cnn.Inner);
			Parameters.Inner = Inner;
		}

		public int ExecuteNonQuery()
		{
			return Inner.ExecuteNonQuery();
		}

		public void Dispose()
		{
			Inner.Dispose();
		}
	}

	public class OleDbDataAdapter : IDisposable
	{
		public OleDbCommand SelectCommand;

		public OleDbDataAdapter(OleDbCommand command)
		{
			SelectCommand = command;
		}

		public OleDbDataAdapter(string sql, OleDbConnection cnn) : this(new OleDbCommand(sql, cnn))
		{
		}

		public int Fill(DataSet dataSet)
		{
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(SelectCommand.Inner))
			{
				return adapter.Fill(dataSet);
			}
		}

		public void Dispose()
		{
		}
	}
}
