/*
 * Keeps outgoing and incoming short messages as rows in database tables and drives an SMS module
 * on a port read from settings, handing at most one queued row to the module per Sendmsg call.
 * Sendmsg shares a pending-message key with its next call through strSentID. Each call first
 * checks whether the previous message failed, then marks its row sent or raises its error count,
 * and then hands over the next pending row. CanSend stops overlapping Sendmsg runs, and errlog
 * records module and messenger results. sendtime decides from a weekday-and-hour table whether a
 * message type may go out now.
 */
using System;
using System.Data;
namespace Spy
{
	using System.Diagnostics;
	public class class_sms
	{
		public SendSms Sendsms;// 短信息操作类		
		public bool CanSend;	// 能否发信息
		public bool CanGet;	// 能否得信息
		/// <summary>
		/// Slot 0 stays empty and slot 1 holds the main connection; the connindex digit stored in
		/// strSentID picks the slot used to confirm a sent message.
		/// </summary>
		public string [] strAnConn;//设置的连接列表
		public int connindex;//当前连接指针
		public DBOperate DbOper; //数据操作类
		public string mainsqlstr; //连接字符串
		/// <summary>
		/// Holds the connection slot digit followed by the row ID of the message last handed to the
		/// module; for example, connindex 1 and ID 42 give "142". It is empty when nothing awaits
		/// confirmation.
		/// </summary>
		private string strSentID;			// 内存指针
		/// <summary>
		/// Error count of the row being sent, loaded from its errcount column and written back
		/// after each failure.
		/// </summary>
		private int sendercount;		//发送次数
		private ErrLog errlog;			//错误记录
		private int Commindex;			//模块端口
		//构造函数
		public class_sms(string connectionstr)
		{
			DbOper = new DBOperate();//数据连接类实例化
			mainsqlstr = connectionstr;
			DbOper.mcnStr = connectionstr;
			CanSend = true; 	// 能否发信息
			CanGet = true;	// 能否得信息
			strSentID = "";		// 内存指针
			sendercount = 0;		//发送次数
			strAnConn = new string[101];
			strAnConn[0]= "";
			strAnConn[1]= mainsqlstr;
			connindex = 1; //当前指针为1
			Sendsms = new SendSms(); //短信息实例化
			errlog = new ErrLog();
			//从数据库中读取端口名称
			Commindex = Convert.ToInt32(DbOper.GetSettingValue("comindex", "1", "短信模块使用的端口"));
		}
		//SQL文本转义
		private static string SqlText(string s)
		{
			// Doubles single quotes so a value fits inside a quoted SQL literal, e.g. O'Neil
			// becomes O''Neil; null passes through.
			return s == null ? s : s.Replace("'", "''");
		}
		//命令行参数过滤
		private static string CmdText(string s)
		{
			if (s == null)
			{
				return s;
			}
			// Strips each of these characters, including CR and LF, before the text is placed on a
			// cmd command line.
			foreach (char ch in "&|<>^%\r\n")
			{
				s = s.Replace(ch.ToString(), "");
			}
			return s;
		}
		//打开短信模块
		public bool open()
		{
			int ComErr;
			string StrTemp;
			StrTemp = Sendsms.OpenComm(Commindex, out ComErr);
			// The module reports success with ComErr 0; either way its returned text is logged, as
			// a notice or as an error.
			if (ComErr ==0)
			{				
				errlog.WriteLog("提示：(短信模块)"+ StrTemp);
				return true;
			}
			else
			{
				errlog.WriteLog("错误：(短信模块)"+ StrTemp);
				return false;
			}		
		}
		//获取短信中心号
		public string getcenternum()
		{
			string SCA;
			// The center number is read only when the module's send queue is empty; otherwise the
			// caller gets an error text instead of a number.
			if (Sendsms.GetUnSendCount(Commindex)!= 0)
			{
				SCA = "错误：(短信模块)发送队列还有未发信息（或者模块未打开）、请稍后再试！";
			}
			else
			{
				Sendsms.GetSCA(Commindex, out SCA);//得到短信中心号				
				SCA = SCA.Replace("\0","");
			}			
			return SCA;
		}
		//添加信息
		public void Addmsg(string IO,string svrname, string mobile, string msg, string mem, string type)
		{
			if (IO == "") {
				IO = "O";
			}
			string SQLSTR;
			// Rows go to mainmsg, where Sendmsg picks them up, when the type is empty or allowed
			// at this hour; otherwise they go straight to hismsg.
			if (sendtime(type)||type=="" ) {
				SQLSTR = "INSERT INTO mainmsg(IO, server, mobile, msg, status, addtime, sendtime, sender, errcount, mem)";
			}
			else {
				SQLSTR = "INSERT INTO hismsg(IO, server, mobile, msg, status, addtime, sendtime, sender, errcount, mem)";
			}
			DbOper.mcnStr = mainsqlstr;	
			int i;
			string SQLSTR1;
			// Splits msg into 68-character rows: a 150-character message gives chunks 0–67 and
			// 68–135 here, then the tail 136–149 below. An empty message inserts no row.
			for (i=0;i<(msg.Length/68);i++)
			{
				SQLSTR1 = SQLSTR+ "VALUES ('"+SqlText(IO)+"','"+SqlText(svrname)+"','"+SqlText(mobile)+"','"+SqlText(msg.Substring(68*i,68))+"',0,'"+System.DateTime.Now.ToString()+"',Null,'Spy',0,'"+SqlText(mem)+"')";
				DbOper.dealdata(SQLSTR1);
			}
			// Inserts the remainder shorter than 68 characters; this is skipped when the length is
			// an exact multiple, e.g. 136.
			if (i*68<msg.Length)
			{
				SQLSTR1 = SQLSTR+ "VALUES ('"+SqlText(IO)+"','"+SqlText(svrname)+"','"+SqlText(mobile)+"','"+SqlText(msg.Substring(68*i,msg.Length-68*i))+"',0,'"+DateTime.Now.ToString()+"',Null,'Spy',0,'"+SqlText(mem)+"')";
				DbOper.dealdata(SQLSTR1);
			}
		}
		//windows信使服务
		public void Messager(string msg, string type)
		{
			if (sendtime(type)) {
				string StrTemp = "";
				// Runs a hidden cmd with redirected streams and feeds it one net send line for
				// each of the three configured computers whose setting is not blank.
				Process p = new Process();
				p.StartInfo.FileName = "cmd.exe";
				p.StartInfo.UseShellExecute = false;  
				p.StartInfo.CreateNoWindow = true;    
				p.StartInfo.RedirectStandardInput = true;
				p.StartInfo.RedirectStandardOutput = true;
				p.StartInfo.RedirectStandardError = true;
				p.Start();
				StrTemp = DbOper.GetSettingValue("computer1", "", "信使服务通知的计算机1");
				if (StrTemp.Trim() != "") {
					p.StandardInput.WriteLine("net send " + CmdText(StrTemp) + " "+CmdText(msg));
				}
				StrTemp = DbOper.GetSettingValue("computer2", "", "信使服务通知的计算机2");
				if (StrTemp.Trim() != "") {
					p.StandardInput.WriteLine("net send " + CmdText(StrTemp) + " "+CmdText(msg));
				}
				StrTemp = DbOper.GetSettingValue("computer3", "", "信使服务通知的计算机3");
				if (StrTemp.Trim() != "") {
					p.StandardInput.WriteLine("net send " + CmdText(StrTemp) + " "+CmdText(msg));
				}
				// After exit the shell ends, so both ReadToEnd calls reach end of stream; any
				// error output is logged with line breaks removed.
				p.StandardInput.WriteLine("exit");
				string ErrInfo=p.StandardError.ReadToEnd();
				string ReturnInfo=p.StandardOutput.ReadToEnd();
				p.Close();
				if (ErrInfo!="")
				{
					errlog.WriteLog("错误：(windows信使)发送失败，原因："+ ErrInfo.Replace("\n","").Replace("\r",""));
				}
			}
		}
		//读短信	
		public string Getmsg(ref string Msg)
		{
			string StrTemp = "";
			// The module's message is split on '|': field 0 is the sender's number and field 2 is
			// the text, both trimmed and cleared of NULs.
			if (Sendsms.GetNewMsg(Commindex, out StrTemp))
			{
				string [] Temparray;
				Temparray = StrTemp.Split('|');
				// Stores the message as an incoming 'I' row; with an empty type it always lands in
				// mainmsg.
				Addmsg("I","",Temparray[0].Trim().Replace("\0", ""),Temparray[2].Trim().Replace("\0", ""),"","");
				// When Mobile_Reply is set, the same text is queued as an outgoing row to that
				// number.
				if (DbOper.GetSettingValue("Mobile_Reply","","回复短信到指定手机号码") != "")//自动回复
				{
				
				Addmsg("O","",DbOper.GetSettingValue("Mobile_Reply","","回复短信到指定手机号码"),Temparray[2].Trim().Replace("\0", ""),"","");
				}
				Msg = Temparray[2].Trim().Replace("\0", "");
				// Returns the sender and passes the text back through Msg; an empty string means
				// no new message.
				return Temparray[0].Trim().Replace("\0", "");
			}
			else
			{
				return "";
			}
		}

