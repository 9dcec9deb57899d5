/*
 * Event handlers of the monitoring form for four kinds of entries: server performance (CPU and
 * memory), Windows services, TCP ports and ICMP reachability. Each kind keeps a fixed-size array
 * of entry objects with a live count, such as cclass_per with ci_per_count. Row i of the matching
 * ListView mirrors slot i, so adds append to both and deletes shift the array left and remove the
 * same row. Add handlers build an entry from the text boxes, probe it once, store it through
 * DbOper and append a row. Timer ticks set a busy flag before starting a worker thread, and the
 * delete and modify handlers refuse to run while that flag is set. TestPort and TestPing recolor
 * rows, set a red, green or gray status icon, send throttled alerts and clear their flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Management;

namespace Spy
{
	public partial class Spy : System.Windows.Forms.Form
	{
		// 判断操作系统名称
		public static string OpSysName ( int MajorVersion, int MinorVersion, int PlatformId )
		{ 
			// Builds a string key from the two numbers, so minor 10 gives "4.10" and minor 90
			// gives "4.90"; major 4 with minor 1 would give "4.1" and fall through to the
			// unrecognised message.
			switch ( MajorVersion + "." + MinorVersion ) 
			{ 
				// Version 4.0 is shared by two systems, so PlatformId decides between them.
				case "4.0":
				{ 
					return win95_nt40(PlatformId); 
				} 
				case "4.10":
				{ 
					return "Windows 98"; 
				} 
				case "4.90":
				{ 
					return "Windows Me"; 
				} 
				case "3.51":
				{ 
					return "Windows NT 3.51"; 
				} 
				case "5.0":
				{ 
					return "Windwos 2000"; 
				} 
				case "5.1":
				{ 
					return "Windwos XP"; 
				} 
				case "5.2":
				{ 
					return "Windows Server 2003 family"; 
				} 
			} 
			// Any pair not listed, for example 6.0, returns this fixed text instead of throwing.
			return "This windows version is not distinguish!"; 
		} 
		/// <summary>
		/// Resolves the 4.0 case: PlatformId 1 gives Windows 95, 2 gives NT 4.0, and any other
		/// value gives the same unrecognised text that OpSysName uses.
		/// </summary>
		public static string win95_nt40(int PlatformId)
		{ 
			switch ( PlatformId ) 
			{ 
				case 1 :
				{ 
					return "Windows 95"; 
				} 
				case 2 :
				{ 
					return "Windows NT 4.0"; 
				} 
				default :
				{ 
					return "This windows version is not distinguish!"; 
				} 
			} 
		} 

		private void tmr_local_Tick(object sender, System.EventArgs e)
		{
			// NextValue is rounded to a whole number, so a reading of 37.6 shows as "38 %".
			txt_localcpu.Text = Math.Round ( pc_localcpu.NextValue(), 0 ).ToString() + " %";
			// The raw counter value is divided by 1024 twice and kept to two decimals, so
			// 536870912 shows as "512M".
			txt_localmem.Text = Math.Round ( pc_localmem.NextValue()/1024f/1024f, 2 ).ToString() + "M";
		}

		private void txt_localcpu_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void label28_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Adds one server to performance monitoring. The click is rejected while a pass runs, when
		/// the array is full or when the name is empty. Otherwise slot ci_per_count is filled and
		/// probed, then the entry is stored in the database and a row is appended.
		/// </summary>
		private void btn_per_add_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is set first, so every early return below restores Cursors.Default
			// itself.
			this.Cursor = Cursors.WaitCursor;
			// cb_ischeckper stays true while the performance worker thread runs, and that thread
			// reads the same cclass_per array this handler writes.
			if ( cb_ischeckper == true )
			{
				MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
				this.Cursor = Cursors.Default;
				return ;
			}
			
			// The checkbox states are turned into 0 or 1 for the database call.
			int ci_ck_cpu = 0;
			int ci_ck_mem = 0;
			string cs_errmsg;
   			// SvrListAdd fills this through ref.
   			string cs_id = "";
			// Slot ci_per_count must exist in cclass_per, so adding stops once the count reaches
			// ci_maxcount.
			if ( ci_per_count >= ci_maxcount )	// 判断监控连接数是否已到最大值，如到则退出
			{
    			this.Cursor = Cursors.Default;
				return ;
			}

			// An empty server name ends the add without any message.
			if ( tb_per_svrname.Text == "")
			{
    			this.Cursor = Cursors.Default;
				return ;
			}

			string cs_pwd = "";
			IniFile ini = new IniFile("");	// 定义IniFile类，用于对密码进行加密

			// 创建一个服务器性能监控类新的对象
			cclass_per[ci_per_count] = new class_per( );
			// The plain password stays in the entry for probing; only the copy written to the
			// database is encrypted below.
			cclass_per[ci_per_count].svrname = tb_per_svrname.Text;
			cclass_per[ci_per_count].users = tb_per_user.Text;
			cclass_per[ci_per_count].pwd = tb_per_pwd.Text;
			cclass_per[ci_per_count].checkcpu = ck_per_cpu.Checked;
			if ( ck_per_cpu.Checked == true )
				ci_ck_cpu = 1;
			else
				ci_ck_cpu = 0;
			if ( tb_per_cpuup.Text != "" )
			{
				// The value is rounded to two decimals, so "85.456" is stored as 85.46.
				cclass_per[ci_per_count].cpuup = Math.Round ( Convert.ToDouble(tb_per_cpuup.Text), 2 );
			}
			else
			{
				cclass_per[ci_per_count].cpuup = Convert.ToInt32(DbOper.GetSettingValue("CPUUp","90","CPU使用率上限"));
			}
			// A blank over-limit count reads CPUUpCount instead, with "20" as the fallback
			// argument.
			if ( tb_per_cpu_count.Text != "" )
			{
				cclass_per[ci_per_count].cpucount = Convert.ToInt32(tb_per_cpu_count.Text);
			}
			else
			{
				cclass_per[ci_per_count].cpucount = Convert.ToInt32(DbOper.GetSettingValue("CPUUpCount","20","CPU使用率超限次数"));
			}
			cclass_per[ci_per_count].checkmem = cb_per_mem.Checked;
			if ( cb_per_mem.Checked == true )
				ci_ck_mem = 1;
			else
				ci_ck_mem = 0;
			// A blank memory limit reads MemUp, with "500" as the fallback argument.
			if ( tb_per_memup.Text != "" )
			{
				cclass_per[ci_per_count].memup = Math.Round ( Convert.ToDouble(tb_per_memup.Text), 2 );
			}
			else
			{
				cclass_per[ci_per_count].memup = Convert.ToInt32(DbOper.GetSettingValue("MemUp","500","内存使用率上限"));
			}

			// 取这些服务器基本情况值，以验证服务器的连接参数是否正确
			if ( cclass_per[ci_per_count].get_per_value() != "" )
			{
				// 验证服务器的连接
				cs_errmsg = SvrVerify ( cclass_per[ci_per_count].svrname, cclass_per[ci_per_count].users, cclass_per[ci_per_count].pwd, "" );
				// The metrics are fetched again after SvrVerify, and only a second failure stops
				// the add.
				if ( cclass_per[ci_per_count].get_per_value() != "" )
				{
					// If verification returned an error, that text is shown instead of the metric
					// error.
					if ( cs_errmsg != "" )
					{
						MessageBox.Show(this,cs_errmsg,"服务器验证失败",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
						this.Cursor = Cursors.Default;
						return ;
					}
					// A third fetch supplies the reason that is written to the log.
					cs_errmsg = cclass_per[ci_per_count].get_per_value();
					if ( cs_errmsg != "" ) errlog.WriteLog ( "错误：(服务器性能监控)," + "服务器：" + cclass_per[ci_per_count].svrname + "在获取性能参数时出错，原因：" + cs_errmsg );
					MessageBox.Show(this,cclass_per[ci_per_count].svrname + "在获取性能参数时出错，详见错误信息","服务器性能失败",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
					this.Cursor = Cursors.Default;
					return ;
				}
			}

			// 对服务器密码进行加密
			cs_pwd = cclass_per[ci_per_count].pwd;
			// EncryptString replaces cs_pwd in place through ref, while the entry's pwd field
			// keeps the plain text.
			ini.EncryptString ( ref cs_pwd );
			// 把监控的服务器加到数据库中
			DbOper.SvrListAdd ( "performance", cclass_per[ci_per_count].svrname, cclass_per[ci_per_count].users, cs_pwd, ci_ck_cpu, cclass_per[ci_per_count].cpuup, cclass_per[ci_per_count].cpucount, ci_ck_mem, cclass_per[ci_per_count].memup, "", "", 0, "", "", 0, 0, "", ref cs_id );
			// 取得这些值，以便马上看到服务器这些情况
			cclass_per[ci_per_count].get_per_value();
			// 把这些服务器加到监控的情况列表中
			lv_per.Items.Add(tb_per_svrname.Text);
			// The row columns are CPU %, memory MB, memory % and then four more. Other handlers
			// index SubItems by these positions, so the order must stay fixed.
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].cpu_usage_per, 2).ToString() + "%");
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].mem_usage, 2).ToString() + "M");
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add(Math.Round(cclass_per[ci_per_count].mem_usage_per, 2).ToString() + "%");
			// Columns 4 and 5 start as bare unit marks with no number.
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add("%");
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add("M");
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add("");
			lv_per.Items[lv_per.Items.Count-1].SubItems.Add("");
			// The count is raised only after the row is added, which keeps slot index and row
			// index equal.
			ci_per_count ++;

			// 清空服务器设置框
			tb_per_svrname.Text = "";
			tb_per_user.Text = "";
			tb_per_pwd.Text = "";
			// Unchecking also fires ck_per_cpu_CheckedChanged, which disables the same two boxes.
			ck_per_cpu.Checked = false;
			tb_per_cpuup.Enabled = false;
			tb_per_cpuup.Text = "";
			tb_per_cpu_count.Enabled = false;
			tb_per_cpu_count.Text = "";
			cb_per_mem.Checked = false;
			tb_per_memup.Enabled = false;
			tb_per_memup.Text = "";
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Starts at most one background performance pass per tick.
		/// </summary>
		private void tmr_performance_Tick(object sender, System.EventArgs e)
		{
			if ( cb_ischeckper == true )
			{
				// 如果忙了一次还未完，则退出
				return;
			}

			// With nothing to watch, the icon turns gray and no thread is started.
			if ( ci_per_count == 0 )
			{
				pb_per.Image = pb_gray.Image;
				return;
			}

			// The flag is set on the UI thread before the thread starts, so no later tick starts a
			// second pass until it is cleared again.
			cb_ischeckper = true;
			// 采用多线程技术执行监控任务
			Thread thd = new Thread(new ThreadStart(this.TestPer));
			// The thread is not joined, so the tick returns at once.
			thd.Start();
		}

		private void btn_per_del_Click(object sender, System.EventArgs e)
		{
			// 监控线程正在使用服务器数组，删除或修改会使它读错，所以先判断
			if ( cb_ischeckper == true )
			{
				MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
				return ;
			}

			// 由于返回的是选中的个数，最小为1，所以要进行for控制
			int selcount = lv_per.SelectedItems.Count;
			int rowindex;
			string cs_svrname;
			// Each pass removes SelectedItems[0], and the next selected row then becomes position
			// 0. If rows 1 and 3 are selected, row 1 goes first, row 3 becomes row 2 and is
			// removed on the second pass.
			for ( int i = 0; i< selcount ; i++ )
			{
				// 取得列表中被选中行号（行号从0开始）
				rowindex = lv_per.SelectedItems[0].Index;
				// 取出将要被删除的服务器名称
				cs_svrname = cclass_per[rowindex].svrname;
				// 删除内存数组中的去掉的服务器
				for ( int j = rowindex; j < ci_per_count; j++ )
				{
					// Shifts later entries left one slot to keep array order matched to list rows.
					// With a count of 4 and row 1 removed, slots 2 and 3 move down and slot 4 is
					// copied into 3.
					cclass_per[j] = cclass_per[j+1];
				}
				// 将服务器从数据库中删除
				DbOper.dealdata ( "delete from svrlist where type = 'performance' and server = '" + cs_svrname.Replace("'", "''") + "'" );
				// 减少一台服务器后重新记数
				ci_per_count --;
				// 在列表中删除指定的服务器
				lv_per.SelectedItems[0].Remove();
			}

			// Clears the form so a leftover name is not taken for the deleted server.
			tb_per_svrname.Text = "";
			tb_per_user.Text = "";
			tb_per_pwd.Text = "";
			ck_per_cpu.Checked = false;
			tb_per_cpuup.Enabled = false;
			tb_per_cpuup.Text = "";
			tb_per_cpu_count.Enabled = false;
			tb_per_cpu_count.Text = "";
			cb_per_mem.Checked = false;
			tb_per_memup.Enabled = false;
			tb_per_memup.Text = "";
		}

		private void lv_per_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void ck_per_cpu_CheckedChanged(object sender, System.EventArgs e)
		{
			// 根据CPU使用率复选框是否被选中决定CPU使用率是否可用
			if ( ck_per_cpu.Checked == true )
			{
				tb_per_cpuup.Enabled = true;
				tb_per_cpu_count.Enabled = true;
				// Defaults are filled only when the limit box is empty, so an edited value
				// survives unchecking and checking again. The count box is refilled together with
				// it.
				if ( tb_per_cpuup.Text == "" )
				{
					tb_per_cpuup.Text = DbOper.GetSettingValue("CPUUp","90","CPU使用率上限");
					tb_per_cpu_count.Text = DbOper.GetSettingValue("CPUUpCount","20","CPU使用率超限次数");
				}
			}
			else
			{
				tb_per_cpuup.Enabled = false;
				tb_per_cpu_count.Enabled = false;
			}
		}

		private void cb_per_mem_CheckedChanged(object sender, System.EventArgs e)
		{
			// 根据内存复选框是否被选中决定内存上限是否可用
			if ( cb_per_mem.Checked == true )
			{
				tb_per_memup.Enabled = true;
				// As with CPU, the MemUp default is applied only to an empty box.
				if ( tb_per_memup.Text == "" )
				{
					tb_per_memup.Text = DbOper.GetSettingValue("MemUp","500","内存使用率上限");
				}
			}
			else
			{
				tb_per_memup.Enabled = false;
			}
		}

		private void tp_performance_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Edits a server only when exactly one row is selected; with none or several selected
		/// nothing happens.
		/// </summary>
		private void btn_per_modi_Click(object sender, System.EventArgs e)
		{
			// 监控线程正在使用服务器数组，删除或修改会使它读错，所以先判断
			if ( cb_ischeckper == true )
			{
				MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
				return ;
			}

			// 如果是只选中一行，表示修改一台服务器的设置
			if ( lv_per.SelectedItems.Count == 1 )
			{
				int ci_ck_cpu = 0;
				int ci_ck_mem = 0;
				string cs_pwd = "";
				IniFile ini = new IniFile("");	// 定义IniFile类，用于对密码进行加密
				int li_row;

				// The slot is replaced by a new object built from the form, so readings held by
				// the old object are lost until get_per_value runs.
				li_row = lv_per.SelectedItems[0].Index;
				// 创建一个服务器性能监控类新的对象
				cclass_per[li_row] = new class_per( );
				cclass_per[li_row].svrname = tb_per_svrname.Text;
				cclass_per[li_row].users = tb_per_user.Text;
				cclass_per[li_row].pwd = tb_per_pwd.Text;
				cclass_per[li_row].checkcpu = ck_per_cpu.Checked;
				if ( ck_per_cpu.Checked == true )
					ci_ck_cpu = 1;
				else
					ci_ck_cpu = 0;
				if ( tb_per_cpuup.Text != "" )
				{
					cclass_per[li_row].cpuup = Math.Round ( Convert.ToDouble(tb_per_cpuup.Text), 2 );
				}
				else
				{
					// Blank fields here get fixed values of 50, 10 and 100 rather than the
					// settings read by the add handler.
					cclass_per[li_row].cpuup = 50;	// 缺省值为50
				}
				if ( tb_per_cpu_count.Text != "" )
				{
					cclass_per[li_row].cpucount = Convert.ToInt32(tb_per_cpu_count.Text);
				}
				else
				{
					cclass_per[li_row].cpucount = 10;	// 缺省值为10
				}
				cclass_per[li_row].checkmem = cb_per_mem.Checked;
				if ( cb_per_mem.Checked == true )
					ci_ck_mem = 1;
				else
					ci_ck_mem = 0;
				if ( tb_per_memup.Text != "" )
				{
					cclass_per[li_row].memup = Math.Round ( Convert.ToDouble(tb_per_memup.Text), 2 );
				}
				else
				{
					cclass_per[li_row].memup = 100;	// 缺省值为100
				}

				// 取这些服务器基本情况值，以验证服务器的连接参数是否正确
				cclass_per[li_row].get_per_value();

				// 对服务器密码进行加密
				cs_pwd = cclass_per[li_row].pwd;
				// The encrypted password goes into the update text with single quotes doubled,
				// like the names, so an apostrophe cannot end the SQL literal.
				ini.EncryptString ( ref cs_pwd );
				// 修改监控表
				DbOper.dealdata ( "update svrlist set server ='" + cclass_per[li_row].svrname.Replace("'", "''") + "',username = '" + 
					cclass_per[li_row].users.Replace("'", "''") + "',pwd = '" + cs_pwd.Replace("'", "''") + "',checkcpu = " + ci_ck_cpu + ",cpuup = " + 
					cclass_per[li_row].cpuup + ",cpucount = " + cclass_per[li_row].cpucount + ",memup = " + cclass_per[li_row].memup +
					" ,checkmem = " + ci_ck_mem + " where type = 'performance' and server = '" + lv_per.Items[li_row].Text.Replace("'", "''") + "'" );
				// 修改内存数据（删除不方便，所以直接改）
				// 把这些服务器加到监控的情况列表中
				lv_per.Items[li_row].SubItems[0].Text = tb_per_svrname.Text;
				// The update's WHERE clause used the row text before SubItems[0] changed, which
				// matched the old server name, so the update must run before the row is renamed.
				lv_per.Items[li_row].SubItems[1].Text = Math.Round(cclass_per[li_row].cpu_usage_per, 2).ToString() + "%";
				lv_per.Items[li_row].SubItems[2].Text = Math.Round(cclass_per[li_row].mem_usage, 2).ToString() + "M";
				lv_per.Items[li_row].SubItems[3].Text = Math.Round(cclass_per[li_row].mem_usage_per, 2).ToString() + "%";
				lv_per.Items[li_row].SubItems[4].Text = "%";
				lv_per.Items[li_row].SubItems[5].Text = "M";

				// 清空服务器设置框
				tb_per_svrname.Text = "";
				tb_per_user.Text = "";
				tb_per_pwd.Text = "";
				ck_per_cpu.Checked = false;
				tb_per_cpuup.Enabled = false;
				tb_per_cpuup.Text = "";
				tb_per_cpu_count.Enabled = false;
				tb_per_cpu_count.Text = "";
				cb_per_mem.Checked = false;
				tb_per_memup.Enabled = false;
				tb_per_memup.Text = "";
			}
		}

		private void label33_Click(object sender, System.EventArgs e)
		{

		}

		private void textBox2_TextChanged(object sender, System.EventArgs e)
		{

		}
		private void label32_Click(object sender, System.EventArgs e)
		{
		
		}

		private void tb_ser_pwd_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void btn_ser_add_Click(object sender, System.EventArgs e)
		{
			string cs_pwd = "";
			IniFile ini = new IniFile("");	// 定义IniFile类，用于对密码进行加密
   			string cs_id = "";

			if ( ci_ser_count >= ci_maxcount )	// 判断监控连接数是否已到最大值，如到则退出
				return ;

			if ( tb_ser_svrname.Text == "")
				return ;

			// 创建一个服务器服务监控类新的对象
			cclass_ser[ci_ser_count] = new class_ser( );
			// The service name is whatever text the combo box holds, either picked from the list
			// filled by btn_ser_read or typed.
			cclass_ser[ci_ser_count].svrname = tb_ser_svrname.Text;
			cclass_ser[ci_ser_count].users = tb_ser_user.Text;
			cclass_ser[ci_ser_count].pwd = tb_ser_pwd.Text;
			cclass_ser[ci_ser_count].servicename = cbb_ser_serlists.Text;

			// 取得服务状态
			cclass_ser[ci_ser_count].get_service();

			// 对服务器密码进行加密
			cs_pwd = cclass_ser[ci_ser_count].pwd;
			// Only the stored copy of the password is encrypted; the entry keeps the plain text.
			ini.EncryptString ( ref cs_pwd );
			// 把监控的服务器加到数据库中
			DbOper.SvrListAdd ( "service", cclass_ser[ci_ser_count].svrname, cclass_ser[ci_ser_count].users, cs_pwd, 
				0, 0, 0, 0, 0, cclass_ser[ci_ser_count].servicename, "", 0, "", "", 0, 0, "", ref cs_id );

			// 把这些服务器加到监控的情况列表中
			lv_ser.Items.Add(tb_ser_svrname.Text);
			lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].servicename);
			lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].displayname);
			lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add(cclass_ser[ci_ser_count].status.ToString());
			lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add("");
			lv_ser.Items[lv_ser.Items.Count-1].SubItems.Add("");
			// The status is compared as text, so any state other than "Running" paints the row
			// red.
			if ( cclass_ser[ci_ser_count].status.ToString() != "Running" )
			{
				lv_ser.Items[lv_ser.Items.Count-1].BackColor = Color.Red;
			}
			else
			{
				lv_ser.Items[lv_ser.Items.Count-1].BackColor = Color.White;
			}
			// The count is raised last, so slot and row stay aligned.
			ci_ser_count ++;
		}

		private void btn_ser_modi_Click(object sender, System.EventArgs e)
		{

		}

		private void tb_ser_svrname_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void label34_Click(object sender, System.EventArgs e)
		{

		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void cbb_ser_serlists_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Fills cbb_ser_serlists with a server's service names using a temporary entry in the next
		/// free slot. The count is not raised, so a later btn_ser_add overwrites that slot.
		/// </summary>
		private void btn_ser_read_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
   			string cs_errmsg;
			if ( ci_ser_count >= ci_maxcount )	// 判断监控连接数是否已到最大值，如到则退出
			{
				this.Cursor = Cursors.Default;
				return ;
			}

			if ( tb_ser_svrname.Text == "")
			{
				this.Cursor = Cursors.Default;
				return ;
			}

			// 创建一个服务器服务监控类新的对象
			cclass_ser[ci_ser_count] = new class_ser( );
			cclass_ser[ci_ser_count].svrname = tb_ser_svrname.Text;
			cclass_ser[ci_ser_count].users = tb_ser_user.Text;
			cclass_ser[ci_ser_count].pwd = tb_ser_pwd.Text;
			// service_lists runs once here, again as the test and again for the log text. As with
			// get_per_value, a non-empty return means failure.
			cclass_ser[ci_ser_count].service_lists();

			// 取这些服务器基本情况值，以验证服务器的连接参数是否正确
			if ( cclass_ser[ci_ser_count].service_lists() != "" )
			{
				// 验证服务器的连接
				cs_errmsg = SvrVerify ( cclass_ser[ci_ser_count].svrname, cclass_ser[ci_ser_count].users, cclass_ser[ci_ser_count].pwd, "" );
				// A verification error aborts before the list is touched.
				if ( cs_errmsg != "" )
				{
					MessageBox.Show(this,cs_errmsg,"服务器验证失败",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
			    	this.Cursor = Cursors.Default;
					return ;
				}
				cs_errmsg = cclass_ser[ci_ser_count].service_lists();
				if ( cs_errmsg != "" ) errlog.WriteLog ( "错误：(服务器服务监控)," + "服务器：" + cclass_ser[ci_ser_count].svrname + "在获取服务列表时出错，原因：" + cs_errmsg );
			}

			// 清空服务列表
			cbb_ser_serlists.Items.Clear();
			// The combo box is refilled from servicelists even after a failure has been logged.
			foreach (System.ServiceProcess.ServiceController sc in cclass_ser[ci_ser_count].servicelists )
			{
				cbb_ser_serlists.Items.Add( sc.ServiceName );
			}
			this.Cursor = Cursors.Default;
		}

		private void tmr_service_Tick(object sender, System.EventArgs e)
		{
			if ( cb_ischeckser == true )
			{
				// 如果忙了一次还未完，则退出
				return;
			}

			if ( ci_ser_count == 0 )
			{
				pb_ser.Image = pb_gray.Image;
				return;
			}

			cb_ischeckser = true;
			// 采用多线程技术执行监控任务
			Thread thd = new Thread(new ThreadStart(this.TestSer));
			thd.Start();
		}

		private void tp_service_Click(object sender, System.EventArgs e)
		{

		}

		private void btn_ser_del_Click(object sender, System.EventArgs e)
		{
			// 因为将被删除的服务器正在进行监控，数组删除后会越界，所以先判断防止越界
			if ( cb_ischeckser == true )
			{
				MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
				return ;
			}

			// 由于返回的是选中的个数，最小为1，所以要进行for控制
			int selcount = lv_ser.SelectedItems.Count;
			int rowindex;
			string cs_svrname;
			string cs_typevalue;
			for ( int i = 0; i< selcount ; i++ )
			{
				// 取得列表中被选中行号（行号从0开始）
				rowindex = lv_ser.SelectedItems[0].Index;
				// 取出将要被删除的服务器名称
				cs_svrname = cclass_ser[rowindex].svrname;
				// The service name joins the server name in the delete, so only that service's row
				// goes and other services watched on the same server stay.
				cs_typevalue = cclass_ser[rowindex].servicename;
				// 删除内存数组中的去掉的服务器
				for ( int j = rowindex; j < ci_ser_count; j++ )
				{
					cclass_ser[j] = cclass_ser[j+1];
				}
				// 将服务器从数据库中删除
				DbOper.dealdata ( "delete from svrlist where type = 'service' and server = '" + cs_svrname.Replace("'", "''") + "' and servicename = '" + cs_typevalue.Replace("'", "''") + "'");
				// 减少一台服务器后重新记数
				ci_ser_count --;
				// 在列表中删除指定的服务器
				lv_ser.SelectedItems[0].Remove();
			}
		}

		private void btn_port_del_Click(object sender, System.EventArgs e)
		{
			// 因为将被删除的服务器正在进行监控，数组删除后会越界，所以先判断防止越界
			if ( cb_ischeckport == true )
			{
				MessageBox.Show(this,"因为系统进行监控，请稍后再试一次!","提示",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1 );
				return ;
			}

			// 由于返回的是选中的个数，最小为1，所以要进行for控制
			int selcount = lv_port.SelectedItems.Count;
			int rowindex;
			string cs_ip;
			int ci_port;
			// Port rows are deleted by IP and port rather than by server name, so both are read
			// before the slot is overwritten.
			for ( int i = 0; i< selcount ; i++ )
			{
				// 取得列表中被选中行号（行号从0开始）
				rowindex = lv_port.SelectedItems[0].Index;
				// 取出将要被删除的主机IP
				cs_ip = cclass_port[rowindex].ipadd;
				// 取出将要被删除的端口号
				ci_port = cclass_port[rowindex].port;
				// 删除内存数组中的去掉的服务器
				for ( int j = rowindex; j < ci_port_count; j++ )
				{
					// The same left shift as the other delete handlers keeps slot i matched to row
					// i.
					cclass_port[j] = cclass_port[j+1];
				}
				// 将服务器从数据库中删除
				DbOper.dealdata ( "delete from svrlist where type = 'port' and ip = '" + cs_ip.Replace("'", "''") + "' and port = " + ci_port.ToString() );
				// 减少一台服务器后重新记数
				ci_port_count --;
				// 在列表中删除指定的服务器
				lv_port.SelectedItems[0].Remove();
			}
		}

		private void btn_port_add_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			string cs_id = "";

			if ( ci_port_count >= ci_maxcount )	// 判断监控连接数是否已到最大值，如到则退出
			{
				this.Cursor = Cursors.Default;
				return ;
			}

			if ( tb_port_svrname.Text == "")
			{
				this.Cursor = Cursors.Default;
				return ;
			}

			int ci_port;
			// A blank port or one that is not an integer, such as "80a", shows a warning and stops
			// the add.
			if ( tb_port_port.Text.Trim() == "" || !int.TryParse ( tb_port_port.Text, out ci_port ) )
			{
				MessageBox.Show("请输入端口号！","警告",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				this.Cursor = Cursors.Default;
				return ;
			}
		
			// 创建一个服务器端口监控类新的对象
			cclass_port[ci_port_count] = new class_port( );
			cclass_port[ci_port_count].svrname = tb_port_svrname.Text;
			cclass_port[ci_port_count].ipadd = tb_port_ip.Text;
			cclass_port[ci_port_count].port = ci_port;
			// The string returned by check_port becomes the status, and only the text "正常" counts
			// as a working port.
			cclass_port[ci_port_count].status = check_port ( cclass_port[ci_port_count].ipadd, cclass_port[ci_port_count].port );

			// 把监控的服务器加到数据库中
			DbOper.SvrListAdd ( "port", cclass_port[ci_port_count].svrname, "", "", 0, 0, 0, 
				0, 0, "", cclass_port[ci_port_count].ipadd, cclass_port[ci_port_count].port, "", "", 0, 0, "", ref cs_id );

			// 把这些服务器加到监控的情况列表中
			lv_port.Items.Add(tb_port_svrname.Text);
			lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].ipadd);
			lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].port.ToString());
			lv_port.Items[lv_port.Items.Count-1].SubItems.Add(cclass_port[ci_port_count].status);
			// The row is red unless the status equals "正常".
			if ( cclass_port[lv_port.Items.Count-1].status.ToString() != "正常" )
			{
				lv_port.Items[lv_port.Items.Count-1].BackColor = Color.Red;
			}
			else
			{
				lv_port.Items[lv_port.Items.Count-1].BackColor = Color.White;
			}
			// Raising the count after the row is added keeps slot and row indexes equal.
			ci_port_count ++;

			// 清空端口设置框
			tb_port_port.Text = "";
			// 获得光标
			tb_port_port.Focus();
			// Focus returns to the port box so the next port for the same server can be typed.
			this.Cursor = Cursors.Default;
		}

		private void Spy_Load(object sender, System.EventArgs e)
		{

		}

		// 检查端口是否连接
		private void TestPort()
		{
			// count works as a flag: it becomes 2 at the first failure so the red icon is set
			// once, and stays 0 when no port fails.
			int count = 0;
			// 服务器端口监控图标如果为绿色则先显示黄色
			if ( pb_port.Image == pb_green.Image ) pb_port.Image = pb_yellow.Image;
			for ( int i = 0; i < ci_port_count; i++ )
			{
				// 取得服务器状态
				cclass_port[i].status = check_port ( cclass_port[i].ipadd, cclass_port[i].port );
				// 在服务器状态表的状态中显示服务器状态
				lv_port.Items[i].SubItems[lv_port.Items[i].SubItems.Count - 1].Text = cclass_port[i].status;
				if ( cclass_port[i].status.ToString() != "正常" )
				{
					// 设置为红色背景为此服务器状态表作标注
					lv_port.Items[i].BackColor = Color.Red;

					// 发送错误信息给管理员
					currentTime = DateTime.Now;
					// An alert is sent only while cb_isconnected is set and the next-send time has
					// passed. Once sent, port_sendTM moves ahead, so later failing ports in the
					// same pass send nothing.
					if (currentTime.ToUniversalTime() >= port_sendTM.ToUniversalTime() && cb_isconnected)
					{
						Addmsg("O", "", "服务器小侦探，端口监控有了新发现，请及时解决", "服务器：" + cclass_port[i].svrname + "的端口：" + cclass_port[i].port + "访问错误", "", "port");
						// Hours 8 through 22 count as working time. At 22:30 the port_worktime gap
						// applies (fallback "10" minutes); at 23:00 port_sparetime applies
						// (fallback "60").
						if ( currentTime.Hour >= 8  && currentTime.Hour <= 22 )
						{
							port_sendTM = currentTime.AddMinutes (Convert.ToDouble(DbOper.GetSettingValue("port_worktime","10","服务器端口工作时间报警的间隔时间")));
						}
						else
						{
                            port_sendTM = currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("port_sparetime","60","服务器端口休息时间报警的间隔时间")));
						}
					}
					if ( count != 2 )
					{
						pb_port.Image = pb_red.Image;
						count = 2;
					}
				}
				else
				{
					// 为此服务器状态为正常的情况状态表结点的状态恢复标记
					lv_port.Items[i].BackColor = Color.White;
				}
			}
			// A count below 1 means no port failed during this pass.
			if ( count < 1 )
			{
				// 服务器端口监控监控图标显示图标
				pb_port.Image = pb_green.Image;
			}
			// Gray overrides both red and green when port monitoring is switched off.
			if ( cb_port.Checked == false )
			{
				// 未启用端口监控时显示灰色图标
				pb_port.Image = pb_gray.Image;
			}
			// Clearing the flag lets btn_port_del run again.
			cb_ischeckport = false;
		}

		// 检查ICMP是否正常
		private void TestPing()
		{
			// A non-zero return from either ping routine is treated as a failed host.
			int ret;
			int count = 0;
			// 服务器ICMP监控图标如果为绿色则先显示黄色
			if ( pb_icmp.Image == pb_green.Image ) pb_icmp.Image = pb_yellow.Image;
			for ( int i = 0; i < ci_icmp_count; i++ )
			{
				// 取得服务器状态
				if ( DbOper.GetSettingValue("icmp_function","2","主机连接使用ICMP协议的函数") == "1" ) 
				{
					ret = cclass_icmp[i].ping.PingHost( cclass_icmp[i].ipadd );
				} 
				else 
				{
					ret = cclass_icmp[i].ping.PingHost2( cclass_icmp[i].ipadd );
				}
				if ( ret != 0 )
				{
					// 在服务器状态表的中显示服务器信息
					lv_icmp.Items[i].SubItems[2].Text = cclass_icmp[i].ping.timeConsume.ToString();
					lv_icmp.Items[i].SubItems[3].Text = "";
					lv_icmp.Items[i].SubItems[4].Text = cclass_icmp[i].ping.status;
					// 设置为红色背景为此服务器状态表作标注
					lv_icmp.Items[i].BackColor = Color.Red;

					// 发送错误信息给管理员
					currentTime = DateTime.Now;
					// Same throttling as ports, with its own icmp_sendTM, so port and ICMP alerts
					// do not delay each other.
					if (currentTime.ToUniversalTime() >= icmp_sendTM.ToUniversalTime() && cb_isconnected)
					{
						Addmsg("O", "", "服务器小侦探，主机连接监控有了新发现，请及时解决", "服务器：" + cclass_icmp[i].svrname + "连接访问中断，请及时解决", "", "icmp");
						// Hours 8 through 22 use icmp_worktime and other hours use icmp_sparetime,
						// with fallbacks of 10 and 60 minutes.
						if ( currentTime.Hour >= 8  && currentTime.Hour <= 22 )
						{
							icmp_sendTM = currentTime.AddMinutes (Convert.ToDouble(DbOper.GetSettingValue("icmp_worktime","10","主机连接工作时间报警的间隔时间")));
						}
						else
						{
							icmp_sendTM = currentTime.AddMinutes(Convert.ToDouble(DbOper.GetSettingValue("icmp_sparetime","60","主机连接休息时间报警的间隔时间")));
						}
					}
					// Red is set at the first failure only, and count then records that a host
					// failed.
					if ( count != 2 )
					{
						pb_icmp.Image = pb_red.Image;
						count = 2;
					}
				}
				else
				{
					// 为此服务器状态为正常的情况状态表结点的状态恢复标记
					lv_icmp.Items[i].BackColor = Color.White;
					lv_icmp.Items[i].SubItems[2].Text = cclass_icmp[i].ping.timeConsume.ToString();
					lv_icmp.Items[i].SubItems[3].Text = cclass_icmp[i].ping.bytescount.ToString();
					lv_icmp.Items[i].SubItems[4].Text = cclass_icmp[i].ping.status;
				}
			}
			if ( count < 1 )
			{
				// 服务器ICMP监控监控图标显示图标
				pb_icmp.Image = pb_green.Image;
			}
			// Gray overrides the result when ICMP monitoring is switched off.
			if ( cb_icmp.Checked == false )
			{
				pb_icmp.Image = pb_gray.Image;
			}
			// Clearing cb_ischeckicmp marks this ICMP pass finished.
			cb_ischeckicmp = false;
		}
	}

}
