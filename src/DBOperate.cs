/*
 * Runs SQL against an OLE DB source named by the mcnStr connection string, opening a fresh
 * connection for every call and closing it in a finally block. Errors do not escape these methods:
 * they are written to ErrLog, and the caller sees them as false, an empty DataSet or text in the
 * ref strErr argument. The params overloads go through BuildCommand so values bind by position to
 * ? markers, and FillData backs the parameterized reads. GetSettingValue and SvrListAdd build on
 * those overloads for the setting and svrlist tables.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Management;

using System.Data.SqlClient;
using System.ServiceProcess;

namespace Spy
{
	public class DBOperate
	{
        /// <summary>
        /// Created in the constructor, and every caught database error is logged through it.
        /// </summary>
        private ErrLog errlog;
        /// <summary>
        /// Connection string read by every method here, except TestDB when it is given a non-empty
        /// string; the ConnectionString property reads and writes this same field.
        /// </summary>
        public string mcnStr;
        public string ConnType;
        public string ConnectionString
        {
            get { return mcnStr; }
            set { mcnStr = value; }
        }

		public DBOperate()
		{
			errlog=new ErrLog();
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：连接数据库
        //  参数：arg1--输入连接字符串,arg2--输入/输出错误信息
        //  返回：bool类型，true--连接成功，false--连接失败
		public bool TestDB(string strConn,ref string strErr)
		{
			OleDbConnection cnn=new OleDbConnection();
			// An empty argument tests the stored mcnStr instead, while a null argument is not
			// equal to "" and goes to the else branch.
			if(strConn=="")
			{
				cnn.ConnectionString=mcnStr;
			}
			else
			{
				cnn.ConnectionString=strConn;
			}
			try
			{
				cnn.Open();
			}
			catch(Exception ex)
			{
				strErr=ex.Message; 
				errlog.WriteLog("错误：(数据库操作)，测试数据库连接失败，原因："+ex.Message);
				return false;
			}
			finally
			{
				// Runs even after the return false above, so the connection is closed on every
				// path.
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return true;
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：重数据库中检索相关的信息
        //  参数：arg1--sql语句输入参数,arg2--错误信息量
        //  返回：所有满足sql语句的记录
		public DataSet ShowData(string sql,ref string strErr)
		{
			OleDbConnection cnn=new OleDbConnection();
			cnn.ConnectionString=mcnStr;
			DataSet objDataSet=new DataSet();
			try
			{
				cnn.Open();
				OleDbDataAdapter objDataAdapter=new OleDbDataAdapter(sql,cnn);
				objDataAdapter.Fill(objDataSet);
				objDataAdapter.Dispose();
				cnn.Close();
			}
			catch(Exception ex)
			{
				// On failure the returned DataSet has no tables, so callers must check
				// Tables.Count before indexing into it.
				strErr=ex.Message;
				errlog.WriteLog("错误：(数据库操作)，检索相关数据时失败，原因："+ex.Message+sql);
			}
			finally
			{
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return objDataSet;
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：检查数据库中是否存在指定的记录
        //  参数：arg1--sql语句输入参数,arg2--错误信息量
        //  返回：布尔量，存在返回true，不存在返回false        
		public bool recordexist(string sql,ref string strErr)
		{
			OleDbConnection cnn=new OleDbConnection();
			cnn.ConnectionString=mcnStr;
			bool flag=false;
			DataSet objDataSet=new DataSet();
			try
			{
				cnn.Open();
				OleDbDataAdapter objDataAdapter=new OleDbDataAdapter(sql,cnn);
				objDataAdapter.Fill(objDataSet);
				objDataAdapter.Dispose();
				// True only when the query yields a first table with at least one row; an error
				// also returns false, and only strErr tells the two cases apart.
				if((objDataSet.Tables.Count>0)&&(objDataSet.Tables[0].Rows.Count>0))
				{
					flag=true;
				}
				cnn.Close();
				return flag;
			}
			catch(Exception ex)
			{
				strErr=ex.Message;
				errlog.WriteLog("错误：(数据库操作)，查询相关数据时失败，原因："+ex.Message+sql);
			}
			finally
			{
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return false;
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：对数据库中的相关数据进行增加，删除和修改的操作
        //  参数：arg1--sql 需要进行操作的sql语句
        //  返回：bool类型，true--操作成功，false--操作失败
		public bool dealdata(string sql)
		{
			// Unlike the query methods it gives no error text back, so a failure is only logged
			// and returned as false.
			OleDbConnection cnn=new OleDbConnection();
			cnn.ConnectionString=mcnStr;
			try
			{
				cnn.Open();
				OleDbCommand OCom=new OleDbCommand(sql,cnn);
				OCom.ExecuteNonQuery();
				OCom.Dispose();
				cnn.Close();
			}
			catch(Exception ex)
			{
				errlog.WriteLog("错误：(数据库操作)，操作相关数据时失败，原因："+ex.Message+sql);
				return false;
			}
			finally
			{
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return true;
		}

        // 创建带参数的命令，参数按顺序对应sql语句中的 ?
		private OleDbCommand BuildCommand(string sql,OleDbConnection cnn,object[] values)
		{
			OleDbCommand OCom=new OleDbCommand(sql,cnn);
			if(values!=null)
			{
				foreach(object value in values)
				{
					// OLE DB matches ? markers by position, not by name, so the values must come
					// in the order their markers appear in sql; a null value is bound as an empty
					// string.
					OCom.Parameters.AddWithValue("?",value ?? (object)"");
				}
			}
			return OCom;
		}

		/// <summary>
		/// Shared body of the parameterized reads; errText is the log prefix, and on failure strErr
		/// is set and a DataSet with no tables is returned.
		/// </summary>
		private DataSet FillData(string sql,object[] values,string errText,ref string strErr)
		{
			OleDbConnection cnn=new OleDbConnection();
			cnn.ConnectionString=mcnStr;
			DataSet objDataSet=new DataSet();
			try
			{
				cnn.Open();
				OleDbCommand OCom=BuildCommand(sql,cnn,values);
				OleDbDataAdapter objDataAdapter=new OleDbDataAdapter(OCom);
				objDataAdapter.Fill(objDataSet);
				objDataAdapter.Dispose();
				OCom.Dispose();
				cnn.Close();
			}
			catch(Exception ex)
			{
				strErr=ex.Message;
				errlog.WriteLog(errText+ex.Message+sql);
			}
			finally
			{
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return objDataSet;
		}

		/// <summary>
		/// A call with no extra values binds to the overload without values, which takes exact
		/// arguments. Only calls that pass values reach this one.
		/// </summary>
		public DataSet ShowData(string sql,ref string strErr,params object[] values)
		{
			return FillData(sql,values,"错误：(数据库操作)，检索相关数据时失败，原因：",ref strErr);
		}

		public bool recordexist(string sql,ref string strErr,params object[] values)
		{
			DataSet objDataSet=FillData(sql,values,"错误：(数据库操作)，查询相关数据时失败，原因：",ref strErr);
			// A failed FillData leaves no tables, so errors also come out as false here.
			return (objDataSet.Tables.Count>0)&&(objDataSet.Tables[0].Rows.Count>0);
		}

		/// <summary>
		/// Same flow as dealdata(sql), but the command is built by BuildCommand so each value fills
		/// one ? marker in order.
		/// </summary>
		public bool dealdata(string sql,params object[] values)
		{
			OleDbConnection cnn=new OleDbConnection();
			cnn.ConnectionString=mcnStr;
			try
			{
				cnn.Open();
				OleDbCommand OCom=BuildCommand(sql,cnn,values);
				OCom.ExecuteNonQuery();
				OCom.Dispose();
				cnn.Close();
			}
			catch(Exception ex)
			{
				errlog.WriteLog("错误：(数据库操作)，操作相关数据时失败，原因："+ex.Message+sql);
				return false;
			}
			finally
			{
				if(cnn.State!=ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
			return true;
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：查询数据库中的系统配置参数值
        //  参数：arg1--setting 参数名,arg2--配置值,arg3--参数描述信息
        //  返回：string类型，当前参数值或者参数的默认值        
		public string GetSettingValue(string SettingName,string DefValue,string Memo)
		{
			string strErr="",strValue;
			try
			{
				// The default row is inserted only when the lookup ran without error and found no
				// row, so a failing query never leads to an insert. Example: with no row for x,
				// GetSettingValue("x","5","m") inserts (x,5,m) and returns "5"; a later call with
				// default "7" still returns the stored "5".
				if(!recordexist("select * from setting where name= ?",ref strErr,SettingName) && strErr=="")
				{
					dealdata("insert into setting(name,setting,mem) values(?,?,?)",SettingName,DefValue,Memo);
				}
				DataSet objDataSet=ShowData("select * from setting where name= ?",ref strErr,SettingName);
				// If the read failed, the DataSet has no tables and Tables[0] throws; the catch
				// below then returns an empty string.
				if(objDataSet.Tables[0].Rows.Count>0)
				{
					strValue=objDataSet.Tables[0].Rows[0]["setting"].ToString();
				}
				else
				{
					strValue=DefValue;
				}
			}
			catch(Exception ex)
			{
				errlog.WriteLog("错误：(数据库查询)，获取系统参数出错，原因："+ex.Message);
				strValue="";
			}
			return 	strValue;
		}

        ////////////////////////////////////////////////////////////////////////////
        //
        //  目的：加入服务信息
        //  参数：参数较多
        //  返回：bool类型
        // svrlist 表
        /*
        id :自动登入， type;类别， server:服务器名， username:登入名， pwd ,checkcpu:监控CPU，
        cpuup, cpucount, checkmem, memup,servicename, ip, port, url, dbname, sendmail, sendsms,conntype 
        */
        public bool SvrListAdd(string type,string server,string user, string pwd, int checkcpu,double cpuup,double cpucount,int checkmem,double memup,string servicename
            , string ip, int port, string url, string dbname, int sendmail, int sendsms,string conntype
            ,ref string strErr)
        {
            // The values passed to dealdata below bind to the ? markers in this same column order.
            string sql = "INSERT INTO svrlist(type, server, username, pwd, checkcpu, cpuup, cpucount, checkmem, memup,servicename, ip, port, url, dbname,sendmail,sendsms,conntype)"
                + "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
            // strErr is never written by this method, so a failed insert shows only as false and a
            // log entry.
            return dealdata(sql,type,server,user,pwd,checkcpu,cpuup,cpucount,checkmem,memup,servicename
                ,ip,port,url,dbname,sendmail,sendsms
                ,conntype);
        }
	}
}
