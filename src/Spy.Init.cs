/*
 * Starts the monitoring form and loads the list of targets it watches. wf_init reads the local
 * machine's name, OS, CPU and memory, and allocates one array per target kind, each with
 * ci_maxcount slots. It decrypts the database settings from Config.ini beside the executable and
 * builds an OLE DB connection string for SQL Server or Access. If that connection tests good, it
 * may show a login dialog, adds the monitoring database as an info entry and loads alert
 * recipients, SMTP settings and thresholds. wf_GetSvrList then fills each array and its list view
 * from svrlist rows of one type, and the file also holds the entry point, checkbox handlers, the
 * fading exit and a test-mail action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;         //Ado.Net的命名空间
using System.Data.SqlClient;  //SqlServer的数据库访问命名空间
using System.Threading;
using System.Text;
using System.Management;  //WMI的命名空间
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Net.Sockets;
using System.IO;

namespace Spy
{
	public partial class Spy : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passes a 20-byte buffer and a one-element length array to GetComputerName, then decodes
		/// the bytes as ASCII. A new byte array starts zeroed, so the unused tail decodes to NUL
		/// characters, and Trim does not remove these, so Replace strips them. The setter discards
		/// any assigned value.
		/// </summary>
		public string str_svrname  //取主机名
		{
			get
			{
				byte[] b = new byte[20];
				int[] len = new int[1];
				len[0] = 20; 
				LibWrap.GetComputerName(b,len);
				string str = Encoding.ASCII.GetString(b);
				return str.Trim().Replace("\0","");
			}
			set
			{}
		}
		/// <summary>
		/// Works in a fixed order and advances the progress form from 20 to 60 as it goes. A
		/// missing or failing connection does not stop it: cb_isconnected stays false, and the
		/// settings block further down is skipped.
		/// </summary>
		private void wf_init()  //初始化系统信息
		{
			fminitproc.SetInfo("读取监控计算机信息……");
			fminitproc.SetValue(20);
			string str="";  
			EventArgs e=new EventArgs();
			txtComputName.Text=str_svrname;//获得本机主机名
			txtSysType.Text =str_ostype; //获得本机操作系统
			// The CPU counter is rounded to a whole percent. The memory counter is divided by 1024
			// twice, treating it as bytes, so 536870912 shows as "512M".
			txt_localcpu.Text=Math.Round(pc_localcpu.NextValue(),0).ToString()+" %";
			txt_localmem.Text=Math.Round(pc_localmem.NextValue() /1024f /1024f,2).ToString()+"M";
			// Every target kind gets ci_maxcount slots; the loaders below check the row index
			// against this same limit.
			cclass_per = new class_per[ci_maxcount];
			cclass_ser = new class_ser[ci_maxcount];
			cclass_port = new class_port[ci_maxcount];
			cclass_icmp = new class_icmp[ci_maxcount];
			cclass_web = new class_web[ci_maxcount];
			cclass_info = new class_info[ci_maxcount];
			cclass_mail_smtp = new class_mail_smtp();
			errlog = new  ErrLog();
			// Three alert mobile numbers and three alert mail addresses, filled from the settings
			// table once the connection succeeds.
			strarrnoticemb = new string[3];
			strarrnoticemailaddr = new string[3];
			fminitproc.SetInfo("监控数据库连接……");
			fminitproc.SetValue(30);
			IniFile myIni = new IniFile(Application.StartupPath+"\\Config.ini");  //设置操作配置文件
			string strConnType = myIni.IniReadValue("DataBase","ConnType");   //连接类型
			string strSvrName = myIni.IniReadValue("DataBase","SvrName");   //服务器名
			string strDBName = myIni.IniReadValue("DataBase","DBName");   //数据库名
			string strUid = myIni.IniReadValue("DataBase","UserName"); //用户名
			string strPwd = myIni.IniReadValue("DataBase","PassWord"); //密码
			// Each value is decrypted in place through its ref argument. The connection type must
			// then match exactly one of the two literals below, or no string is built.
			myIni.DecryptString(ref strConnType);
			myIni.DecryptString(ref strSvrName);
			myIni.DecryptString(ref strDBName);
			myIni.DecryptString(ref strUid);
			myIni.DecryptString(ref strPwd);
			if(strConnType=="MS SQL Server")
			{
				// For SQL Server, the decrypted server name is used both as Data Source and as
				// Workstation ID.
				mainconnstr ="Provider=SQLOLEDB.1;Persist Security Info=False;User ID="+strUid+";Initial Catalog="+strDBName+";Password="+strPwd+";Data Source="+strSvrName+";Use Procedure for Prepare=1;Auto Translate=True;Packet Size=4096;Workstation ID="+strSvrName+";Use Encryption for Data=false;Tag with column collation when possible=False";
			}
			if(strConnType=="Microsoft Access")
			{
				// For Access, DBName is the Jet Data Source file, and the server name is blanked
				// so the info entry shows no server.
				mainconnstr ="Provider=Microsoft.Jet.OLEDB.4.0;User ID="+strUid+";Data Source="+strDBName+";Password="+strPwd+";Mode=Share Deny None;Extended Properties=\"\";Jet OLEDB:System database=\"\";Jet OLEDB:Registry Path=\"\";Jet OLEDB:Engine Type=5;Jet OLEDB:Database Locking Mode=1;Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Global Bulk Transactions=1;Jet OLEDB:Create System Database=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:SFP=False";
				strSvrName = "";
			}
			// Only an error box is shown here and TestDB below still runs. The progress form is
			// hidden while the modal box is up and shown again afterward.
			if(mainconnstr==""||mainconnstr==null)
			{
                cb_isconnected = false;
                fminitproc.Hide();
                MessageBox.Show(this, "数据库连接为空!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fminitproc.Show();
			}
			DbOper = new DBOperate();
			DbOper.mcnStr=mainconnstr;
			// TestDB returns its error text through str by reference. Only success sets
			// cb_isconnected, which gates the settings block further down.
			if(DbOper.TestDB(mainconnstr,ref str)==false) 
			{
                cb_isconnected = false;
                fminitproc.Hide();
                MessageBox.Show(this, "数据库连接不正常，请设置!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fminitproc.Show();
			}
			else
			{
                cb_isconnected = true;
                fminitproc.SetInfo("系统用户登录……");
                fminitproc.SetValue(40);
                string strlogon;
                // The login dialog appears only when this setting reads "1".
                strlogon= DbOper.GetSettingValue("logon","1","是否采用登录方式");

                if(strlogon=="1") //如果是采用登录方式
                {
                    fminitproc.Hide();
                    Login frmlogin = new Login(mainconnstr);
                    // Cancel calls btnexit_Click, which ends the process with Environment.Exit, so
                    // isLogin is read only after a dialog that was not cancelled.
                    if(frmlogin.ShowDialog()==DialogResult.Cancel)
                    {
                        btnexit_Click(this,e);
                    }
                    isLogin=frmlogin.isLogin;  
                    fminitproc.Show();
                    fminitproc.Refresh();
                }
                cclass_sms =new class_sms(mainconnstr);


                fminitproc.SetInfo("设置监控数据库信息……");
                fminitproc.SetValue(50);
                // The monitoring database is stored as the next info entry. wf_GetSvrList_info
                // adds further entries using the same ci_info_count counter.
                cclass_info[ci_info_count] = new class_info();
                cclass_info[ci_info_count].conntype = strConnType;
                cclass_info[ci_info_count].svrname = strSvrName;
                cclass_info[ci_info_count].dbname = strDBName;
                cclass_info[ci_info_count].user = strUid;
                cclass_info[ci_info_count].pwd = strPwd;
                // The mail flag and the SMS flag are each true only when their setting reads
                // exactly "1".
                if(DbOper.GetSettingValue("Mail","0","邮件发送")=="1") cclass_info[ci_info_count].sendmail=true;
                else cclass_info[ci_info_count].sendmail = false;

				if(DbOper.GetSettingValue("Sms","0","短信发送")=="1") cclass_info[ci_info_count].sendsm=true;
				else cclass_info[ci_info_count].sendsm = false;

                // SetConStr needs the connection fields assigned above, and gettopid runs only
                // after it.
                cclass_info[ci_info_count].SetConStr();
                cclass_info[ci_info_count].gettopid();
                // The row is tagged as the monitoring database and padded with four empty
                // subitems, so it has the same columns as the rows from wf_GetSvrList_info.
                lv_info.Items.Add(cclass_info[ci_info_count].svrname+"(监控数据库)");
                lv_info.Items[lv_info.Items.Count-1].SubItems.Add(cclass_info[ci_info_count].dbname);
                lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
                lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
                lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
                lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");           
                ci_info_count =ci_info_count+1; 
			}

			//短信设备的判断
			if(cb_sms_using==true) //如果用短信设备
			{
				// SMS stays enabled only if AscendSMS.dll exists. The relative path is resolved
				// against the process's current directory.
				if(File.Exists("AscendSMS.dll")==true) cb_sms_using=true;
				else cb_sms_using=false;
			}
			if(cb_isconnected)
			{
                fminitproc.SetInfo("读取系统参数信息……");
                fminitproc.SetValue(60);
                // 报警手机号码
                strarrnoticemb[0]=DbOper.GetSettingValue("Mobile1","","报警手机号码1");
                strarrnoticemb[1]=DbOper.GetSettingValue("Mobile2","","报警手机号码2");
                strarrnoticemb[2]=DbOper.GetSettingValue("Mobile3","","报警手机号码3");

                // 报警邮箱地址
                strarrnoticemailaddr[0]=DbOper.GetSettingValue("Mail1","","报警邮箱地址1");
                strarrnoticemailaddr[1]=DbOper.GetSettingValue("Mail2","","报警邮箱地址2");
                strarrnoticemailaddr[2]=DbOper.GetSettingValue("Mail3","","报警邮箱地址3");

                cclass_mail_smtp.Server=DbOper.GetSettingValue("smtpserver","","发送邮件的SMTP服务器");
                cclass_mail_smtp.UserName=DbOper.GetSettingValue("smtpuser","","发送邮件的SMTP用户帐号");
                string usrpwd;
                usrpwd = DbOper.GetSettingValue("password","","发送邮件的SMTP用户密码");
                // The SMTP password is stored encrypted in the settings and is decrypted with the
                // same IniFile routine used for Config.ini.
                myIni.DecryptString(ref usrpwd);
                cclass_mail_smtp.Password=usrpwd;
                cclass_mail_smtp.From=DbOper.GetSettingValue("smtpfrom","","发送邮件的邮箱地址");
                // Convert.ToInt32 throws if the stored isesmtp value is not numeric.
                cclass_mail_smtp.Esmtp=Convert.ToInt32(DbOper.GetSettingValue("isesmtp","1","是否采用ESMTP邮件发送方式"));
                
                // Thresholds are copied into the text boxes as text: CPU limit 90, over-limit
                // count 20 and memory limit 500 when unset.
                tb_per_cpuup.Text=DbOper.GetSettingValue("CPUUp","90","CPU使用率上限");
                tb_per_cpu_count.Text=DbOper.GetSettingValue("CPUUpCount","20","CPU使用率超限次数");
                tb_per_memup.Text=DbOper.GetSettingValue("MemUp","500","内存使用率上限");
			}

			// All five per-kind send timestamps start at the moment of initialization.
			per_sendTM = DateTime.Now;
			ser_sendTM = DateTime.Now;
			port_sendTM = DateTime.Now;
			icmp_sendTM = DateTime.Now;
			web_sendTM = DateTime.Now;
			//时间控制验证
			if(cb_istest==true)
			{
				//注册限制，需要获取CPU信息
				cpuid = GetCPUId();
				// The CPU, disk and network-adapter ids are stored in fields before Register runs.
				hdid = GetHDId();
				macid = GetMacId();
				string lerr="";
				// Register returns empty text on success. Any other text is shown as a warning,
				// and then the application exits.
				lerr=Register();
				if(lerr!="")
				{
					MessageBox.Show(this,lerr,"提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					btnexit_Click(this,e);
				}
			}			
			// Systeminfo runs last, after the connection, settings and registration checks.
			Systeminfo();
		}

		/// <summary>
		/// Runs the six loaders in sequence. The service, port, host, web and info loaders each
		/// wrap their body in try/catch, and the performance loader catches per row, so an error in
		/// one row or kind is logged rather than stopping the rest.
		/// </summary>
		private void wf_GetSvrList()
		{
			wf_GetSvrList_per();  //获取性能表
			wf_GetSvrList_ser();  //获取服务表
			wf_GetSvrList_port(); //获取端口表
			wf_GetSvrList_icmp(); //获取主机数据
			wf_GetSvrList_web();  //获取网站数据
			wf_GetSvrList_info();  //获取业务数据

		}
		/// <summary>
		/// Loads 'performance' rows into cclass_per and lv_per. Each stored password is decrypted
		/// before use.
		/// </summary>
		private void wf_GetSvrList_per()
		{
			string pwd="";
			IniFile myIni = new IniFile("");
			DataSet ds1;
			string errinfo="";
			string err="";
			ds1 =DbOper.ShowData("select * from svrlist where type = 'performance'",ref errinfo);
			// A query that returns no table or no rows leaves the array and list untouched.
			if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
			{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						try
						{
						// The new entry goes into slot ci_per_count. A row skipped by continue
						// leaves the counter unchanged, so the next row overwrites that slot.
						cclass_per[ci_per_count] = new class_per();
						cclass_per[ci_per_count].svrname=ds1.Tables[0].Rows[i]["server"].ToString();
						cclass_per[ci_per_count].users=ds1.Tables[0].Rows[i]["username"].ToString();
						pwd=ds1.Tables[0].Rows[i]["pwd"].ToString();
						myIni.DecryptString(ref pwd);
						cclass_per[ci_per_count].pwd=pwd;
						// The CPU and memory checks are enabled only when the column holds the
						// integer 1.
						if(Convert.ToInt32(ds1.Tables[0].Rows[i]["checkcpu"])==1)cclass_per[ci_per_count].checkcpu=true;
						else cclass_per[ci_per_count].checkcpu=false;
						cclass_per[ci_per_count].cpuup=Math.Round(Convert.ToDouble(ds1.Tables[0].Rows[i]["cpuup"]),2);
						cclass_per[ci_per_count].cpucount=Convert.ToInt32(ds1.Tables[0].Rows[i]["cpucount"]);
						if(Convert.ToInt32(ds1.Tables[0].Rows[i]["checkmem"])==1)cclass_per[ci_per_count].checkmem=true;
						else cclass_per[ci_per_count].checkmem=false;
						cclass_per[ci_per_count].memup=Math.Round(Convert.ToDouble(ds1.Tables[0].Rows[i]["memup"]),2);
						// TimerHandle ends up either as the exact scheduled-restart label or as an
						// empty string.
						if(ds1.Tables[0].Rows[i]["timerhandle"].ToString()!="服务器定时重启")
							cclass_per[ci_per_count].TimerHandle = "";
						else
							cclass_per[ci_per_count].TimerHandle = "服务器定时重启";
						// A NULL timer column defaults to the current time.
						if(ds1.Tables[0].Rows[i]["timer"]==System.DBNull.Value) cclass_per[ci_per_count].Timer=DateTime.Now;
						else cclass_per[ci_per_count].Timer = Convert.ToDateTime(ds1.Tables[0].Rows[i]["timer"]);
						// get_per_value returns error text, empty on success. If the first call
						// fails, SvrVerify is called with the stored credentials and the read is
						// retried. The row is logged and skipped only if the retry also fails.
						if(cclass_per[ci_per_count].get_per_value()!="")
						{
							err=SvrVerify(cclass_per[ci_per_count].svrname,cclass_per[ci_per_count].users,cclass_per[ci_per_count].pwd,"");
							err=cclass_per[ci_per_count].get_per_value();
							if(err!="")
							{
								errlog.WriteLog("错误：(服务器性能监控),服务器："+cclass_per[ci_per_count].svrname+"在获取性能参数时出错，原因："+err);
								continue;
							}
						}
						lv_per.Items.Add(cclass_per[ci_per_count].svrname);
						// Values are shown to two decimals, so a CPU usage of 37.456 appears as
						// "37.46%".
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].cpu_usage_per,2).ToString()+"%");
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].mem_usage,2).ToString()+"M");
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].mem_usage_per,2).ToString()+"%");
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add("%");
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add("M");
						lv_per.Items[lv_per.Items.Count-1].SubItems.Add(cclass_per[ci_per_count].TimerHandle.ToString());
						// Rows set for scheduled restart show the restart time and blue-violet
						// text; other rows get an empty column instead.
						if(cclass_per[ci_per_count].TimerHandle=="服务器定时重启")
						{
							lv_per.Items[lv_per.Items.Count-1].SubItems.Add(cclass_per[ci_per_count].Timer.ToLongTimeString());
							lv_per.Items[lv_per.Items.Count-1].ForeColor=Color.BlueViolet;
						}
						else lv_per.Items[lv_per.Items.Count-1].SubItems.Add("");

						ci_per_count=ci_per_count+1;
					}
					catch(Exception myerr)
					{
						errlog.WriteLog("错误：(获取服务器列表，性能)"+myerr.Message);
					}
				}
			}

			}
		}

		/// <summary>
		/// Loads 'service' rows the same way as the performance loader. An exception here abandons
		/// all remaining service rows, not just one.
		/// </summary>
		private void wf_GetSvrList_ser()
		{
			string pwd="";
			IniFile myIni = new IniFile("");
			DataSet ds1;
			string errinfo="";
			string err="";
			try
			{
				ds1 =DbOper.ShowData("select * from svrlist where type = 'service'",ref errinfo);
				if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
				{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						cclass_ser[ci_ser_count] = new class_ser();
						cclass_ser[ci_ser_count].svrname=ds1.Tables[0].Rows[i]["server"].ToString();
						cclass_ser[ci_ser_count].users=ds1.Tables[0].Rows[i]["username"].ToString();
						pwd=ds1.Tables[0].Rows[i]["pwd"].ToString();
						myIni.DecryptString(ref pwd);
						cclass_ser[ci_ser_count].pwd=pwd;
						cclass_ser[ci_ser_count].servicename = ds1.Tables[0].Rows[i]["servicename"].ToString();
						// The service restart label is a different literal from the server restart
						// label in the performance loader.
						if(ds1.Tables[0].Rows[i]["timerhandle"].ToString()!="服务定时重启")
							cclass_ser[ci_ser_count].TimerHandle = "";
						else
							cclass_ser[ci_ser_count].TimerHandle = "服务定时重启";
						if(ds1.Tables[0].Rows[i]["timer"]==System.DBNull.Value) cclass_ser[ci_ser_count].Timer=DateTime.Now;
						else cclass_ser[ci_ser_count].Timer = Convert.ToDateTime(ds1.Tables[0].Rows[i]["timer"]);
						// Same retry pattern: credentials are verified through SvrVerify and the
						// read is repeated before the row is skipped.
						if(cclass_ser[ci_ser_count].get_service()!="")
						{
							err=SvrVerify(cclass_ser[ci_ser_count].svrname,cclass_ser[ci_ser_count].users,cclass_ser[ci_ser_count].pwd,"");
							err=cclass_ser[ci_ser_count].get_service();
							if(err!="")
							{
								errlog.WriteLog("错误：(服务器服务监控),服务器："+cclass_ser[ci_ser_count].svrname+"在获取服务参数时出错，原因："+err);
								continue;
							}
						}
						if(cclass_ser[ci_ser_count].TimerHandle==null) cclass_ser[ci_ser_count].TimerHandle="";
						lv_ser.Items.Add(ds1.Tables[0].Rows[i]["server"].ToString());
						lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].servicename);
						lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].displayname);
						lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].status.ToString());
						lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].TimerHandle.ToString());
						if(cclass_ser[ci_ser_count].TimerHandle=="服务定时重启")
						{
							lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].Timer.ToLongTimeString());
							lv_ser.Items[lv_ser.Items.Count-1].ForeColor=Color.BlueViolet;
						}
						else lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add("");
						// Any status text other than exactly "Running", such as "Stopped", gives
						// the row a red background.
						if(cclass_ser[ci_ser_count].status.ToString()!="Running")
						{
							lv_ser.Items[lv_ser.Items.Count-1].BackColor=Color.Red;
						}
						else 
						{
							lv_ser.Items[lv_ser.Items.Count-1].BackColor=Color.White;
						}
						ci_ser_count=ci_ser_count+1;
					}
				}

				}
			}
			catch(Exception myerr)
			{
				errlog.WriteLog("错误：(获取服务器列表，服务)"+myerr.Message);
			}
		}


		/// <summary>
		/// Loads 'port' rows. check_port returns status text for the ip and port, and the row turns
		/// red unless that text is the normal value.
		/// </summary>
		private void wf_GetSvrList_port()
		{
			DataSet ds1;
			string errinfo="";
			try
			{
			ds1 =DbOper.ShowData("select * from svrlist where type = 'port'",ref errinfo);
			if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
			{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						cclass_port[ci_port_count] = new class_port();
						cclass_port[ci_port_count].svrname = ds1.Tables[0].Rows[i]["server"].ToString();
						cclass_port[ci_port_count].ipadd = ds1.Tables[0].Rows[i]["ip"].ToString();
						// A non-numeric port value throws, and the outer catch then ends the
						// loading of all remaining port rows.
						cclass_port[ci_port_count].port=Convert.ToInt32(ds1.Tables[0].Rows[i]["port"].ToString());
						cclass_port[ci_port_count].status = check_port(cclass_port[ci_port_count].ipadd,cclass_port[ci_port_count].port);
						lv_port.Items.Add(ds1.Tables[0].Rows[i]["server"].ToString());
						lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].ipadd);
						lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].port.ToString());
						lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].status);
						if(cclass_port[lv_port.Items.Count-1].status.ToString()!="正常")
						{
							lv_port.Items[lv_port.Items.Count-1].BackColor=Color.Red;
						}
						else 
						{
							lv_port.Items[lv_port.Items.Count-1].BackColor=Color.White;
						}
						ci_port_count=ci_port_count+1;
					}
				}
			}
			}
			catch(Exception myerr)
			{
				errlog.WriteLog("错误：(获取服务器列表，端口)"+myerr.Message);
			}
		}
		/// <summary>
		/// Loads 'icmp' rows and pings each host once while building the list.
		/// </summary>
		private void wf_GetSvrList_icmp()
		{
			IniFile myIni = new IniFile("");
			DataSet ds1;
			int retvalue;
			string errinfo="";
			try
			{
			ds1 =DbOper.ShowData("select * from svrlist where type = 'icmp'",ref errinfo);
			if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
			{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						cclass_icmp[ci_icmp_count] = new class_icmp();
						cclass_icmp[ci_icmp_count].svrname = ds1.Tables[0].Rows[i]["server"].ToString();
						cclass_icmp[ci_icmp_count].ipadd = ds1.Tables[0].Rows[i]["ip"].ToString();
						// The setting is read for every row. "1" selects PingHost, and anything
						// else, including the default "2", selects PingHost2.
						if(DbOper.GetSettingValue("icmp_function","2","主机连接使用ICMP协议的函数")=="1")   //使用ICMP函数
						{
							retvalue = cclass_icmp[ci_icmp_count].ping.PingHost(cclass_icmp[ci_icmp_count].ipadd);
						}
						else
						{
							retvalue = cclass_icmp[ci_icmp_count].ping.PingHost2(cclass_icmp[ci_icmp_count].ipadd);
						}
						lv_icmp.Items.Add(ds1.Tables[0].Rows[i]["server"].ToString());
						lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ipadd);
						// A nonzero return counts as failure: the byte-count column is left empty
						// and the row turns red.
						if(retvalue!=0) //失败
						{
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.timeConsume.ToString());
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add("");
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.status);
							lv_icmp.Items[lv_icmp.Items.Count-1].BackColor=Color.Red;
						}
						else
						{
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.timeConsume.ToString());
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.bytescount.ToString());
							lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.status);
							lv_icmp.Items[lv_icmp.Items.Count-1].BackColor=Color.White;
						}
						ci_icmp_count=ci_icmp_count+1;
					}
				}
			}
			}
			catch(Exception myerr)
			{
				errlog.WriteLog("错误：(获取服务器列表，主机连接)"+myerr.Message);
			}
		}
		/// <summary>
		/// Loads 'web' rows. Get_http fills status and msg, and the row turns red unless status is
		/// the normal text.
		/// </summary>
		private void wf_GetSvrList_web()
		{
			IniFile myIni = new IniFile("");
			DataSet ds1;
			string errinfo="";
			
			try
			{
			ds1 =DbOper.ShowData("select * from svrlist where type = 'web'",ref errinfo);
			if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
			{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						cclass_web[ci_web_count] = new class_web();
						cclass_web[ci_web_count].url=ds1.Tables[0].Rows[i]["url"].ToString();
						cclass_web[ci_web_count].Get_http();
						lv_web.Items.Add(ds1.Tables[0].Rows[i]["url"].ToString());
						lv_web.Items[lv_web.Items.Count-1].SubItems.Add(cclass_web[ci_web_count].status);
						lv_web.Items[lv_web.Items.Count-1].SubItems.Add(cclass_web[ci_web_count].msg);
						if(cclass_web[ci_web_count].status.ToString()!="正常")
						{
							lv_web.Items[lv_web.Items.Count-1].BackColor=Color.Red;
						}
						else 
						{
							lv_web.Items[lv_web.Items.Count-1].BackColor=Color.White;
						}
						ci_web_count=ci_web_count+1;
					}
				}
			}
			}
			catch(Exception myerr)
			{
				errlog.WriteLog("错误：(获取服务器列表，网站)"+myerr.Message);
			}
		}
		/// <summary>
		/// Loads 'info' rows. Each business database gets its own connection settings and is added
		/// only if its test connection succeeds.
		/// </summary>
		private void wf_GetSvrList_info()
		{

			string pwd="";
			IniFile myIni = new IniFile("");
			DataSet ds1;
			string errinfo="";
			try
			{
			ds1 =DbOper.ShowData("select * from svrlist where type = 'info'",ref errinfo);
			if((ds1.Tables.Count>0)&&(ds1.Tables[0].Rows.Count>0))
			{
				for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
				{
					if(i<ci_maxcount)
					{
						cclass_info[ci_info_count] = new class_info();
						cclass_info[ci_info_count].conntype = ds1.Tables[0].Rows[i]["conntype"].ToString();
						cclass_info[ci_info_count].svrname = ds1.Tables[0].Rows[i]["server"].ToString();
						cclass_info[ci_info_count].dbname = ds1.Tables[0].Rows[i]["dbname"].ToString();
						cclass_info[ci_info_count].user = ds1.Tables[0].Rows[i]["username"].ToString();
						pwd=ds1.Tables[0].Rows[i]["pwd"].ToString();
						myIni.DecryptString(ref pwd);
						cclass_info[ci_info_count].pwd=pwd;
						// The mail and SMS flags are true only when the column text is exactly
						// "1".
						cclass_info[ci_info_count].sendmail=(ds1.Tables[0].Rows[i]["sendmail"].ToString()=="1");
						cclass_info[ci_info_count].sendsm=(ds1.Tables[0].Rows[i]["sendsms"].ToString()=="1");
						cclass_info[ci_info_count].SetConStr();
						// On failure, the error is logged and the row is skipped without advancing
						// ci_info_count, so the next row reuses the slot.
						if(cclass_info[ci_info_count].DbOper.TestDB("",ref errinfo)==false) 
						{
							errlog.WriteLog("错误(数据库连接)，错误原因："+errinfo);
							continue;
						}
						else
						{
							cclass_info[ci_info_count].gettopid();
							lv_info.Items.Add(cclass_info[ci_info_count].svrname);
							lv_info.Items[lv_info.Items.Count-1].SubItems.Add(cclass_info[ci_info_count].dbname);
							lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
							lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
							lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");
							lv_info.Items[lv_info.Items.Count-1].SubItems.Add("");       
							ci_info_count=ci_info_count+1;
						}
					}
				}
			}
			}
			catch(Exception myerr)
			{
				errlog.WriteLog("错误：(获取服务器列表，业务信息)"+myerr.Message);
			}
		}
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for its COM-based
		/// parts, such as dialogs and the clipboard.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Spy myfrm = new Spy();
			// Application.Run blocks until the form closes, unless Environment.Exit ends the
			// process first.
			Application.Run(myfrm);
			
		}
		/// <summary>
		/// Mirrors the checkbox into cb_checkper and the performance timer. Unchecking greys the
		/// status picture, and checking resets cb_ischeckper to false.
		/// </summary>
		private void cb_performance_CheckedChanged(object sender, System.EventArgs e) //性能监控启动
		{
			cb_checkper=cb_performance.Checked;
			tmr_performance.Enabled=cb_performance.Checked;
			if(cb_performance.Checked==false)
			{
				pb_per.Image=this.pb_gray.Image;
			}
			else cb_ischeckper=false;
		}

		private void groupBox6_Enter(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Same pattern for services: the flag and the timer follow the checkbox, and the picture
		/// greys when it is unchecked.
		/// </summary>
		private void cb_service_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_checkser=cb_service.Checked;
			tmr_service.Enabled=cb_service.Checked;
			if(cb_service.Checked==false) 
			{
				pb_ser.Image=this.pb_gray.Image;
			}
			else cb_ischeckser=false;
		}

		/// <summary>
		/// Lowers the form's opacity from 1.0 in steps of 0.2, every 50 ms. DoEvents and Refresh
		/// make each step paint. Environment.Exit then ends the process at once, so no caller
		/// continues after this method.
		/// </summary>
		private void btnexit_Click(object sender, System.EventArgs e)
		{
			for(double i=1.0;i>0.0;i=i-0.2)
			{
				Thread.Sleep(50);
				Application.DoEvents();
				this.Opacity=i;
				this.Refresh();   //刷新窗体
			}
			System.Environment.Exit(0);
		}

		/// <summary>
		/// Doubles every single quote so a value can sit inside a quoted SQL literal, so "it's"
		/// becomes "it''s". Null becomes an empty string.
		/// </summary>
		private static string SqlText(string value) //SQL字符串转义
		{
			if(value==null) return "";
			return value.Replace("'","''");
		}

		/// <summary>
		/// Queues a test message in the mailmsg table for each recipient once the dialog returns OK
		/// and a database connection exists. refreshinfocount runs in every case.
		/// </summary>
		private void btntestmail_Click(object sender, System.EventArgs e) //测试邮件发送
		{
			testmail myfrm = new testmail(mainconnstr);
			if(myfrm.ShowDialog()==DialogResult.OK)
			{
				if(cb_isconnected)
				{
					IniFile myIni = new IniFile(Application.StartupPath+"\\Config.ini");  //设置操作配置文件
					string strpwd=myfrm.password;
					// The password is encrypted before it is written to the table.
					myIni.EncryptString(ref strpwd);
					string sql;
					string[] arraymailaddr;
					string tomails=myfrm.to;
					// Recipients are split on ';'. A trailing ';' such as "a;b;" yields an extra
					// empty address, and it also gets a row.
					arraymailaddr=tomails.Split(';');
					int i;
					for(i=0;i<arraymailaddr.Length;i++)
					{
						sql="INSERT INTO mailmsg( server, username,pwd, address,title, msg, status, addtime, sendtime, sender, errcount, mem)";
						// Each row starts with status 0, error count 0 and a NULL send time. The
						// add time is DateTime.Now formatted in the current culture.
						sql=sql+"VALUES ('"+SqlText(myfrm.smtpserver)+"','"+SqlText(myfrm.username)+"','"+SqlText(strpwd)+"','"+SqlText(arraymailaddr[i].ToString())+"','"+SqlText(myfrm.subject)+"','"+SqlText(myfrm.body)+"',0,'"+DateTime.Now.ToString()+"',Null,'"+SqlText(myfrm.from)+"',0,'测试邮件')";
						DbOper.dealdata(sql);
					}
					// The SMTP settings are re-read into cclass_mail_smtp with the same steps as
					// in wf_init, including decrypting the password.
					cclass_mail_smtp.Server=DbOper.GetSettingValue("smtpserver","","发送邮件的SMTP服务器");
					cclass_mail_smtp.UserName=DbOper.GetSettingValue("smtpuser","","发送邮件的SMTP用户帐号");
					string pwd;
					pwd = DbOper.GetSettingValue("password","","发送邮件的SMTP用户密码");
					myIni.DecryptString(ref pwd);
					cclass_mail_smtp.Password=pwd;
					cclass_mail_smtp.From=DbOper.GetSettingValue("smtpfrom","","发送邮件的邮箱地址");
					cclass_mail_smtp.Esmtp=Convert.ToInt32(DbOper.GetSettingValue("isesmtp","1","是否采用ESMTP邮件发送方式"));
				}
			}
			refreshinfocount();
		}			
	}
}
