/*
 * Checking and alerting part of the main monitoring form. Timer ticks start a check on a new
 * thread only while its cb_ischeck* flag is clear, and each check clears its flag when it ends, so
 * at most one run of each kind is active. A check refreshes its list view rows and sets its status
 * picture: yellow while running, red on any failure, green when all pass, and gray when the
 * category is switched off. Alerts are queued through Addmsg no earlier than a per-category
 * next-send time. Getmsg acts on incoming SMS commands, Sendmsg sends queued SMS and mail, and
 * Register checks a trial record.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Data;
using Spy;
using System.Text;
using System.Media;
using Microsoft.Win32;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.Drawing.Imaging;
using System.Data.OleDb;
using System.Management;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.ComponentModel.Design;
using System.Data.Common;
namespace Spy
{
	public partial class Spy : System.Windows.Forms.Form
	{
		//服务监控
		private void TestSer()
		{
			// flag stays 0 while every service runs; the first stopped service sets it to 2, so
			// the red picture is assigned only once per pass.
			int flag = 0;
			// Green turns yellow to show a check in progress; a red picture stays red until the
			// pass decides the final colour.
			if (pb_ser.Image == pb_green.Image)
			{
				pb_ser.Image = pb_yellow.Image;
			}
			for(int i=0;i<ci_ser_count;i++)
			{
				cclass_ser[i].get_service();
				lv_ser.Items[i].SubItems[3].Text = cclass_ser[i].status.ToString();
				// Any status whose text is not "Running" counts as down and colours the row red.
				if (cclass_ser[i].status.ToString() != "Running")
				{
					lv_ser.Items[i].BackColor =System.Drawing.Color.Red;
					currentTime = System.DateTime.Now;
					// ser_sendTM is shared by all services, so only one alert is queued per
					// interval no matter how many services are down.
					if (currentTime.ToUniversalTime()>=ser_sendTM.ToUniversalTime()&&cb_isconnected)
					{
						string str_sendmail = "O";
						string str_sendsmsno = "";
						string str_sendmsg = "服务器小侦探，服务监控有了新发现，请及时解决";
						string str_sendsmsmsg = "服务器："+cclass_ser[i].svrname+"的服务："+ cclass_ser[i].servicename+"已停止！请及时解决";
						Addmsg(str_sendmail,str_sendsmsno,str_sendmsg,str_sendsmsmsg,"","service");
						// Hours 8 through 22 use the work-time interval (default 10 minutes), and
						// other hours use the spare-time interval (default 60). For example, a
						// stop found at 23:15 allows the next alert at 00:15.
						if (currentTime.Hour>=8&&currentTime.Hour<=22)
						{
							ser_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("service_worktime","10","服务器服务工作时间报警的间隔时间")));
						}
						else
						{
							ser_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("service_sparetime","60","服务器服务休息时间报警的间隔时间")));
						}
					}
					if (flag!=2)
					{
						pb_ser.Image = pb_red.Image;
						flag =2;						
					}
				}
				else
				{
					lv_ser.Items[i].BackColor =System.Drawing.Color.White;
				}
			}
			// flag still 0 means no service failed in this pass, so the picture goes back to
			// green.
			if (flag<1)
			{
				pb_ser.Image = pb_green.Image;
			}
			// An unchecked category overrides any colour with gray, even one set red in this pass.
			if (!cb_service.Checked)
			{				
				pb_ser.Image = pb_gray.Image;
			}
			// Clearing the flag lets the next timer tick start another pass.
			cb_ischeckser = false;
		}
		//性能监控
		private void TestPer()
		{
			int flag = 0;
			if (pb_per.Image == pb_green.Image)
			{
				pb_per.Image = pb_yellow.Image;
			}

			// testcpucount counts passes; on the 100th pass the CPU over-limit counters are
			// evaluated and then the pass count restarts.
			testcpucount++;
			for(int i=0;i<ci_per_count;i++)
			{
				cclass_per[i].get_per_value();
				if (DbOper.GetSettingValue("PerLog","1","性能记录日志")=="1")	
				{
					DateTime now = System.DateTime.Now;
					TimeSpan span =now.TimeOfDay;
					// TimeOfDay is compared to the tick, so a row is skipped only when the clock
					// reads exactly the last logged instant; PerLogTime is shared by all servers.
					if (span.CompareTo(PerLogTime.TimeOfDay)!=0)
					{
						PerLogTime = System.DateTime.Now;
						now = System.DateTime.Now;
						now = now.ToLocalTime();
						// The server name has its quotes doubled before it goes into the SQL text;
						// every figure is rounded to two decimal places.
						DbOper.dealdata("INSERT INTO perlog(server, logtime, cpuusage, memusage, memusageper, cpu_peak, mem_peak) VALUES ('"+(cclass_per[i].svrname ?? "").Replace("'","''")+"','"+now.ToString()+"',"+System.Math.Round(cclass_per[i].cpu_usage_per,2)+","+System.Math.Round(cclass_per[i].mem_usage,2)+","+System.Math.Round(cclass_per[i].mem_usage_per,2)+","+System.Math.Round(cclass_per[i].cpu_usage_per_peak,2)+","+System.Math.Round(cclass_per[i].mem_usage_peak,2)+")");
					}
				}
				if (cclass_per[i].checkcpu)
				{
					lv_per.Items[i].SubItems[1].Text = System.Math.Round(cclass_per[i].cpu_usage_per,2)+"%";
					lv_per.Items[i].SubItems[4].Text = System.Math.Round(cclass_per[i].cpu_usage_per_peak,2)+"%";
					// CPU above cpuup turns the row red at once, but an alert waits for the
					// 100-pass evaluation below.
					if (cclass_per[i].cpu_usage_per > cclass_per[i].cpuup)
					{		
						lv_per.Items[i].BackColor =System.Drawing.Color.Red;		
						if (flag!=1)
						{
							pb_per.Image = pb_red.Image;
							flag =1;
						}
						// An alert is considered only on the 100th pass and only when
						// cpu_overup_count is above cpucount. For example, cpucount 30 with a
						// count of 45 qualifies; a count of 20 does not.
						if (testcpucount == 100 && cclass_per[i].cpu_overup_count > cclass_per[i].cpucount)
						{	
							currentTime = System.DateTime.Now;	
							if (currentTime.ToUniversalTime()>=per_sendTM.ToUniversalTime()&&cb_isconnected)
							{
								string str_sendmail = "O";
								string str_sendsmsno = "";
								string str_sendmsg = "服务器小侦探，性能监控有了新发现，请及时解决";
								string str_sendsmsmsg = "服务器："+cclass_per[i].svrname+"的CPU使用率超过限额："+cclass_per[i].cpuup+"%，最高："+cclass_per[i].cpu_usage_per_peak+"%，次数："+cclass_per[i].cpu_overup_count;
								Addmsg(str_sendmail,str_sendsmsno,str_sendmsg,str_sendsmsmsg,"","performance");
								if (currentTime.Hour>=8&&currentTime.Hour<=22)
								{
									per_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("per_worktime","10","服务器性能工作时间报警的间隔时间")));
								}
								else
								{
									per_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("per_sparetime","60","服务器性能休息时间报警的间隔时间")));
								}
							}
							// The counter is reset only when it exceeded cpucount at the 100th
							// pass; a lower count carries over into the next window.
							cclass_per[i].cpu_overup_count = 0;
							if (flag!=2)
							{
								pb_per.Image = pb_red.Image;
								flag =2;
							}
						}		
					}
					else
					{
						// Only a red row is turned white here, so a row reaches this branch
						// without being recoloured otherwise.
						if (lv_per.Items[i].BackColor ==System.Drawing.Color.Red)
						{
							lv_per.Items[i].BackColor =System.Drawing.Color.White;
						}
					}
				}
				else
				{
					// "--" marks the CPU columns of a server whose CPU is not monitored.
					lv_per.Items[i].SubItems[1].Text = "--";
					lv_per.Items[i].SubItems[4].Text = "--";
				}
				if (cclass_per[i].checkmem)
				{
					lv_per.Items[i].SubItems[2].Text = System.Math.Round(cclass_per[i].mem_usage,2)+"M";
					lv_per.Items[i].SubItems[3].Text = System.Math.Round(cclass_per[i].mem_usage_per,2)+"%";
					lv_per.Items[i].SubItems[5].Text = System.Math.Round(cclass_per[i].mem_usage_peak,2)+"M";
					// Memory compares mem_usage in megabytes with memup and alerts without the
					// 100-pass window, sharing per_sendTM with the CPU alert.
					if (cclass_per[i].mem_usage>cclass_per[i].memup)
					{
						lv_per.Items[i].BackColor =System.Drawing.Color.Red;
						currentTime = System.DateTime.Now;
						if (currentTime.ToUniversalTime()>=per_sendTM.ToUniversalTime()&&cb_isconnected)
						{
							string str_sendmail = "O";
							string str_sendsmsno = "";
							string str_sendmsg = "服务器小侦探，性能监控有了新发现，请及时解决";
							string str_sendsmsmsg = "服务器："+cclass_per[i].svrname+"的内存超过限额："+System.Math.Round(cclass_per[i].memup,2)+"M，现为："+System.Math.Round(cclass_per[i].mem_usage,2)+"M("+System.Math.Round(cclass_per[i].mem_usage_per,2)+"%)，最高："+System.Math.Round(cclass_per[i].mem_usage_peak,2)+"M";
							Addmsg(str_sendmail,str_sendsmsno,str_sendmsg,str_sendsmsmsg,"","performance");
							if (currentTime.Hour>=8&&currentTime.Hour<=22)
							{
								per_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("per_worktime","10","服务器性能工作时间报警的间隔时间")));
							}
							else
							{
								per_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("per_sparetime","60","服务器性能休息时间报警的间隔时间")));
							}
						}
						if (flag!=2)
						{
							pb_per.Image = pb_red.Image;
							flag =2;
						}
					}
					else
					{
						// When memory is monitored and within its limit, this white also clears
						// any red the CPU check set for the row in the same pass.
						lv_per.Items[i].BackColor =System.Drawing.Color.White;
					}
				}
				else
				{
					lv_per.Items[i].SubItems[2].Text = "--";
					lv_per.Items[i].SubItems[3].Text = "--";
					lv_per.Items[i].SubItems[5].Text = "--";
				}
				
			}
			// 每100次检查后重新计数，这一次超限的各台服务器都已判断过
			if (testcpucount == 100)
			{
				testcpucount = 0;
			}
			if (flag<1)
			{
				pb_per.Image = pb_green.Image;
			}
			if (!cb_performance.Checked)
			{				
				pb_per.Image = pb_gray.Image;
			}
			cb_ischeckper = false;
		}
		//网站监控
		private void Testurl()
		{
			int flag = 0;
			if (pb_web.Image == pb_green.Image)
			{
				pb_web.Image = pb_yellow.Image;
			}
			for(int i=0;i<ci_web_count;i++)
			{
				cclass_web[i].Get_http();
				lv_web.Items[i].SubItems[1].Text = cclass_web[i].status;
				lv_web.Items[i].SubItems[2].Text = cclass_web[i].msg;
				// Any status text other than "正常" is a failure; msg holds the reason shown in
				// column 2 and in the alert.
				if (cclass_web[i].status.ToString() != "正常")
				{
					lv_web.Items[i].BackColor =System.Drawing.Color.Red;
					currentTime = System.DateTime.Now;
					// web_sendTM throttles web alerts the same way the service and performance
					// times do, with its own work and spare intervals.
					if (currentTime.ToUniversalTime()>=web_sendTM.ToUniversalTime()&&cb_isconnected)
					{
						Addmsg("O","","服务器小侦探，网站监控有了新发现，请及时解决","网址："+cclass_web[i].url+"访问出错误，原因："+cclass_web[i].msg,"","web");

						
						if (currentTime.Hour>=8&&currentTime.Hour<=22)
						{
							web_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("web_worktime","10","网站监控工作时间报警的间隔时间")));
						}
						else
						{
							web_sendTM=currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("web_sparetime","60","网站监控休息时间报警的间隔时间")));
						}
					}
					if (flag!=2)
					{
						pb_web.Image = pb_red.Image;
						flag =2;						
					}
				}
				else
				{
					lv_web.Items[i].BackColor =System.Drawing.Color.White;
				}
			}
			if (flag<1)
			{
				pb_web.Image = pb_green.Image;
			}
			if (!cb_web.Checked)
			{				
				pb_web.Image = pb_gray.Image;
			}
			cb_ischeckweb = false;
		}
		//端口监控
		private void tmr_port_Tick(object sender, System.EventArgs e)
		{
			// The tick is ignored while the previous port check is still running.
			if (cb_ischeckport)
			{
				return;
			}
			else
			{
				// With no ports configured, the picture turns gray and no thread is started.
				if (ci_port_count==0)
				{
					pb_port.Image = pb_gray.Image;
					return;
				}
				// The flag is set before the thread starts, so a tick arriving meanwhile cannot
				// start a second check.
				cb_ischeckport = true;
				Thread thread = new Thread(new ThreadStart(TestPort));
				thread.Start();
			}
		}
      
		//端口监控相关
		#region 端口监控
		private void tb_port_ip_GotFocus(object sender, System.EventArgs e)
		{
            // On entering an empty IP box with a server name given, the box is filled with the
            // first address that DNS returns; any lookup error leaves it empty.
            if (tb_port_ip.Text.Trim() == "" && tb_port_svrname.Text != "")
            {
                try
                {
                    IPHostEntry myHost = System.Net.Dns.GetHostByName(this.tb_port_svrname.Text);
                    IPAddress[] IpAry = myHost.AddressList;
                    tb_port_ip.Text = IpAry[0].ToString();
                }
                catch
                { 
                }
            }
		}

		private void tb_icmp_ip_GotFocus(object sender, System.EventArgs e)
		{
            // Same fill-in as for the port tab, using the ICMP tab's server name and IP boxes.
            if (tb_icmp_ip.Text.Trim() == "" && tb_icmp_svrname.Text != "")
            {
                try
                {
                    IPHostEntry myHost = System.Net.Dns.GetHostByName(this.tb_icmp_svrname.Text);
                    IPAddress[] IpAry = myHost.AddressList;
                    tb_icmp_ip.Text = IpAry[0].ToString();
                }
                catch
                { 
                }
            }
		}

		/// <summary>
		/// Returns "正常" when a TCP connection to strIP:iPort opens and a short ASCII probe is sent,
		/// "不正常" when connecting fails, and "发送数据失败" when sending fails. IPAddress.Parse throws on
		/// text that is not an address, and the socket is IPv4 only.
		/// </summary>
		public string check_port(string strIP, int iPort)
		{
			string RetStr = "";
			Socket socket;
			IPAddress IP = IPAddress.Parse(strIP);
			IPEndPoint ie = new IPEndPoint(IP, iPort);
			socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);                
			socket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,1000);
			try
			{
				socket.Connect(ie);
			}
			catch
			{
				socket.Close();
				return "不正常";
			}
			string sendmsg = "ClientSend";
			Byte[] byData = Encoding.ASCII.GetBytes(sendmsg);
			try
			{
				socket.Send(byData,byData.Length,0);
			}
			catch (Exception ex)
			{
				errlog.WriteLog("错误：(端口监控，发送数据失败)"+ex.Message);
				socket.Close();
				return "发送数据失败";
			}
			// On success the socket is shut down in both directions and closed before the result
			// is returned; the failure paths close it before returning.
			socket.Shutdown(SocketShutdown.Both);
			socket.Close();
			if (RetStr == "")
			{
				RetStr = "正常";
			}
			return RetStr;
		}
		#endregion

	#region 事件		
		private void lv_ser_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void lv_port_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}
		
		private void tp_web_Click(object sender, System.EventArgs e)
		{
		
		}
		//增加一个网站监控
		private void btn_web_add_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			string sql="";
			// Once ci_web_count reaches ci_maxcount, clicks do nothing; an empty URL also returns
			// without change.
			if(this.ci_web_count<this.ci_maxcount)
			{
				if (tb_web_url.Text == "")
				{       
					this.Cursor = Cursors.Default;
					return;
				}
				else
				{       
					cclass_web[ci_web_count] = new class_web();
					cclass_web[ci_web_count].url = tb_web_url.Text;
					// The new URL is checked once right away, so its row shows a real status as
					// soon as it is added.
					cclass_web[ci_web_count].Get_http();
					DbOper.SvrListAdd("web","","","",0,0,0,0,0,"","",0,cclass_web[ci_web_count].url,"",0,0,"",ref sql);
					lv_web.Items.Add(tb_web_url.Text);
					lv_web.Items[lv_web.Items.Count-1].SubItems.Add(cclass_web[ci_web_count].status);
					lv_web.Items[lv_web.Items.Count-1].SubItems.Add(cclass_web[ci_web_count].msg);
					if (cclass_web[ci_web_count].status.ToString() != "正常")
					{
						lv_web.Items[lv_web.Items.Count-1].BackColor = System.Drawing.Color.Red;					
					}
					else
					{
						lv_web.Items[lv_web.Items.Count-1].BackColor = System.Drawing.Color.White;						
					}
					// The count is raised only after the row is added, so cclass_web[i] and list
					// row i keep the same index, which Testurl relies on.
					ci_web_count++;	
					tb_web_url.Text = "";
				}
			}
			this.Cursor = Cursors.Default;
		}
		#endregion
	   

		//网站监控相关
		#region 网站监控
		private void tmr_web_Tick(object sender, System.EventArgs e)
		{
			// The tick is ignored while a web check is running; with no sites configured the
			// picture turns gray and no thread starts.
			if (cb_ischeckweb)
			{
				return;
			}
			else
			{
				if (this.ci_web_count==0)
				{
					pb_web.Image = pb_gray.Image;
					return;
				}
				// The flag is set before the thread starts, and Testurl clears it when the pass
				// ends.
				cb_ischeckweb = true;
				Thread thread = new Thread(new ThreadStart(Testurl));
				thread.Start();
			}
		}
		#endregion
	  
	   
		

		#region 发送短信
		private void Sendmsg()
		{			
			isSendMsg = true;
			if (!cb_isconnected)
			{//离线没有发送
				return;
			}
			// SMS goes out only when the sender reports CanSend and both SMS switches are on.
			if (cclass_sms.CanSend && cb_sms_using && cb_sendsm)
			{
				cclass_sms.Sendmsg("");
			}

			if (cb_sendmail)
			{
				// Each call sends at most one queued mail; see SendMail.
				SendMail(this.DbOper);
			}
			refreshinfocount();
			isSendMsg = false;
		}

		//发送一封待发邮件
		private void SendMail(DBOperate DbOper)
		{
			string errmsg="";
			DataSet ds;
			class_mail_smtp mail = new class_mail_smtp();
			
			// Only the first unsent row (status 0) is sent per call. The row is then marked status
			// 1 with its send time, so repeated calls work through the queue one mail at a time.
			ds = DbOper.ShowData("select * from mailmsg where status = 0",ref errmsg);
			if (ds.Tables[0].Rows.Count>0)
			{
				// User name and password are copied only when Esmtp is 1; the server, mode and
				// sender are always copied.
				if (cclass_mail_smtp.Esmtp == 1)
				{
					mail.UserName = cclass_mail_smtp.UserName;
					mail.Password = cclass_mail_smtp.Password;
				}
				mail.Server = cclass_mail_smtp.Server;
				mail.Esmtp = cclass_mail_smtp.Esmtp;
				mail.From = cclass_mail_smtp.From;
				mail.To = ds.Tables[0].Rows[0]["address"].ToString();
				mail.Subject = ds.Tables[0].Rows[0]["title"].ToString();
				mail.Body = ds.Tables[0].Rows[0]["msg"].ToString();
				mail.SendMail();
				DbOper.dealdata("update mailmsg set status = 1,sendtime = '"+DateTime.Now.ToString()+"' where id ="+ds.Tables[0].Rows[0]["id"].ToString());
			}
		}
			
		#endregion
		
		#region 短信处理 
		//短信处理
		private void Getmsg()
		{
			string errmsg = "";
			string recmsg = "";
			// CanGet stays false while a message is handled and is set back on every return path,
			// so the next poll can read again.
			cclass_sms.CanGet = false;
			string str_cmd;
			EventArgs e;
			int intindex = 0;
			int intindexs = 0;
			int i = 0;
			str_cmd = cclass_sms.Getmsg(ref recmsg);
			if (DbOper.GetSettingValue("Verify_remoteuser","1","短信操作小侦探功能是否开启")=="1")
			{
				// An empty str_cmd means nothing was received; otherwise it is passed back as the
				// target of every reply.
				if (str_cmd=="")
				{
					cclass_sms.CanGet = true;
					return;	
				}
				else
				{
					// "?" in half- or full-width form returns the server list numbered by
					// cclass_per index, with CPU % and memory MB rounded to whole numbers, for
					// example "0：web01|35%|812M".
					if (recmsg=="?"||recmsg=="？")
					{
						recmsg = this.str_svrname+"的小侦探向您报告：";
						
						for (i=0;i<ci_per_count;i++)
						{
							recmsg = recmsg + "\n" + i +"："+ cclass_per[i].svrname + "|"+ Convert.ToString(Math.Round(cclass_per[i].cpu_usage_per,0)) +"%|" +Convert.ToString(Math.Round(cclass_per[i].mem_usage ,0))+"M";
						}
						recmsg = recmsg + " 命令S：服务状态，R：重启，M：关机，E：暂时短信报警2小时；请选择！";
						cclass_sms.Addmsg("O","",str_cmd,recmsg,"","");
						cclass_sms.CanGet = true;
						return;
					}
					// With verification on, the text after the first @ must equal the remoteuser
					// password, and only the part before @ is kept. For example, "2R@abc" with
					// password abc becomes "2R".
					if (DbOper.GetSettingValue("Verify_remoteuser","0","短信操作小侦探功能需要密码验证")=="1")
					{
						if (recmsg.IndexOf("@")<0)
						{
							cclass_sms.Addmsg("O","",str_cmd,"短信操作小侦探功能需要密码验证，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
							cclass_sms.CanGet = true;
							return;
						}
						DataSet ds = this.DbOper.ShowData("select * from users where userno ='remoteuser'",ref errmsg);
						if (ds.Tables.Count>0)
						{
							if (ds.Tables[0].Rows.Count>0)
							{
								if (recmsg.Substring(recmsg.IndexOf("@")+1,recmsg.Length-recmsg.IndexOf("@")-1)==ds.Tables[0].Rows[0]["password"].ToString())
								{
									recmsg = recmsg.Substring(0,recmsg.IndexOf("@"));
								}
								else
								{
									cclass_sms.Addmsg("O","",str_cmd,"您输入的密码错误，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
									cclass_sms.CanGet = true;
									return;
								}
							}
							else
							{
								cclass_sms.Addmsg("O","",str_cmd,"短信操作用户设置有问题，请与管理员联系！","","");
								cclass_sms.CanGet = true;
								return;
							}
						}
						else
						{
							cclass_sms.Addmsg("O","",str_cmd,"短信操作用户设置有问题，请与管理员联系！","","");
							cclass_sms.CanGet = true;
							return;
						}
					}
					// 密码前没有命令（如“@Z”）时没有可执行的操作
					if (recmsg=="")
					{
						cclass_sms.CanGet = true;
						return;
					}
					// The last character picks the command, in half- or full-width form, and the
					// text before it is the index. For example, "1S" lists the services of server
					// 1.
					if (recmsg.Substring(recmsg.Length-1,1)=="s"||recmsg.Substring(recmsg.Length-1,1)=="S"||recmsg.Substring(recmsg.Length-1,1)=="Ｓ")
					{
						if (recmsg.Length<2 || !ParseSmsIndex(recmsg, ci_per_count, out intindex))
						{
							cclass_sms.Addmsg("O","",str_cmd,"输入命令错误，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
							cclass_sms.CanGet = true;
							return;
						}
						// Services are matched by server name and listed with their own cclass_ser
						// index, which is the number a later T command expects.
						recmsg=cclass_per[intindex].svrname+"的监控的服务：";
						for(i=0;i<ci_ser_count;i++)
						{
							if (cclass_per[intindex].svrname==cclass_ser[i].svrname)
							{
								recmsg = recmsg + i +"：" + cclass_ser[i].servicename+"|"+cclass_ser[i].status +"\n";
							}
						}
						recmsg +="命令T：重启服务；请选择";
						cclass_sms.Addmsg("O","",str_cmd,recmsg,"","");
						
					}
					// After S, recmsg holds the reply, which ends in a Chinese character, so none
					// of the later command branches match it.
					if (recmsg.Substring(recmsg.Length-1,1)=="r"||recmsg.Substring(recmsg.Length-1,1)=="R"||recmsg.Substring(recmsg.Length-1,1)=="Ｒ")
					{
						// The index must be valid for both cclass_per and the list rows, so the
						// smaller of the two counts bounds it.
						if (recmsg.Length<2 || !ParseSmsIndex(recmsg, Math.Min(ci_per_count, lv_per.Items.Count), out intindex))
						{
							cclass_sms.Addmsg("O","",str_cmd,"输入命令错误，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
							cclass_sms.CanGet = true;
							return;
						}
						// Mono keeps no selection in a list whose handle was never made (its tab never shown)
						IntPtr handle = lv_per.Handle;
						// The reset handler acts on the selected row, so exactly the requested row
						// is selected before it is called.
						for(i=0;i<lv_per.Items.Count;i++)
						{
							lv_per.Items[i].Selected = false;
						}
						lv_per.Items[intindex].Selected = true;
						e = new EventArgs();
						// For R and M the reply is queued before the handler runs; for T, further
						// down, the handler runs first.
						cclass_sms.Addmsg("O","",str_cmd,"重启"+cclass_per[intindex].svrname+"服务器操作成功，功能稍候生效！","","");
						menuitem_per_reset_Click(this,e);
						cclass_sms.CanGet = true;
						return;
					}
					if (recmsg.Substring(recmsg.Length-1,1)=="m"||recmsg.Substring(recmsg.Length-1,1)=="M"||recmsg.Substring(recmsg.Length-1,1)=="Ｍ")
					{
						if (recmsg.Length<2 || !ParseSmsIndex(recmsg, Math.Min(ci_per_count, lv_per.Items.Count), out intindex))
						{
							cclass_sms.Addmsg("O","",str_cmd,"输入命令错误，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
							cclass_sms.CanGet = true;
							return;
						}
						IntPtr handle = lv_per.Handle;
						for(i=0;i<lv_per.Items.Count;i++)
						{
							lv_per.Items[i].Selected = false;
						}
						lv_per.Items[intindex].Selected = true;
						e = new EventArgs();
						cclass_sms.Addmsg("O","",str_cmd,"关闭"+cclass_per[intindex].svrname+"服务器操作成功，功能稍候生效！","","");
						menuitem_per_shutdown_Click(this,e);
						cclass_sms.CanGet = true;
						return;
					}
					if (recmsg.Substring(recmsg.Length-1,1)=="t"||recmsg.Substring(recmsg.Length-1,1)=="T"||recmsg.Substring(recmsg.Length-1,1)=="Ｔ")
					{
						if (recmsg.Length<2 || !ParseSmsIndex(recmsg, Math.Min(ci_ser_count, lv_ser.Items.Count), out intindexs))
						{
							cclass_sms.Addmsg("O","",str_cmd,"输入命令错误，请重新输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！","","");
							cclass_sms.CanGet = true;
							return;
						}
						IntPtr handle = lv_ser.Handle;
						for(i=0;i<lv_ser.Items.Count;i++)
						{
							lv_ser.Items[i].Selected = false;
						}
						lv_ser.Items[intindexs].Selected = true;
						e = new EventArgs();
						menuitem_ser_reset_Click(this,e);
						cclass_sms.Addmsg("O","",str_cmd,"重启"+cclass_ser[intindexs].svrname+"服务器的"+cclass_ser[intindexs].servicename+"服务操作成功，功能稍候生效！","","");
						cclass_sms.CanGet = true;
						return;
					}
					if (recmsg.Substring(recmsg.Length-1,1)=="e"||recmsg.Substring(recmsg.Length-1,1)=="E"||recmsg.Substring(recmsg.Length-1,1)=="Ｅ")
					{
						currentTime = System.DateTime.Now;
						// E moves every category's next-send time two hours ahead, so no alert is
						// queued until then.
						per_sendTM=currentTime.AddMinutes(120.0);
						ser_sendTM=currentTime.AddMinutes(120.0);
						port_sendTM=currentTime.AddMinutes(120.0);
						icmp_sendTM=currentTime.AddMinutes(120.0);
						web_sendTM=currentTime.AddMinutes(120.0);
						cclass_sms.Addmsg("O","",str_cmd,"暂停报警2小时操作成功，功能稍候生效！","","");						
						cclass_sms.CanGet = true;
						return;
					}
				}
			}
			cclass_sms.CanGet = true;
		}
		#endregion

		/// <summary>
		/// Everything but the last character must parse as an integer in [0, count). With count 5,
		/// "3R" gives index 3 and "12R" fails; with count 0, every index fails.
		/// </summary>
		private bool ParseSmsIndex(string cmd, int count, out int index)
		{
			return int.TryParse(cmd.Substring(0, cmd.Length - 1), out index) && index >= 0 && index < count;
		}

		/// <summary>
		/// Returns an empty string when use may continue, otherwise a message for the user. Failing
		/// to connect or query gives the online-use message, a non-empty testmsg is returned as it
		/// is, and exceeded trial limits give an expiry text.
		/// </summary>
		private string Register()
		{
			OleDbConnection RConn = new OleDbConnection();
			RConn.ConnectionString = this.cs_testconnstr;
			try
			{				
			    RConn.Open();
			}
			catch (Exception ex)
			{
				string temp = ex.Message;
				return "试用版本请使用联机方式!";
			}
			OleDbCommand myCommand;
            OleDbDataAdapter myda;
			DataSet myds = new DataSet();
            try
            {			
			    // The record is found by disk or network id; cpuid is not part of this lookup, but
			    // it is part of the update below.
			    myda= new OleDbDataAdapter("select * from userinfo where hdid  =? or macid  =?", RConn);
			    myda.SelectCommand.Parameters.AddWithValue("hdid", hdid ?? "");
			    myda.SelectCommand.Parameters.AddWithValue("macid", macid ?? "");
			    myda.Fill(myds);
                myda.Dispose();
            }
            catch (Exception ex)
            {
                string temp = ex.Message;
                return "试用版本请使用联机方式!";
            }
			try
			{
				if (myds.Tables.Count>0)
				{
					if (myds.Tables[0].Rows.Count>0)
					{
						if (myds.Tables[0].Rows[0]["testmsg"].ToString()!="")
						{
							string temp = myds.Tables[0].Rows[0]["testmsg"].ToString();
							return temp;
						}
						//读取时间和计数
						myCommand = new OleDbCommand("update userinfo set lasttime = getdate(),usedcount = usedcount + 1 where cpuid =? or hdid  =? or macid  =?", RConn);
						myCommand.Parameters.AddWithValue("cpuid", cpuid ?? "");
						myCommand.Parameters.AddWithValue("hdid", hdid ?? "");
						myCommand.Parameters.AddWithValue("macid", macid ?? "");
						myCommand.ExecuteNonQuery();
						myCommand.Dispose();
						// The trial ends once lasttime is more than 30 days after firsttime; a
						// lasttime on day 31 after day 0 gives the expiry message.
						if (Convert.ToDateTime(myds.Tables[0].Rows[0]["firsttime"]).AddDays(30)<Convert.ToDateTime(myds.Tables[0].Rows[0]["lasttime"]))
						{
							string temp = "您的试用期限已过，请联系"+myds.Tables[0].Rows[0]["saleman"].ToString()+"（"+myds.Tables[0].Rows[0]["salemanmobile"].ToString()+"）\n或者访问网址"+myds.Tables[0].Rows[0]["saleurl"].ToString() +"，将系统升级为正式版";
							return temp;
						}
						else if (Convert.ToInt32(myds.Tables[0].Rows[0]["usedcount"])>=Convert.ToInt32(myds.Tables[0].Rows[0]["limitcount"]))
						{
							string temp = "您的试用次数已过，请联系"+myds.Tables[0].Rows[0]["saleman"].ToString()+"（"+myds.Tables[0].Rows[0]["salemanmobile"].ToString()+"）\n或者访问网址"+myds.Tables[0].Rows[0]["saleurl"].ToString() +"，将系统升级为正式版";
							return temp;
						}
					}
					else
					{
						// An unknown machine gets a new trial row with usedcount 1 and both times
						// set to the database's current time, and this run is allowed.
						myCommand = new OleDbCommand("INSERT INTO userinfo(userno, servername, serialno, cpuid, hdid, macid, cpuidenc, hdidenc, macidenc,companyname, contactman, phone, mobie, version, istest, usedcount, limitcount,limitservers, firsttime, lasttime, ishelpsms,saleman,salemanmobile,saleurl,sentsms,sysmsg,testmsg,syscmd) VALUES ('',?,'',?,?,?,'','','','','','','',?,1,1,30,30,getdate(),getdate(),0,'李明','13800000000','http://www.monitor-vendor.example',0,'','','')", RConn);
						myCommand.Parameters.AddWithValue("servername", this.str_svrname ?? "");
						myCommand.Parameters.AddWithValue("cpuid", cpuid ?? "");
						myCommand.Parameters.AddWithValue("hdid", hdid ?? "");
						myCommand.Parameters.AddWithValue("macid", macid ?? "");
						myCommand.Parameters.AddWithValue("version", verson ?? "");
						myCommand.ExecuteNonQuery();
						myCommand.Dispose();	
					}
				}
				else
				{
					myCommand = new OleDbCommand("INSERT INTO userinfo(userno, servername, serialno, cpuid, hdid, macid, cpuidenc, hdidenc, macidenc,companyname, contactman, phone, mobie, version, istest, usedcount, limitcount,limitservers, firsttime, lasttime, ishelpsms,saleman,salemanmobile,saleurl,sentsms,sysmsg,testmsg,syscmd) VALUES ('',?,'',?,?,?,'','','','','','','',?,1,1,30,30,getdate(),getdate(),0,'李明','13800000000','http://www.monitor-vendor.example',0,'','','')", RConn);
					myCommand.Parameters.AddWithValue("servername", this.str_svrname ?? "");
					myCommand.Parameters.AddWithValue("cpuid", cpuid ?? "");
					myCommand.Parameters.AddWithValue("hdid", hdid ?? "");
					myCommand.Parameters.AddWithValue("macid", macid ?? "");
					myCommand.Parameters.AddWithValue("version", verson ?? "");
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();	
				}
			}
			catch (Exception ex)
			{
				string temp = ex.Message;
				return "试用版本请使用联机方式!";
			}
			finally
			{
				// The finally closes the connection on every exit from this try block, including
				// the early testmsg and limit returns.
				if (RConn.State != ConnectionState.Closed)
				{					
				    RConn.Close();
				}
			}
			return "";
		}
	}

}