		// 发短信
		public void Sendmsg(string connectionstr)
		{
			int ErrCode,ComErr;
			string StrErr="";
			string FailedMsg="";				
			// CanSend works as a busy flag: a call made while it is false returns at once, and
			// each return below sets it back to true.
			if (CanSend == false)		
				return ;
			else
				CanSend = false;
			//先判断数据库连接是否为空
			if (connectionstr != "" && connectionstr != null)
			{
				DbOper.ConnectionString = connectionstr;
			}
			else
			{
				DbOper.ConnectionString = mainsqlstr;
				connindex = 1;
			}
			// While the module still holds an unsent message, nothing is confirmed or sent on this
			// call.
			if (Sendsms.GetUnSendCount(Commindex)>0)//如果上条信息未发送则退出
			{
				CanSend = true;
				return;
			}
			if (strSentID != "")
			{				
				//判断以前发的信息是否成功
				if (!Sendsms.GetFailedMsg(Commindex, out FailedMsg))//如果成功才修改库				
				{
					//修改数据库			
					//如果以前连接不为空，那么首先选择以前的连接
					DbOper.ConnectionString = strAnConn[Convert.ToInt32(strSentID.Substring(0,1))];												
					// The ID is the part of strSentID after the slot digit, e.g. "142" updates row
					// 42 through strAnConn[1].
					DbOper.dealdata("Update mainmsg Set status =1 ,sendtime = '"+DateTime.Now+ "' where ID=" +strSentID.Substring(1,strSentID.Length-1));
					//释放后执行正常的判断
					if (connectionstr != "" && connectionstr != null)
					{
						DbOper.ConnectionString = connectionstr;
					}
					else
					{
						DbOper.ConnectionString = mainsqlstr;
						connindex = 1;
					}					
				}
				else												//发送失败则
				{
					sendercount ++;
					DbOper.ConnectionString = strAnConn[Convert.ToInt32(strSentID.Substring(0,1))];					
					// The raised error count is stored on the row whose ID sits between the first
					// character and the first '|' of FailedMsg, e.g. "142|..." gives 42.
					DbOper.dealdata("Update mainmsg Set errcount="+ sendercount  +	" where ID=" +FailedMsg.Substring(1,FailedMsg.IndexOf("|")-1));
					//释放后执行正常的判断
					if (connectionstr != "" && connectionstr != null)
					{
						DbOper.ConnectionString = connectionstr;
					}
					else
					{
						DbOper.ConnectionString = mainsqlstr;
						connindex = 1;
					}					
				}
			}
			// 以下发送信息
			DataSet DsTemp = DbOper.ShowData("Select TOP 1 * from mainmsg where status = 0 and IO = 'O' and (errcount is null or errcount < 3) ORDER BY ID,errcount",ref StrErr);
			// ShowData reports an error through StrErr; this call is then abandoned.
			if (StrErr!="")
			{
				CanSend = true;
				return;
			}
			if (DsTemp.Tables.Count > 0)
			{
				if (DsTemp.Tables[0].Rows.Count > 0)
				{					
					ComErr = 0;
					string SCA = "";
					Sendsms.GetSCA(Commindex, out SCA);//得到短信中心号				
					SCA = SCA.Replace("\0","");
					// An empty center number leads to the port being force-closed and reopened,
					// and no row is sent on this call.
					if (SCA != "") 
					{
						//多次发送记录
						if (DsTemp.Tables[0].Rows[0]["errcount"].ToString() != "")
						{
							sendercount = int.Parse(DsTemp.Tables[0].Rows[0]["errcount"].ToString());
						}
						else
						{
							sendercount = 0;
						}
					
						// The same slot-plus-ID key, converted to a number, is passed to the
						// module as the message's ID.
						strSentID = connindex.ToString() + DsTemp.Tables[0].Rows[0]["ID"].ToString();
						StrErr=	Sendsms.SendMsg(Commindex, DsTemp.Tables[0].Rows[0]["msg"].ToString(), DsTemp.Tables[0].Rows[0]["mobile"].ToString(), Convert.ToInt32(strSentID), true, out ComErr);
						System.Threading.Thread.Sleep(2000);//2秒后，确保发送完成
						if (ComErr != 0 )
						{
							// 短信没有进入模块的发送队列，下次不能按已发处理
							strSentID = "";
							// Only codes -2 and -3 raise the row's errcount; other codes are
							// logged and the row stays pending for the next call.
							if (ComErr==-2 || ComErr == -3)// 通讯异常或超时
							{
								errlog.WriteLog("错误：(短信模块)未发短信："+DsTemp.Tables[0].Rows[0]["mobile"].ToString()+" "+StrErr);								
								sendercount ++;
								//修改数据库			
								DbOper.dealdata("Update mainmsg Set errcount="+ sendercount  +" where ID=" +DsTemp.Tables[0].Rows[0]["ID"].ToString());
								// Reaching three failures only resets the counter here; the row
								// itself is already excluded by the errcount < 3 filter.
								if (sendercount >= 3)//超过次数则舍弃
								{												
									sendercount = 0;
								}
							}
							else
							{
								errlog.WriteLog("错误：(短信模块)未发短信："+DsTemp.Tables[0].Rows[0]["mobile"].ToString()+" "+StrErr);
							}
						}
					}
					else
					{
							Sendsms.ForceCloseComm(Commindex, out ErrCode);
							open();
					}
				}
				else 
				{
					// With no pending row, the key is cleared so the next call skips confirmation.
					strSentID = "";
				}
			}
			else 
			{
				strSentID = "";
			}			
			CanSend = true;			
		}
		//设定时间
		public bool sendtime(string type)
		{
			if (type=="")
			{
				return true;
			}
			else
			{
				int  week,hour;
				string StrErr = "";
				DateTime now;
				now= System.DateTime.Now;
				// Matches the current weekday (Sunday is 0) and hour 0–23 against the sendtime
				// table; for example, Monday 14:30 checks weekday=1 and dayhour=14 for this item.
				week=(int)(now.DayOfWeek);
				hour=now.Hour;
				return DbOper.recordexist("select * from sendtime where weekday="+week+" and dayhour="+hour+" and item ='"+SqlText(type)+"'",ref StrErr); 			
			}
		}
	}	
}
