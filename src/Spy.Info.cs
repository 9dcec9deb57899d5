/*
 * The form gathers local system and hardware identifiers, runs the tray icon and the timed restart
 * settings, switches port, web and business-database monitoring on and off, queues alerts, and
 * keeps the list of business databases whose pending SMS and mail it forwards. The list views stay
 * aligned by index with the cclass_* arrays, so every add, edit and delete changes the array, the
 * svrlist table and the list row together. Timers check a busy flag (cb_issend_info,
 * cb_ischecktimer, isSendMsg) before starting a worker thread, so a second run is not started
 * while one is marked busy. Index 0 of cclass_info is the monitoring database itself: its switches
 * drive the send settings, it only has its mail and SMS switches edited, it is never deleted, and
 * SendInfo skips it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Spy
{
	public partial class Spy : System.Windows.Forms.Form
	{
		#region 系统信息
		/// <summary>
		/// Fills an OSVersionInfo structure through GetVersionEx and turns its major version, minor
		/// version and platform id into a name with OpSysName.
		/// </summary>
		public string str_ostype  //取操作系统名称
		{
			get
			{
				OSVersionInfo osvi = new OSVersionInfo();
				// GetVersionEx reads the size field to learn which structure layout it was given,
				// so it must be set before the call.
				osvi.OSVersionInfoSize = Marshal.SizeOf(osvi);
				LibWrap.GetVersionEx(osvi);
				return OpSysName(osvi.MajorVersion, osvi.MinorVersion, osvi.PlatformId);
			}
		}

		//标题和托盘显示系统名称和版本
		private void Systeminfo()
		{
			this.Text = SysName_cn + " " + verson;
			Notfy_icon.Text = SysName_cn + " " + verson;
		}

		//通过WMI读取本机的硬件信息，读不到时返回空串
		private string GetWmiValue(string wmiclass, string property)
		{
			try
			{
				// The "\\.\" prefix addresses the local machine, so only this computer's hardware
				// is read.
				ManagementScope msc = new ManagementScope("\\\\.\\root\\cimv2", new ConnectionOptions());
				ManagementObjectSearcher mosearcher = new ManagementObjectSearcher(msc, new ObjectQuery("SELECT * FROM " + wmiclass));
				foreach (ManagementObject mo in mosearcher.Get())
				{
					// Returns the first instance whose property is non-null and not blank after
					// trimming; with two disks where the first has an empty serial, the second
					// disk's serial is returned.
					if (mo[property] != null && mo[property].ToString().Trim() != "")
					{
						return mo[property].ToString().Trim();
					}
				}
			}
			catch (Exception ex)
			{
				// The error is only logged and control falls through to the empty string, so
				// callers get "" both when no value exists and when the query fails.
				errlog.WriteLog("错误：(硬件信息)，读取" + wmiclass + "失败，原因：" + ex.Message);
			}
			return "";
		}

		private string GetCPUId()
		{
			return GetWmiValue("Win32_Processor", "ProcessorId");
		}

		private string GetHDId()
		{
			return GetWmiValue("Win32_DiskDrive", "SerialNumber");
		}

		private string GetMacId()
		{
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				string mac = ni.GetPhysicalAddress().ToString();
				// Loopback interfaces and interfaces without a physical address are skipped; the
				// first other one in enumeration order wins, and its address is the hex digits
				// with no separators.
				if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac != "")
				{
					return mac;
				}
			}
			return "";
		}

		//按监控数据库的设置启动各项监控和信息发送
		private void GetSysSetting()
		{
			// Send switches come from the monitoring database entry at index 0, which must already
			// be loaded.
			cb_sm.Checked = cclass_info[0].sendsm;
			cb_mail.Checked = cclass_info[0].sendmail;
			// 设计器中已勾选，值不变时不触发CheckedChanged，所以发送开关直接随勾选
			cb_sendsm = cb_sm.Checked;
			cb_sendmail = cb_mail.Checked;
			// Setting Checked raises a box's CheckedChanged handler only when the value actually
			// changes; those handlers, as cb_port_CheckedChanged shows, copy the state into the
			// check flags and enable the matching timers.
			cb_performance.Checked = true;
			cb_service.Checked = true;
			cb_port.Checked = true;
			cb_icmp.Checked = true;
			cb_web.Checked = true;
			cb_sendinfo.Checked = true;
			tmr_sendmsg.Enabled = true;
			// The SMS module timers start only when SMS is in use; otherwise tmr_opensms never
			// tries to open the module.
			if (cb_sms_using)
			{
				tmr_opensms.Enabled = true;
				tmr_getsms.Enabled = true;
			}
			// Refreshes the queue counts once the settings are applied, so the text boxes show the
			// monitoring database's numbers at start.
			refreshinfocount();
		}
		#endregion

		#region 托盘
		private void Spy_SizeChanged(object sender, System.EventArgs e)
		{
			// 最小化时隐藏到托盘；已在托盘时不再隐藏（Mono 在窗口管理器下显示窗口时仍报最小化）
			if (this.WindowState == FormWindowState.Minimized && !Notfy_icon.Visible)
			{
				this.Hide();
				Notfy_icon.Visible = true;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// 先恢复再显示，托盘图标在显示之后才去掉
			this.WindowState = FormWindowState.Normal;
			this.Show();
			this.Activate();
			Notfy_icon.Visible = false;
		}

		/// <summary>
		/// Exiting from the tray menu reuses the exit button handler, so both paths share one
		/// shutdown.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			btnexit_Click(sender, e);
		}

		private void Menu_notify_Popup(object sender, System.EventArgs e)
		{

		}

		private void tp_main_Click(object sender, System.EventArgs e)
		{

		}
		#endregion

		#region 定时操作
		private void menuitem_per_reset_timer_Click(object sender, System.EventArgs e)
		{
			// The list row index doubles as the cclass_per index, which holds only while the list
			// and the array are kept in the same order.
			int index = lv_per.SelectedItems[0].Index;
			// The dialog opens with the current timer shown as a long time string.
			SetTimerHandle frmSetTimer = new SetTimerHandle(mainconnstr, cclass_per[index].svrname, "", "服务器定时重启", cclass_per[index].Timer.ToLongTimeString());
			if (frmSetTimer.ShowDialog() == DialogResult.OK)
			{
				//更改对象属性
				cclass_per[index].TimerHandle = "服务器定时重启";
				cclass_per[index].Timer = Convert.ToDateTime(frmSetTimer.time);
				//更改数据库
				DbOper.dealdata("update svrlist set timerhandle = ?, timer = ? where server = ? and type = 'performance'", cclass_per[index].TimerHandle, cclass_per[index].Timer.ToString(), cclass_per[index].svrname);
				//更改控件属性
				lv_per.SelectedItems[0].SubItems[6].Text = cclass_per[index].TimerHandle;
				lv_per.SelectedItems[0].SubItems[7].Text = cclass_per[index].Timer.ToLongTimeString();
				// The colour marks a row that has a timed action; cancelling resets it to the
				// list's default colour.
				lv_per.SelectedItems[0].ForeColor = Color.BlueViolet;
			}
		}

		//取消服务器定时
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			int index = lv_per.SelectedItems[0].Index;
			cclass_per[index].TimerHandle = "";
			// The database timer is set to Null and the handle cleared, and columns 6 and 7 are
			// blanked to match.
			DbOper.dealdata("update svrlist set timerhandle = '', timer = Null where server = ? and type = 'performance'", cclass_per[index].svrname);
			lv_per.SelectedItems[0].SubItems[6].Text = "";
			lv_per.SelectedItems[0].SubItems[7].Text = "";
			lv_per.SelectedItems[0].ForeColor = lv_per.ForeColor;
		}

		//取消服务定时
		private void menuitem_ser_cancel_timer_Click(object sender, System.EventArgs e)
		{
			int index = lv_ser.SelectedItems[0].Index;
			cclass_ser[index].TimerHandle = "";
			// Service rows are keyed by both server and service name, because one server can have
			// several monitored services.
			DbOper.dealdata("update svrlist set timerhandle = '', timer = Null where server = ? and servicename = ? and type = 'service'", cclass_ser[index].svrname, cclass_ser[index].servicename);
			lv_ser.SelectedItems[0].SubItems[4].Text = "";
			lv_ser.SelectedItems[0].SubItems[5].Text = "";
			lv_ser.SelectedItems[0].ForeColor = lv_ser.ForeColor;
		}

		//显示服务器的进程
		private void menuitem_per_showprocess_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			int index = lv_per.SelectedItems[0].Index;
			string processes = "";
			try
			{
				// Queries Win32_Process over the server's own management scope and builds one line
				// per process as id, tab, name.
				ManagementObjectSearcher mosearcher = new ManagementObjectSearcher(cclass_per[index].ConnectScope(), new ObjectQuery("SELECT * FROM Win32_Process"));
				foreach (ManagementObject mo in mosearcher.Get())
				{
					processes = processes + mo["ProcessId"] + "\t" + mo["Name"] + "\n";
				}
				MessageBox.Show(this, processes, cclass_per[index].svrname + "的进程", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// The catch swallows the error, so the cursor is restored on both the success and the
			// failure path.
			this.Cursor = Cursors.Default;
		}

		private void timer_timer_Tick(object sender, System.EventArgs e)
		{
			// Records the tick time first; Ser_Timer_Reset then runs on the UI thread.
			timer_time = DateTime.Now;
			Ser_Timer_Reset();
			if (!cb_ischecktimer)
			{
				// The flag is set before the thread starts, so a later tick cannot start a second
				// Per_Timer_Reset while it stays set.
				cb_ischecktimer = true;
				Thread thread = new Thread(new ThreadStart(Per_Timer_Reset));
				thread.Start();
			}
		}
		#endregion

		#region 端口、网站监控
		private void cb_port_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_checkport = cb_port.Checked;
			tmr_port.Enabled = cb_port.Checked;
			// Unchecking greys the status icon; re-checking clears the busy flag so the next timer
			// tick can start a fresh port check.
			if (!cb_port.Checked)
			{
				pb_port.Image = pb_gray.Image;
			}
			else cb_ischeckport = false;
		}

		private void cb_web_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_checkweb = cb_web.Checked;
			tmr_web.Enabled = cb_web.Checked;
			if (!cb_web.Checked)
			{
				// Same pattern as the port switch: gray when off, busy flag cleared when switched
				// back on.
				pb_web.Image = pb_gray.Image;
			}
			else cb_ischeckweb = false;
		}

		private void btn_port_modi_Click(object sender, System.EventArgs e)
		{

		}

		private void btn_web_del_Click(object sender, System.EventArgs e)
		{
			// Deleting is refused while a web check is marked running, because the array is about
			// to be shifted underneath it.
			if (cb_ischeckweb)
			{
				MessageBox.Show(this, "因为系统进行监控，请稍后再试一次!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			// The count is taken first because every Remove shrinks SelectedItems; each pass
			// handles the current first selection. With rows 1 and 3 of 5 selected, the first pass
			// removes row 1 and shifts the array down, so old row 3 and its entry both sit at
			// index 2 for the second pass.
			int count = lv_web.SelectedItems.Count;
			for (int i = 0; i < count; i++)
			{
				int index = lv_web.SelectedItems[0].Index;
				string tmp_url = cclass_web[index].url;
				for (int j = index; j < ci_web_count; j++)
				{
					cclass_web[j] = cclass_web[j + 1];
				}
				DbOper.dealdata("delete from svrlist where type = 'web' and url = ?", tmp_url);
				ci_web_count--;
				lv_web.SelectedItems[0].Remove();
			}
		}

		//双击打开网站
		private void lv_web_DoubleClick(object sender, System.EventArgs e)
		{
			// Only a single selection opens a site; the URL is passed to Process.Start, and a
			// failure is shown to the user rather than thrown.
			if (lv_web.SelectedItems.Count == 1)
			{
				try
				{
					Process.Start(cclass_web[lv_web.SelectedItems[0].Index].url);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
		#endregion

		#region 信息发送
		//报警：短信给指定手机或各报警手机，邮件给各报警邮箱，并通过信使服务通知
		public void Addmsg(string IO, string mobile, string title, string msg, string mem, string type)
		{
			// An explicit mobile number gets the message alone; otherwise every non-empty alert
			// number gets a copy.
			if (mobile != "")
			{
				cclass_sms.Addmsg(IO, "", mobile, msg, mem, type);
			}
			else
			{
				foreach (string noticemb in strarrnoticemb)
				{
					if (noticemb != "") cclass_sms.Addmsg(IO, "", noticemb, msg, mem, type);
				}
			}
			// Mail rows are inserted into mailmsg as unsent (status 0, errcount 0) only when
			// sendtime(type) allows it, and are sent later from that queue.
			if (cclass_sms.sendtime(type))
			{
				foreach (string mailaddr in strarrnoticemailaddr)
				{
					if (mailaddr != "")
					{
						DbOper.dealdata("INSERT INTO mailmsg(address, title, msg, status, addtime, sender, errcount, mem) VALUES (?,?,?,0,?,?,0,?)", mailaddr, title, msg, DateTime.Now.ToString(), cclass_mail_smtp.From, mem);
					}
				}
			}
			// The messenger notice is sent regardless of whether SMS or mail were queued.
			cclass_sms.Messager(msg, type);
		}

		private void btntestsm_Click(object sender, System.EventArgs e) //测试短信发送
		{
			// Test messages are queued as outgoing ("O") only when the SMS module is connected.
			if (cb_isconnected)
			{
				foreach (string noticemb in strarrnoticemb)
				{
					if (noticemb != "") cclass_sms.Addmsg("O", "", noticemb, "服务器小侦探短信测试", "测试短信", "");
				}
			}
			// Refreshing right away makes the queued test messages appear in the unsent counts.
			refreshinfocount();
		}

		private void btncenterno_Click(object sender, System.EventArgs e) //短信中心号码
		{
			if (cb_isconnected)
			{
				txtcenterno.Text = cclass_sms.getcenternum();
			}
		}

		private void cb_sm_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_sendsm = cb_sm.Checked;
		}

		private void cb_mail_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_sendmail = cb_mail.Checked;
		}

		private void tmr_opensms_Tick(object sender, System.EventArgs e)
		{
			// 打开短信模块，打开后不再尝试
			if (cclass_sms.open())
			{
				// Opening is retried on every tick until it succeeds; after that the timer is
				// stopped.
				tmr_opensms.Enabled = false;
			}
		}

		private void tmr_getsms_Tick(object sender, System.EventArgs e)
		{
			if (cclass_sms.CanGet)
			{
				Getmsg();
			}
		}

		private void tmr_sendmsg_Tick(object sender, System.EventArgs e)
		{
			// A new Sendmsg thread is started only while isSendMsg is false.
			if (!isSendMsg)
			{
				Thread thread = new Thread(new ThreadStart(Sendmsg));
				thread.Start();
			}
		}
		#endregion

		#region 业务信息
		//刷新各数据库的未发、已发邮件和短信数
		public void refreshinfocount()
		{
			for (int i = 0; i < ci_info_count; i++)
			{
				// gettopid queries each database for its four counts, which fill columns 2 to 5 of
				// the row with the same index.
				cclass_info[i].gettopid();
				lv_info.Items[i].SubItems[2].Text = cclass_info[i].mail_unsent.ToString();
				lv_info.Items[i].SubItems[3].Text = cclass_info[i].mail_sent.ToString();
				lv_info.Items[i].SubItems[4].Text = cclass_info[i].sms_unsent.ToString();
				lv_info.Items[i].SubItems[5].Text = cclass_info[i].sms_sent.ToString();
			}
			// The summary boxes show only the monitoring database's unsent counts.
			if (ci_info_count > 0)
			{
				txtrmsm.Text = cclass_info[0].sms_unsent.ToString();
				txtrmmail.Text = cclass_info[0].mail_unsent.ToString();
			}
		}

		//由输入框建立业务数据库对象
		private class_info GetInfoInput()
		{
			class_info info = new class_info();
			info.conntype = cb_info_conntype.Text;
			info.svrname = tb_info_svrname.Text;
			info.dbname = tb_info_dbname.Text;
			info.user = tb_info_user.Text;
			info.pwd = tb_info_pwd.Text;
			info.sendmail = ck_info_mail.Checked;
			info.sendsm = ck_info_sm.Checked;
			// SetConStr must run after all fields are filled, because it builds the connection
			// string from them and hands it to DbOper.
			info.SetConStr();
			return info;
		}

		private void btn_info_add_Click(object sender, System.EventArgs e)
		{
			string strErr = "";
			// Adding is silently ignored when the array is full or no database name is given.
			if (ci_info_count >= ci_maxcount || tb_info_dbname.Text == "")
			{
				return;
			}
			class_info info = GetInfoInput();
			// The connection is tested before anything is stored, so a database that cannot be
			// reached is never added.
			if (!info.DbOper.TestDB("", ref strErr))
			{
				MessageBox.Show(this, strErr, "数据库连接失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Only the encrypted copy of the password goes into svrlist; the object keeps the
			// plain one for its connection string.
			string cs_pwd = info.pwd;
			new IniFile("").EncryptString(ref cs_pwd);
			DbOper.SvrListAdd("info", info.svrname, info.user, cs_pwd, 0, 0, 0, 0, 0, "", "", 0, "", info.dbname, info.sendmail ? 1 : 0, info.sendsm ? 1 : 0, info.conntype, ref strErr);
			cclass_info[ci_info_count] = info;
			lv_info.Items.Add(info.svrname);
			lv_info.Items[lv_info.Items.Count - 1].SubItems.Add(info.dbname);
			// Four empty subitems reserve columns 2 to 5, which refreshinfocount fills.
			lv_info.Items[lv_info.Items.Count - 1].SubItems.Add("");
			lv_info.Items[lv_info.Items.Count - 1].SubItems.Add("");
			lv_info.Items[lv_info.Items.Count - 1].SubItems.Add("");
			lv_info.Items[lv_info.Items.Count - 1].SubItems.Add("");
			ci_info_count++;
			refreshinfocount();
		}

		private void btn_info_modi_Click(object sender, System.EventArgs e)
		{
			string strErr = "";
			if (lv_info.SelectedItems.Count != 1)
			{
				return;
			}
			int index = lv_info.SelectedItems[0].Index;
			// The monitoring database only has its mail and SMS switches saved; ticking cb_mail
			// and cb_sm also updates the live send flags through their handlers.
			if (index == 0)
			{
				// 监控数据库只修改邮件发送和短信发送的设置
				DbOper.dealdata("update setting set setting = ? where name = 'Mail'", ck_info_mail.Checked ? "1" : "0");
				DbOper.dealdata("update setting set setting = ? where name = 'Sms'", ck_info_sm.Checked ? "1" : "0");
				cclass_info[0].sendmail = ck_info_mail.Checked;
				cclass_info[0].sendsm = ck_info_sm.Checked;
				cb_mail.Checked = ck_info_mail.Checked;
				cb_sm.Checked = ck_info_sm.Checked;
				return;
			}
			class_info info = GetInfoInput();
			if (!info.DbOper.TestDB("", ref strErr))
			{
				MessageBox.Show(this, strErr, "数据库连接失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			string cs_pwd = info.pwd;
			new IniFile("").EncryptString(ref cs_pwd);
			// The row is found by the old server and database name, so the update must run before
			// the array entry is replaced.
			DbOper.dealdata("update svrlist set conntype = ?, server = ?, dbname = ?, username = ?, pwd = ?, sendmail = ?, sendsms = ? where type = 'info' and server = ? and dbname = ?",
				info.conntype, info.svrname, info.dbname, info.user, cs_pwd, info.sendmail ? 1 : 0, info.sendsm ? 1 : 0, cclass_info[index].svrname, cclass_info[index].dbname);
			cclass_info[index] = info;
			lv_info.Items[index].Text = info.svrname;
			lv_info.Items[index].SubItems[1].Text = info.dbname;
			refreshinfocount();
		}

		private void btn_info_del_Click(object sender, System.EventArgs e)
		{
			// Deleting is refused while SendInfo is running, because it walks cclass_info by
			// index.
			if (cb_issend_info)
			{
				MessageBox.Show(this, "因为系统进行监控，请稍后再试一次!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}
			int count = lv_info.SelectedItems.Count;
			for (int i = 0; i < count; i++)
			{
				int index = lv_info.SelectedItems[0].Index;
				// Deselecting row 0 drops it from SelectedItems, so the fixed loop count still
				// lines up. With rows 0 and 2 selected, pass one deselects row 0 and pass two
				// deletes row 2.
				if (index == 0)
				{
					// 监控数据库不能删除
					lv_info.SelectedItems[0].Selected = false;
					continue;
				}
				DbOper.dealdata("delete from svrlist where type = 'info' and server = ? and dbname = ?", cclass_info[index].svrname, cclass_info[index].dbname);
				for (int j = index; j < ci_info_count; j++)
				{
					cclass_info[j] = cclass_info[j + 1];
				}
				ci_info_count--;
				lv_info.SelectedItems[0].Remove();
			}
		}

		private void cb_conntype_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Access 数据库没有服务器名
			tb_info_svrname.Enabled = (cb_info_conntype.Text != "Microsoft Access");
		}

		private void lv_info_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void cb_sendinfo_CheckedChanged(object sender, System.EventArgs e)
		{
			cb_send_info = cb_sendinfo.Checked;
			tmr_info.Enabled = cb_sendinfo.Checked;
			if (!cb_sendinfo.Checked)
			{
				pb_info.Image = pb_gray.Image;
			}
			else cb_issend_info = false;
		}

		private void tmr_info_Tick(object sender, System.EventArgs e)
		{
			// Skips the tick while a forwarding run is still marked busy.
			if (cb_issend_info)
			{
				return;
			}
			if (ci_info_count == 0)
			{
				pb_info.Image = pb_gray.Image;
				return;
			}
			// Set before the thread starts and cleared only at the end of SendInfo.
			cb_issend_info = true;
			Thread thread = new Thread(new ThreadStart(SendInfo));
			thread.Start();
		}

		//转发各业务数据库中待发的短信和邮件
		private void SendInfo()
		{
			int count = 0;
			string strErr = "";
			// A green icon turns yellow to show a run in progress.
			if (pb_info.Image == pb_green.Image) pb_info.Image = pb_yellow.Image;
			// Starts at 1 so the monitoring database itself is not forwarded from.
			for (int i = 1; i < ci_info_count; i++)
			{
				if (!cclass_info[i].DbOper.TestDB("", ref strErr))
				{
					// Any database that fails the connection test marks the whole run as failed,
					// turning the icon red, but the remaining databases are still processed.
					count = 2;
					continue;
				}
				if (cclass_info[i].sendsm && cb_sms_using)
				{
					// The SMS module gets this database's connection string in slot i + 1 before
					// Sendmsg reads from it.
					cclass_sms.connindex = i + 1;
					cclass_sms.strAnConn[cclass_sms.connindex] = cclass_info[i].connstr;
					cclass_sms.Sendmsg(cclass_info[i].connstr);
				}
				if (cclass_info[i].sendmail)
				{
					SendMail(cclass_info[i].DbOper);
				}
			}
			refreshinfocount();
			pb_info.Image = (count < 1) ? pb_green.Image : pb_red.Image;
			// If sending was switched off during the run, the icon ends gray instead of green or
			// red.
			if (!cb_sendinfo.Checked)
			{
				pb_info.Image = pb_gray.Image;
			}
			cb_issend_info = false;
		}

		//以表格显示所选数据库的信息
		private void ShowInfoGrid(string title, string sql)
		{
			if (lv_info.SelectedItems.Count != 1)
			{
				return;
			}
			string strErr = "";
			int index = lv_info.SelectedItems[0].Index;
			DataSet ds = cclass_info[index].DbOper.ShowData(sql, ref strErr);
			// An empty table set means the query failed, and the error text is shown instead of a
			// grid.
			if (ds.Tables.Count == 0)
			{
				MessageBox.Show(this, strErr, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// A plain form is built in code with a read-only grid bound to the first result table
			// and shown modally over the main form.
			Form frmgrid = new Form();
			frmgrid.Text = cclass_info[index].dbname + title;
			frmgrid.Size = new Size(640, 400);
			frmgrid.StartPosition = FormStartPosition.CenterParent;
			DataGridView dg_info = new DataGridView();
			dg_info.Dock = DockStyle.Fill;
			dg_info.ReadOnly = true;
			dg_info.DataSource = ds.Tables[0];
			frmgrid.Controls.Add(dg_info);
			frmgrid.ShowDialog(this);
		}

		private void menuitem_info_sentsms_Click(object sender, System.EventArgs e)
		{
			ShowInfoGrid("已发短信", "select * from mainmsg where IO = 'O' and status = 1 order by ID desc");
		}

		private void menuitem_info_receivedsms_Click(object sender, System.EventArgs e)
		{
			ShowInfoGrid("已收短信", "select * from mainmsg where IO = 'I' order by ID desc");
		}

		private void menuitem_info_sentmail_Click(object sender, System.EventArgs e)
		{
			ShowInfoGrid("已发邮件", "select * from mailmsg where status = 1 order by id desc");
		}
		#endregion
	}
}
