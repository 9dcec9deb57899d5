/*
 * Holds one database's connection settings and its mail and SMS queue counts. SetConStr builds an
 * OLE DB string from conntype and the fields and passes it to DbOper, so it must run after the
 * fields are set and before any query. gettopid then counts mailmsg and mainmsg rows by status, 0
 * for unsent and 1 for sent, with mainmsg limited to outgoing ('O') rows.
 */
using System;
using System.Data;

namespace Spy
{
	/// <summary>
	/// 业务信息：一个业务数据库（或监控数据库本身）的连接和它的短信、邮件队列数量。
	/// </summary>
	public class class_info
	{
		public string conntype;	// 连接类型（"MS SQL Server"或"Microsoft Access"）
		public string svrname;	// 服务器名
		public string dbname;	// 数据库名（Access为文件名）
		public string user;		// 用户名
		public string pwd;		// 密码
		public bool sendmail;	// 是否发送邮件
		public bool sendsm;		// 是否发送短信
		public DBOperate DbOper;	// 数据操作类
		public string connstr;	// OLE DB连接字符串
		public int mail_unsent;	// 未发邮件数
		public int mail_sent;	// 已发邮件数
		public int sms_unsent;	// 未发短信数
		public int sms_sent;	// 已发短信数

		//构造函数
		public class_info()
		{
			conntype = "";
			svrname = "";
			dbname = "";
			user = "";
			pwd = "";
			DbOper = new DBOperate();
			connstr = "";
		}

		//生成连接字符串（与wf_init中的监控数据库连接相同）
		public void SetConStr()
		{
			// Any conntype other than the two known names leaves the string empty.
			connstr = "";
			if (conntype == "MS SQL Server")
			{
				connstr = "Provider=SQLOLEDB.1;Persist Security Info=False;User ID="+user+";Initial Catalog="+dbname+";Password="+pwd+";Data Source="+svrname+";Use Procedure for Prepare=1;Auto Translate=True;Packet Size=4096;Workstation ID="+svrname+";Use Encryption for Data=false;Tag with column collation when possible=False";
			}
			if (conntype == "Microsoft Access")
			{
				// For Access the database name is used as the file path in Data Source, and
				// svrname is not used.
				connstr = "Provider=Microsoft.Jet.OLEDB.4.0;User ID="+user+";Data Source="+dbname+";Password="+pwd+";Mode=Share Deny None;Extended Properties=\"\";Jet OLEDB:System database=\"\";Jet OLEDB:Registry Path=\"\";Jet OLEDB:Engine Type=5;Jet OLEDB:Database Locking Mode=1;Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Global Bulk Transactions=1;Jet OLEDB:Create System Database=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:SFP=False";
			}
			DbOper.mcnStr = connstr;
		}

		//读取未发、已发的邮件和短信数量
		public void gettopid()
		{
			mail_unsent = Count("select count(*) from mailmsg where status = 0");
			mail_sent = Count("select count(*) from mailmsg where status = 1");
			sms_unsent = Count("select count(*) from mainmsg where IO = 'O' and status = 0");
			sms_sent = Count("select count(*) from mainmsg where IO = 'O' and status = 1");
		}

		//执行count语句，出错时为0
		private int Count(string sql)
		{
			string err = "";
			DataSet ds = DbOper.ShowData(sql, ref err);
			// An error text, no table or no row all give 0, as does a value that will not convert,
			// so a count of 0 can also mean the query failed.
			if (err != "" || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				return 0;
			}
			try
			{
				return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			}
			catch (Exception)
			{
				return 0;
			}
		}
	}
}
