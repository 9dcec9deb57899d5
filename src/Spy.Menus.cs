/*
 * Event handlers and helpers for the monitoring form. They add and remove ICMP ping targets, run
 * the periodic ICMP check on a background thread, fill edit boxes and pick context menus from
 * list-view selections, start, stop and restart Windows services, and reboot or shut down remote
 * machines through WMI. State lives in arrays such as cclass_icmp, cclass_ser and cclass_per, each
 * with a count field; slot i matches row i of the list view shown beside it, and the adds and
 * removes here change both together. Busy flags such as cb_ischeckicmp and cb_ischeckper keep
 * timer ticks from overlapping running checks, and rows in the svrlist table mirror the monitored
 * objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy 
{
		public partial class Spy : System.Windows.Forms.Form
	{
		/// <summary>
		/// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
		/// O'Neil becomes O''Neil. A null value is returned unchanged.
		/// </summary>
		private static string SqlQuote(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		#region////////
		#region 定义要监控的对象类
		/// <summary>
		/// Adds one ICMP target. It pings the host once so the new row shows a status at once,
		/// stores the target in svrlist, appends a list row and then takes the next array slot. Row
		/// index and array slot stay equal because both are appended at position ci_icmp_count.
		/// </summary>
		private void btn_icmp_add_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			string strErr="";
			// A full array makes the handler return quietly, restoring only the cursor.
			if ( ci_icmp_count >= ci_maxcount )
			{
				this.Cursor = Cursors.Default;
				return;
			}
			// NUL characters are stripped before trimming, so a box holding only "\0" and spaces
			// counts as empty.
			if( tb_icmp_ip.Text.Replace("\0","").Trim()=="")
			{
				MessageBox.Show("请输入主机的IP地址！","警告",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				this.Cursor = Cursors.Default;
				return;
			}
			cclass_icmp[ci_icmp_count] = new class_icmp();
			cclass_icmp[ci_icmp_count].svrname = tb_icmp_svrname.Text;
			cclass_icmp[ci_icmp_count].ipadd = tb_icmp_ip.Text;
			int ret;
			// A setting value of "1" selects PingHost; any other value selects PingHost2.
			if (DbOper.GetSettingValue("icmp_function", "2", "主机连接使用ICMP协议的函数") == "1") 
			{
				ret = cclass_icmp[ci_icmp_count].ping.PingHost(cclass_icmp[ci_icmp_count].ipadd);
			}
			else
			{
				ret = cclass_icmp[ci_icmp_count].ping.PingHost2(cclass_icmp[ci_icmp_count].ipadd);
			}

			// Only the type, server name and IP are filled for an icmp row; the other positional
			// arguments are passed as empty strings or zero.
			DbOper.SvrListAdd("icmp",cclass_icmp[ci_icmp_count].svrname,"","",0,0,0,0,0,"",cclass_icmp[ci_icmp_count].ipadd,0,"","",0,0,"",ref strErr);
			lv_icmp.Items.Add(tb_icmp_svrname.Text);
			lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ipadd);
			// A nonzero ping result counts as failure: the bytes column is left blank and the row
			// turns red. On success the byte count is shown and the row is white. The three
			// sub-items are added in the order time, bytes, status to match the list columns.
			if (ret != 0) 
			{
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.timeConsume.ToString());
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add("");
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.status);
				lv_icmp.Items[lv_icmp.Items.Count-1].BackColor = Color.Red;
			} 
			else 
			{
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.timeConsume.ToString());
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.bytescount.ToString());
				lv_icmp.Items[lv_icmp.Items.Count-1].SubItems.Add(cclass_icmp[ci_icmp_count].ping.status);
				lv_icmp.Items[lv_icmp.Items.Count-1].BackColor =  Color.White;
			}

			// The count is incremented only after the row is built, because every line above uses
			// ci_icmp_count as the new slot.
			ci_icmp_count ++;

			tb_icmp_svrname.Focus();
			tb_icmp_svrname.Text = "";
			tb_icmp_ip.Text = "";

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Refuses to delete while cb_ischeckicmp is set, the flag that tmr_icmp_Tick raises before
		/// it starts TestPing. This keeps the array from being shifted while a check is in
		/// progress.
		/// </summary>
		private void btn_icmp_del_Click(object sender, System.EventArgs e)
		{
			if (cb_ischeckicmp) 
			{
					MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					return;
			}


			int index;

			int count;
			count = lv_icmp.SelectedItems.Count;
			string tmp_ip="";
			// Runs once per selected row but always reads SelectedItems[0]. Removing that row at
			// the end of each pass moves the next selected row to position 0. Example: with rows 2
			// and 5 selected, the first pass removes row 2, and the old row 5 becomes row 4 and
			// SelectedItems[0].
			for ( int i=0;i <= count-1;i++)
			{
				index = lv_icmp.SelectedItems[0].Index;
				tmp_ip=cclass_icmp[index].ipadd;
				// Shifts later slots left by one so that slot i still matches list row i after the
				// row is removed.
				for (int j = index; j < ci_icmp_count ; j ++ )
				{
					cclass_icmp[j] = cclass_icmp[j+1] ;
				}
				// The delete matches on type and IP, so every icmp row in svrlist with this IP is
				// removed.
				DbOper.dealdata("delete from svrlist where type = 'icmp' and ip = '"  + SqlQuote(tmp_ip) + "'");

				ci_icmp_count--;
			
				lv_icmp.SelectedItems[0].Remove();			
			}

			
		}

		private void tb_icmp_ip_TextChanged(object sender, System.EventArgs e)
		{
		}

		#endregion
		#endregion
		
		#region///////////////
		#region ICMP监控

		/// <summary>
		/// Starts at most one ICMP check at a time. A tick is skipped while the previous check is
		/// still flagged as running. With no targets it only shows the gray image. Otherwise the
		/// busy flag is set here on the UI thread, before the thread starts, so the next tick
		/// cannot launch a second TestPing.
		/// </summary>
		private void tmr_icmp_Tick(object sender, System.EventArgs e)
		{

			if (cb_ischeckicmp) 
			{
				return;
			}
			if (ci_icmp_count == 0) 
			{
				pb_icmp.Image = pb_gray.Image;
				return;
			}

			cb_ischeckicmp = true;

			//启动一个线程进行监控
			System.Threading.Thread t1 = new System.Threading.Thread(new System.Threading.ThreadStart(TestPing));
			t1.Start();
			
		}

		/// <summary>
		/// Enabling the checkbox clears cb_ischeckicmp so a flag left set earlier does not block
		/// the first tick. Disabling it stops the timer and greys the indicator.
		/// </summary>
		private void cb_icmp_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_checkicmp = cb_icmp.Checked;
			tmr_icmp.Enabled = cb_icmp.Checked;
			if (!cb_icmp.Checked) 
			{
				pb_icmp.Image = pb_gray.Image;				
			} 
			else 
			{
				cb_ischeckicmp = false;
			}
		}
		#endregion
		#endregion

		#region 服务监控
		/// <summary>
		/// Restarts each service whose TimerHandle is the timed-restart value and whose time of day
		/// matches timer_time. The times are compared as long time strings, so the date is ignored
		/// and the match is to the second; for example a Timer of 02:30:00 on any day matches a
		/// timer_time of 02:30:00.
		/// </summary>
		private void Ser_Timer_Reset()
		{
			for (int i = 0;i< ci_ser_count; i++ )
			{
				if (cclass_ser[i].TimerHandle == "服务定时重启" && 
					cclass_ser[i].Timer.ToLongTimeString() == timer_time.ToLongTimeString()) 
				{
					cclass_ser[i].reset_service();
				}
			}
		}

		/// <summary>
		/// Restarts due servers and drops them from monitoring. cb_ischecktimer_per stops re-entry.
		/// The method then polls once a second until cb_ischeckper clears and sets that flag
		/// itself, so the performance check stays out while entries are removed. At the end it
		/// clears both flags and cb_ischecktimer.
		/// </summary>
		private void Per_Timer_Reset()
		{
			if (cb_ischecktimer_per) 
			{
				return;
			}

			cb_ischecktimer_per = true;
			// Blocks the calling thread one second per poll until the performance check releases
			// its flag.
			while (cb_ischeckper) 
			{
				System.Threading.Thread.Sleep(1000);
			}
			cb_ischeckper = true;


			//循环遍历所有需要定时重启的服务器
			//由下到上
			for (int i = ci_per_count-1;i>=0 ;i-- )
			{
				//如果该服务器需要定时重启
				if (cclass_per[i].TimerHandle == "服务器定时重启" && 
					cclass_per[i].Timer.ToLongTimeString() == timer_time.ToLongTimeString()) 
				{
					cclass_per[i].reset_machine();

					//重启后从监控对象获取该服务器信息并从列表中移除
					for(int j = i;j < ci_per_count-1 ;j++)
					{
						cclass_per[j] = cclass_per[j+1] ;
					}
					ci_per_count --;
					lv_per.Items[i].Remove();
				}
			}
			
			cb_ischeckper = false;
			cb_ischecktimer_per = false;			
			cb_ischecktimer = false;
		}


		#endregion
		/// <summary>
		/// Runs NET.EXE from the system directory with "USE \\server password" plus
		/// "/USER:[domain\]user" when a user is given, and returns whatever the process wrote to
		/// standard error. Example: srv1, bob, pw, dom gives USE \\srv1 pw /USER:dom\bob. An empty
		/// result means NET reported no error. ReadToEnd waits until the process closes its error
		/// stream.
		/// </summary>
		private string SvrVerify(string SvrName,string UserName,string PassWord,string Domain)
		{
			string cmdCommand;
			cmdCommand = "USE \\\\" + SvrName + " "  + PassWord;
			if(UserName !="")
			{
				cmdCommand = cmdCommand + " /USER:" ;
				if (Domain != "") 
				{
					cmdCommand = cmdCommand + Domain + "\\";
				}
				cmdCommand = cmdCommand + UserName;
			}
			string cmdFile;
			cmdFile = System.Environment.SystemDirectory;

			System.Diagnostics.Process Proc = new System.Diagnostics.Process();
			Proc.StartInfo.FileName = cmdFile + "\\NET.EXE";
			Proc.StartInfo.Arguments = cmdCommand;
			Proc.StartInfo.UseShellExecute = false;
			Proc.StartInfo.CreateNoWindow = true;
			Proc.StartInfo.RedirectStandardOutput = true; 
			Proc.StartInfo.RedirectStandardError = true;
			Proc.Start();

			string errmsg; 
			errmsg = Proc.StandardError.ReadToEnd();
			Proc.Close();

			return errmsg;
		}
		/// <summary>
		/// After the Config dialog is confirmed, rereads the DataBase section of Config.ini and
		/// decrypts each value. It builds an OLE DB connection string for SQL Server or Access; any
		/// other type leaves mainconnstr as it was. If the string changed, cclass_info[0], the
		/// entry shown as row 0 of lv_info, is pointed at the new database. Otherwise the form is
		/// marked connected and GetSysSetting reloads the monitored objects.
		/// </summary>
		private void btnsetting1_Click(object sender, System.EventArgs e)
		{
			// The old string is kept so a change can be detected after the dialog closes.
			string tmp_mainConnStr = mainconnstr;
			Config  p = new Config(mainconnstr);
			if(p.ShowDialog()==DialogResult.OK)
			{
				string strErr="";
				IniFile myIni=new IniFile(Application.StartupPath+"\\Config.ini");
				//从Config.INI文件读取数据
				string connType=myIni.IniReadValue("DataBase","ConnType");
				string svrName=myIni.IniReadValue("DataBase","SvrName");
				string dbName=myIni.IniReadValue("DataBase","DBName");
				string userName=myIni.IniReadValue("DataBase","UserName");
				string password=myIni.IniReadValue("DataBase","PassWord");
				//解密
				myIni.DecryptString(ref connType);
				myIni.DecryptString(ref svrName);
				myIni.DecryptString(ref dbName);
				myIni.DecryptString(ref userName);
				myIni.DecryptString(ref password);
				if(connType=="MS SQL Server")
				{
					mainconnstr="Provider=SQLOLEDB.1;Persist Security Info=False;User ID="+userName+";Initial Catalog="+dbName+";Password="+password+";Data Source="+svrName+";Use Procedure for Prepare=1;Auto Translate=True;Packet Size=4096;Workstation ID="+svrName+";Use Encryption for Data=false;Tag with column collation when possible=False";
				}
				if(connType=="Microsoft Access")
				{
					// For Access the database name is the file path placed in Data Source, and the
					// server name is not used.
					mainconnstr="Provider=Microsoft.Jet.OLEDB.4.0;User ID="+userName+";Data Source="+dbName+";Password="+password+";Mode=Share Deny None;Extended Properties=\"\";";
				}
				// DbOper gets the new string before the test, so later DbOper calls use it even
				// when the test fails.
				DbOper.mcnStr = mainconnstr;

				
				if (!DbOper.TestDB(mainconnstr,ref strErr))
				{
					cb_isconnected = false;
					MessageBox.Show(this,"数据库连接不正常，请设置!","错误",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					return;
				}
				else
				{
					if (tmp_mainConnStr != mainconnstr) 
					{
						//初始化监控数据库类.
						Spy mainSpy = new Spy();
						cclass_info[0].svrname = svrName;
						cclass_info[0].dbname = dbName;
						cclass_info[0].user = userName;
						cclass_info[0].pwd = password;
						// The mail and SMS flags are read through the new connection; a value of
						// "1" turns them on.
						cclass_info[0].sendmail = DbOper.GetSettingValue("Mail","0","邮件发送") == "1";
						cclass_info[0].sendsm = DbOper.GetSettingValue("Sms","0","短信发送") == "1";
						cclass_info[0].SetConStr();
						cclass_info[0].gettopid();
						//更新参数设置里面的监控数据库节点.
						lv_info.Items[0].Text = cclass_info[0].svrname + "监控数据库" ;
						// Status columns 2 to 5 are blanked because they described the previous
						// database.
						lv_info.Items[0].SubItems[1].Text = cclass_info[0].dbname;
						lv_info.Items[0].SubItems[2].Text = "";
						lv_info.Items[0].SubItems[3].Text = "";
						lv_info.Items[0].SubItems[4].Text = "";
						lv_info.Items[0].SubItems[5].Text = "";
					}
					else 
					{
						cb_isconnected = true;
						//读取各个监控对象的监控对象清单，并对相应的监控对象进行初始化
						GetSysSetting();
					}
				}//else(if (!DbOper.TestDB(mainconnstr)))
			}
		}
		
		/// <summary>
		/// With exactly one row selected, copies that server's credentials and CPU and memory
		/// thresholds into the edit boxes. On a right click the context menu is attached only for a
		/// single selection, so the menu handlers can read SelectedItems[0].
		/// </summary>
		private void lv_per_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (lv_per.SelectedItems.Count == 1 )
			{							
				int index = lv_per.SelectedItems[0].Index;
				tb_per_svrname.Text = cclass_per[index].svrname;
				tb_per_user.Text = cclass_per[index].users;			
				tb_per_pwd.Text = cclass_per[index].pwd;
				if (cclass_per[index].checkcpu) 
				{
					ck_per_cpu.Checked = true;
				} 
				else 
				{
					ck_per_cpu.Checked = false;
				}
				tb_per_cpuup.Text = cclass_per[index].cpuup.ToString();
				tb_per_cpu_count.Text = cclass_per[index].cpucount.ToString() ;

				if (cclass_per[index].checkmem) 
				{
					cb_per_mem.Checked = true;
				} 
				else 
				{
					cb_per_mem.Checked = false;
				}
				tb_per_memup.Text = cclass_per[index].memup.ToString();
			}
			if(e.Button == MouseButtons.Right) 
			{
				int count;
				count = lv_per.SelectedItems.Count;

				if (count != 1) 
				{
					lv_per.ContextMenu = null;
					return;
				}
				
				lv_per.ContextMenu = this.Menu_performance;
			}
		}

		/// <summary>
		/// Copies the selected port target into the edit boxes when exactly one row is selected.
		/// </summary>
		private void lv_port_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (lv_port.SelectedItems.Count == 1 )
			{
				int index = lv_port.SelectedItems[0].Index;
				tb_port_svrname.Text = cclass_port[index].svrname;
				tb_port_ip.Text = cclass_port[index].ipadd;
				tb_port_port.Text = cclass_port[index].port.ToString();				
			}
		}
		private void lv_web_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lv_web.SelectedItems.Count == 1 )
			{
				int index = lv_web.SelectedItems[0].Index;
				tb_web_url.Text = cclass_web[index].url;			
			}
		}

		private void lv_web_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Loads the selected database entry into the edit boxes. The server box is disabled for
		/// Access, which has no server name. On a right click the menu is attached only when
		/// exactly one row is selected.
		/// </summary>
		private void lv_info_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (lv_info.SelectedItems.Count == 1 )
			{
				int index = lv_info.SelectedItems[0].Index;
				cb_info_conntype.Text = cclass_info[index].conntype;
				tb_info_svrname.Text = cclass_info[index].svrname;
				tb_info_dbname.Text	 = cclass_info[index].dbname;

				if (cb_info_conntype.Text == "Microsoft Access") 
				{
					tb_info_svrname.Enabled = false;
				}
				else 
				{
					tb_info_svrname.Enabled = true;
				}

				tb_info_user.Text = cclass_info[index].user;			
				tb_info_pwd.Text = cclass_info[index].pwd;
				ck_info_mail.Checked = cclass_info[index].sendmail ;
				ck_info_sm.Checked = cclass_info[index].sendsm;
			} 
			if(e.Button == MouseButtons.Right) 
			{
				int count;
				count = lv_info.SelectedItems.Count;

				if (count != 1) 
				{
					lv_info.ContextMenu = null;
					return;
				}

				lv_info.ContextMenu = this.Menu_info;

			}
		}

		#region/////////

		#region 录入帐户和密碼時選擇已列出的主機名，自動錄入帳户和密碼
		/// <summary>
		/// When the user box gets focus, looks for the same server name among monitored services
		/// and copies its credentials. The loop does not break, so the last match wins.
		/// </summary>
		private void tb_per_user_GotFocus(object sender, System.EventArgs e)
		{
			if(tb_per_svrname.Text != "") 
			{
				for (int i = 0;i < ci_ser_count;i ++ ) 
				{
					if (cclass_ser[i].svrname == tb_per_svrname.Text) 
					{
						tb_per_user.Text = cclass_ser[i].users;
						tb_per_pwd.Text = cclass_ser[i].pwd;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of tb_per_user_GotFocus: takes credentials from the monitored servers with the
		/// same name.
		/// </summary>
		private void tb_ser_user_GotFocus(object sender, System.EventArgs e)
		{
			if(tb_ser_svrname.Text != "") 
			{
				for (int i = 0;i < ci_per_count;i ++ ) 
				{
					if (cclass_per[i].svrname == tb_ser_svrname.Text) 
					{
						tb_ser_user.Text = cclass_per[i].users;
						tb_ser_pwd.Text = cclass_per[i].pwd;
					}
				}
			}
		}
		#endregion
		private void tb_per_user_TextChanged(object sender, System.EventArgs e)
		{

		}

		#endregion
		#region 关于菜单popup事件-服务监控
		/// <summary>
		/// Enables Start only when the service status name is not "Running", and Stop and Restart
		/// only when it is. Any pending state, such as StartPending, therefore counts as not
		/// running.
		/// </summary>
		private void Menu_service_Popup(object sender, System.EventArgs e)
		{
			int count;
			int index;
			count = lv_ser.SelectedItems.Count;

			if (count != 1) 
			{
				MessageBox.Show(this,"请选择一项服务进行操作","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				lv_ser.ContextMenu = null;
				return;
			}
			
			 index = lv_ser.SelectedItems[0].Index;
			if (cclass_ser[index].status.ToString() == "Running") 
			{
				this.menuitem_ser_start.Enabled = false;
				this.menuitem_ser_stop.Enabled = true;
				this.menuitem_ser_reset.Enabled = true;
			}
			else 
			{
				this.menuitem_ser_start.Enabled = true;
				this.menuitem_ser_stop.Enabled = false;
				this.menuitem_ser_reset.Enabled = false;
			}
		}
		#endregion
		#region 菜单处理方法 －服务监控 启动／停止／定时启动／定时停止／定时重启服务
		/// <summary>
		/// A failed Start is reported, but the status is still refreshed and written to column 3,
		/// so the row shows the service's real state.
		/// </summary>
		private void menuitem_ser_start_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			int count;
			int index;
			count = lv_ser.SelectedItems.Count;

			if (count != 1) 
			{
				MessageBox.Show(this,"请选择一项服务进行操作","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			index = lv_ser.SelectedItems[0].Index;
			try
			{
				cclass_ser[index].service.Start();
			}
			catch(Exception exp)
			{
				MessageBox.Show(this,exp.Message,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			}
			cclass_ser[index].get_service();
			lv_ser.SelectedItems[0].SubItems[3].Text = cclass_ser[index].status.ToString();

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Restarts the selected service. It stops the service, then polls up to three times, one
		/// second apart, for Stopped. It then makes up to three Start attempts, two seconds apart,
		/// until the status is Running. Column 3 is refreshed after each phase.
		/// </summary>
		private void menuitem_ser_reset_Click(object sender, System.EventArgs e)
		{
			string strErr="";
			this.Cursor = Cursors.WaitCursor;
			int index;
			int i = 0;

			int count;
			count = lv_ser.SelectedItems.Count;

			if (count != 1) 
			{
				MessageBox.Show(this,"请选择一项服务进行操作","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			index = lv_ser.SelectedItems[0].Index;
			if (!cclass_ser[index].service.CanStop) 
			{
				MessageBox.Show(this,"此服务不能停止，请与管理员联系！","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			try
			{
				cclass_ser[index].service.Stop();
			}
			catch(Exception exp)
			{
				MessageBox.Show(this,exp.Message,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}


			//循环尝试3次，1次1秒钟，等待服务停止
			for(i = 0; i< 3; i ++)
			{
				System.Threading.Thread.Sleep(1000);
				cclass_ser[index].get_service();
				if (cclass_ser[index].status.ToString()=="Stopped") 
				{
					break;
				}
			}

			cclass_ser[index].get_service();
			lv_ser.SelectedItems[0].SubItems[3].Text = cclass_ser[index].status.ToString();

			//循环尝试3次，1次2秒钟，等待服务启动
			for(i = 0; i< 3; i ++)
			{
				System.Threading.Thread.Sleep(2000);
				try
				{
					cclass_ser[index].service.Start();
				}
				catch(Exception exp)
				{
					// Only the last exception message is kept; it stays empty if Start never
					// threw.
					strErr = exp.Message;
				}
				cclass_ser[index].get_service();
				if (cclass_ser[index].status.ToString()=="Running") 
				{
					break;
				}
			}

			// i reaches 3 only when no attempt reached Running. Example: Running on the second
			// attempt breaks with i = 1, so no message is shown.
			if (i == 3) 
			{
				MessageBox.Show(this,strErr,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			}
			cclass_ser[index].get_service();
			
			lv_ser.SelectedItems[0].SubItems[3].Text = cclass_ser[index].status.ToString();

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Stops the selected service if it reports CanStop. The status is refreshed and shown
		/// whether or not Stop threw.
		/// </summary>
		private void menuitem_ser_stop_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			int index;

			int count;
			count = lv_ser.SelectedItems.Count;

			if (count != 1) 
			{
				MessageBox.Show(this,"请选择一项服务进行操作","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			index = lv_ser.SelectedItems[0].Index;
			if (!cclass_ser[index].service.CanStop) 
			{
				MessageBox.Show(this,"此服务不能停止，请与管理员联系！","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			try
			{
				cclass_ser[index].service.Stop();
			}
			catch(Exception exp)
			{
				MessageBox.Show(this,exp.Message,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			}

			cclass_ser[index].get_service();
			lv_ser.SelectedItems[0].SubItems[3].Text = cclass_ser[index].status.ToString();

			this.Cursor = Cursors.Default;
		}
		#endregion

		/// <summary>
		/// Fills the service edit boxes from a single selection and attaches the service menu only
		/// for a single selection on a right click.
		/// </summary>
		private void lv_ser_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (lv_ser.SelectedItems.Count == 1 )
			{
				int index = lv_ser.SelectedItems[0].Index;
				tb_ser_svrname.Text = cclass_ser[index].svrname;
				tb_ser_user.Text = cclass_ser[index].users;			
				tb_ser_pwd.Text = cclass_ser[index].pwd;
			}
			if(e.Button == MouseButtons.Right) 
			{
				int count;
				count = lv_ser.SelectedItems.Count;

				if (count != 1) 
				{
					lv_ser.ContextMenu = null;
					return;
				}

				lv_ser.ContextMenu = this.Menu_service;

			}

		}

		/// <summary>
		/// Reads SelectedItems[0] without a count check, relying on the menu being attached only
		/// when exactly one row is selected. Only the in-memory entry is updated here; svrlist and
		/// the list row are not changed.
		/// </summary>
		private void menuitem_ser_start_timer_Click(object sender, System.EventArgs e)
		{
			int index = lv_ser.SelectedItems[0].Index;
			SetTimerHandle frmSetTimer = new SetTimerHandle(mainconnstr,cclass_ser[index].svrname,cclass_ser[index].servicename,"定时启动",cclass_ser[index].Timer.ToLongTimeString()); 
			if (frmSetTimer.ShowDialog() == DialogResult.OK) 
			{
				//更改对象属性
				cclass_ser[index].TimerHandle = "定时启动";
				cclass_ser[index].Timer = System.DateTime.Now.Date;
				cclass_ser[index].Timer = Convert.ToDateTime(frmSetTimer.time);
			}
		}

		private void menuitem_ser_stop_timer_Click(object sender, System.EventArgs e)
		{
			int index = lv_ser.SelectedItems[0].Index;
			SetTimerHandle frmSetTimer = new SetTimerHandle(mainconnstr,cclass_ser[index].svrname,cclass_ser[index].servicename,"定时停止",cclass_ser[index].Timer.ToLongTimeString()); 
			if (frmSetTimer.ShowDialog() == DialogResult.OK) 
			{
				//更改对象属性
				cclass_ser[index].TimerHandle = "定时停止";
				cclass_ser[index].Timer = System.DateTime.Now.Date;
				cclass_ser[index].Timer = Convert.ToDateTime(frmSetTimer.time);
			}
		}
				
		/// <summary>
		/// Like the other timer handlers, but this one also saves the timer to svrlist, shows it in
		/// columns 4 and 5 and colors the row. Ser_Timer_Reset matches only this TimerHandle value.
		/// </summary>
		private void menuitem_ser_reset_timer_Click(object sender, System.EventArgs e)
		{
			int index = lv_ser.SelectedItems[0].Index;
			SetTimerHandle frmSetTimer = new SetTimerHandle(mainconnstr,cclass_ser[index].svrname,cclass_ser[index].servicename,"服务定时重启",cclass_ser[index].Timer.ToLongTimeString()); 
			if (frmSetTimer.ShowDialog() == DialogResult.OK) 
			{
				//更改对象属性
				cclass_ser[index].TimerHandle = "服务定时重启";
				cclass_ser[index].Timer = System.DateTime.Now.Date;
				cclass_ser[index].Timer = Convert.ToDateTime(frmSetTimer.time);
				//更改数据库
				DbOper.dealdata("update svrlist set timerhandle ='" + SqlQuote(cclass_ser[index].TimerHandle) + "',timer = '" + cclass_ser[index].Timer + "' where server = '" + SqlQuote(cclass_ser[index].svrname) + "' and servicename = '" + SqlQuote(cclass_ser[index].servicename) + "' and type = 'service'" );
				//更改控件属性
				lv_ser.SelectedItems[0].SubItems[4].Text = cclass_ser[index].TimerHandle;
				lv_ser.SelectedItems[0].SubItems[5].Text = cclass_ser[index].Timer.ToLongTimeString();
				lv_ser.SelectedItems[0].ForeColor = Color.BlueViolet;
			}
		}

		private void menuitem_ser_depenon_Click(object sender, System.EventArgs e)
		{
		}

		#region////////
		#region 服务器监控菜单

		/// <summary>
		/// Reboots the selected server with no domain. On success the server is removed from the
		/// array and the list; on failure the error text is shown.
		/// </summary>
		private void menuitem_per_reset_Click(object sender, System.EventArgs e)
		{
			string strErr="";
			this.Cursor = Cursors.WaitCursor;
			int index = lv_per.SelectedItems[0].Index;
			strErr = SvrReBoot(cclass_per[index].svrname,cclass_per[index].users,cclass_per[index].pwd,"");
			if(strErr != "") 
			{
				MessageBox.Show(this,strErr,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
			}
			else 
			{
				index = lv_per.SelectedItems[0].Index;
				for (int i = index; i < ci_per_count ; i ++ ) 
				{
					cclass_per[i] = cclass_per[i+1] ;
				}
				ci_per_count --;

				lv_per.SelectedItems[0].Remove();

			}
			this.Cursor = Cursors.Default;
		}

		private string SvrReBoot(string SvrName,string UserName,string PassWord,string Domain)
		{
			System.Management.ConnectionOptions options = new System.Management.ConnectionOptions();
			if (Domain == "") 
			{
				options.Username = UserName;
			}
			else 
			{
				options.Username = Domain + "\\" + UserName;
			}
			
			options.Password = PassWord;
			System.Management.ManagementScope msc = new System.Management.ManagementScope("\\\\" + SvrName + "\\root\\cimv2", options);
			try 
			{
				msc.Connect();
			}
			catch(Exception eaa)
			{
				// This compares against a localized exception text, so the substitute message
				// appears only when the system reports exactly that wording.
				if (eaa.Message.Trim() == "无法为本地连结使用用户凭证" ) 
				{
					return "不能重启本地计算机";
				} 
				else 
				{
					return eaa.Message;
				}
			}
			try 
			{
				System.Management.ObjectQuery optquery = new System.Management.ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				System.Management.ManagementObjectSearcher mosearcher = new System.Management.ManagementObjectSearcher(msc,optquery);
				System.Management.ManagementObjectCollection moReturn = mosearcher.Get();
				foreach(System.Management.ManagementObject mo in moReturn)
				{
					string[] mInvokeMethod = new string[] {""};
					mo.InvokeMethod("Reboot",mInvokeMethod);
				}			
			}
			catch(Exception ef)
			{
				return ef.Message;
			}
			return "";
		}

		/// <summary>
		/// Same flow as SvrReBoot, but it invokes Shutdown and uses its own message for a
		/// local-machine connection.
		/// </summary>
		private string SvrShutdown(string SvrName,string UserName,string PassWord,string Domain)
		{
			System.Management.ConnectionOptions options = new System.Management.ConnectionOptions();
			if (Domain == "") 
			{
				options.Username = UserName;
			}
			else 
			{
				options.Username = Domain + "\\" + UserName;
			}
			
			options.Password = PassWord;
			System.Management.ManagementScope msc = new System.Management.ManagementScope("\\\\" + SvrName + "\\root\\cimv2", options);
			try 
			{
				msc.Connect();
			}
			catch(Exception eaa)
			{
				if (eaa.Message.Trim() == "无法为本地连结使用用户凭证" ) 
				{
					return "不能关闭本地计算机";
				} 
				else 
				{
					return eaa.Message;
				}
			}
			try 
			{
				System.Management.ObjectQuery optquery = new System.Management.ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				System.Management.ManagementObjectSearcher mosearcher = new System.Management.ManagementObjectSearcher(msc,optquery);
				System.Management.ManagementObjectCollection moReturn = mosearcher.Get();
				foreach(System.Management.ManagementObject mo in moReturn)
				{
					string[] mInvokeMethod = new string[] {""};
					mo.InvokeMethod("Shutdown",mInvokeMethod);
				}			
			}
			catch(Exception efa)
			{
				return efa.Message;
			}
			return "";
		}

		/// <summary>
		/// Shuts down the selected server after checking that exactly one row is selected, and
		/// removes it from the array and the list only when SvrShutdown returns an empty string.
		/// </summary>
		private void menuitem_per_shutdown_Click(object sender, System.EventArgs e)
		{
			string strErr="";
			this.Cursor = Cursors.WaitCursor;
			int index ;
			
			int count;
			count = lv_per.SelectedItems.Count;

			if (count != 1) 
			{
				MessageBox.Show(this,"请选择一项服务器进行操作","错误信息",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				this.Cursor = Cursors.Default;
				return;
			}

			index = lv_per.SelectedItems[0].Index;
			strErr = SvrShutdown(cclass_per[index].svrname,cclass_per[index].users,cclass_per[index].pwd,"");
			if(strErr != "") 
			{
				MessageBox.Show(this,strErr,"错误信息",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
			}
			else 
			{
				index = lv_per.SelectedItems[0].Index;
				for (int i = index; i < ci_per_count ; i ++ ) 
				{
					cclass_per[i] = cclass_per[i+1] ;
				}
				ci_per_count --;

				lv_per.SelectedItems[0].Remove();

			}
			this.Cursor = Cursors.Default;
		}
		#endregion
		#endregion
}
}
