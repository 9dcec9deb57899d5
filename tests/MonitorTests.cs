/*
 * Exercises the performance panel (lv_per, cclass_per) and the service panel (lv_ser, cclass_ser)
 * of the Spy form. Covered are add, modify and delete, the TestPer and TestSer checks with their
 * colours, lights and alerts, and reboot, shutdown and service start, stop and restart with their
 * timed forms. Each test builds a fresh form over NewData, fills the panel's controls and fires
 * handlers by name. It then checks the list, the array, svrlist, wmi.log for machine actions, and
 * services.txt, which the tests seed with name|display name|state lines and read back after
 * service actions. Row must select an item before any handler that acts on the selection.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;
using SpyForm = Spy.Spy;

namespace SpyTests
{
	public class MonitorTests
	{
		/// <summary>
		/// Two services, one per line: Spooler running and W32Time stopped.
		/// </summary>
		private const string Services = "Spooler|Print Spooler|Running\nW32Time|Windows Time|Stopped\n";

		/// <summary>
		/// limits turns both the CPU and memory checks on or off together. The password is always
		/// secret, the CPU limit 100, and memup is left empty unless given.
		/// </summary>
		private static void AddServer(SpyForm spy, string name, bool limits, string memup = "")
		{
			Get<TextBox>(spy, "tb_per_svrname").Text = name;
			Get<TextBox>(spy, "tb_per_pwd").Text = "secret";
			Get<CheckBox>(spy, "ck_per_cpu").Checked = limits;
			Get<CheckBox>(spy, "cb_per_mem").Checked = limits;
			Get<TextBox>(spy, "tb_per_cpuup").Text = "100";
			Get<TextBox>(spy, "tb_per_memup").Text = memup;
			Click(spy, "btn_per_add_Click");
		}

		private static void AddService(SpyForm spy, string service)
		{
			// Services are always added on localhost, with the name typed into the combo's text.
			Get<TextBox>(spy, "tb_ser_svrname").Text = "localhost";
			Get<ComboBox>(spy, "cbb_ser_serlists").Text = service;
			Click(spy, "btn_ser_add_Click");
		}

		private static ListViewItem Row(SpyForm spy, string list, int index)
		{
			ListView lv = Get<ListView>(spy, list);
			// Mono 的 ListView 要有窗口句柄才有选中项，如显示出来的窗体一样
			Assert.NotEqual(IntPtr.Zero, lv.Handle);
			// Selects only the item at index and clears the others, so the handler sees exactly
			// one selection.
			foreach (ListViewItem item in lv.Items)
			{
				item.Selected = item.Index == index;
			}
			return lv.Items[index];
		}

		private static Image Light(SpyForm spy, string name)
		{
			return Get<PictureBox>(spy, name).Image;
		}

		private static string Decrypt(string value)
		{
			// DecryptString reverses the stored encryption in place through ref.
			new IniFile("").DecryptString(ref value);
			return value;
		}

		private static object[] Column(string sql)
		{
			// Returns the first column of every row.
			return Query(sql).Rows.Cast<DataRow>().Select(r => r[0]).ToArray();
		}

		private static string Alerts()
		{
			// Reads both mainmsg and hismsg, so an alert counts whether it was queued or kept
			// outside its send time.
			return string.Join("\n", Column("select msg from mainmsg union all select msg from hismsg"));
		}

		private static string[] Texts(ListViewItem row)
		{
			return row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		private static void WriteServices(string text)
		{
			File.WriteAllText(Path.Combine(Data, "services.txt"), text);
		}

		// 列表中从 column 起的定时操作、时间两列，和 svrlist 的 timerhandle、timer
		private static void AssertTimer(ListViewItem row, int column, string handle, string time)
		{
			Assert.Equal(new[] { handle, time }, Texts(row).Skip(column));
			DataRow stored = Query("select timerhandle, timer from svrlist").Rows[0];
			Assert.Equal(handle, stored["timerhandle"]);
			// A missing timer is NULL in svrlist and compared as an empty string; otherwise it is
			// compared at the list's long-time precision.
			Assert.Equal(time, stored["timer"] == DBNull.Value ? "" : Convert.ToDateTime(stored["timer"]).ToLongTimeString());
		}

		// 在定时对话框中选 at 并确定
		private static void PickTime(SpyForm spy, string handler, DateTime at)
		{
			Dialogs(() => Click(spy, handler), form =>
			{
				Get<DateTimePicker>(form, "dtp_time").Value = at;
				Click(form, "btn_ok_Click");
			});
		}

		// 如定时器一样每 50 毫秒触发 timer_timer，直到 done 或过了 at 三秒；done 不早于 at 那一秒
		private static void TickThrough(SpyForm spy, DateTime at, Func<bool> done)
		{
			while (!done() && DateTime.Now < at.AddSeconds(3))
			{
				Click(spy, "timer_timer_Tick");
				Thread.Sleep(50);
			}
			// at is cut to its whole second (at.Ticks % TicksPerSecond is the fraction), so
			// 10:00:05.700 must have been reached as 10:00:05.000. This shows the action did not
			// happen before its second.
			Assert.True(DateTime.Now >= at.AddTicks(-(at.Ticks % TimeSpan.TicksPerSecond)));
		}

		[Fact]
		public void AddServerShowsItsUsageStoresItEncryptedAndIsReadBackAtNextStart()
		{
			NewData();
			var spy = NewSpy();
			ListView lv = Get<ListView>(spy, "lv_per");
			// An empty server name is refused without adding anything.
			AddServer(spy, "", true);
			Assert.Empty(lv.Items);
			AddServer(spy, "localhost", true, "2048");
			AddServer(spy, "127.0.0.1", false);
			Assert.Equal(new[] { "localhost", "127.0.0.1" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
			// The new row shows the name followed by CPU %, memory in M and a further % figure.
			Assert.Matches(@"^localhost \d+(\.\d+)?% \d+(\.\d+)?M \d+(\.\d+)?%", string.Join(" ", Texts(lv.Items[0])));
			var rows = Query("select server, pwd, checkcpu, checkmem, memup from svrlist where type = 'performance' order by id").Rows;
			// The password is stored encrypted and decrypts back to what was typed.
			Assert.NotEqual("secret", rows[0]["pwd"]);
			Assert.Equal("secret", Decrypt((string)rows[0]["pwd"]));
			// Ticked checks are stored as 1 and the memory limit as given; the entry without
			// limits stores 0 for both checks.
			Assert.Equal(new[] { 1.0, 1.0, 2048.0 }, new[] { "checkcpu", "checkmem", "memup" }.Select(c => Convert.ToDouble(rows[0][c])));
			Assert.Equal(new[] { 0.0, 0.0 }, new[] { "checkcpu", "checkmem" }.Select(c => Convert.ToDouble(rows[1][c])));

			// A second form reads svrlist back in order, with the password decrypted and the
			// limits restored.
			var again = NewSpy();
			Assert.Equal(new[] { "localhost", "127.0.0.1" }, Get<ListView>(again, "lv_per").Items.Cast<ListViewItem>().Select(i => i.Text));
			class_per first = Get<class_per[]>(again, "cclass_per")[0];
			Assert.Equal("secret", first.pwd);
			Assert.True(first.checkcpu && first.checkmem && first.memup == 2048);
		}

		[Fact]
		public void ModifyServerChangesItsRowAndItsSvrlistEntry()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", true);
			// Selecting the row first makes modify change that entry, both in the list and in
			// svrlist.
			Row(spy, "lv_per", 0);
			Get<TextBox>(spy, "tb_per_svrname").Text = "127.0.0.1";
			Get<TextBox>(spy, "tb_per_pwd").Text = "changed";
			Get<CheckBox>(spy, "ck_per_cpu").Checked = true;
			Get<TextBox>(spy, "tb_per_cpuup").Text = "70";
			Click(spy, "btn_per_modi_Click");
			Assert.Equal("127.0.0.1", Get<ListView>(spy, "lv_per").Items[0].Text);
			var row = Query("select server, pwd, cpuup from svrlist where type = 'performance'").Rows[0];
			Assert.Equal("127.0.0.1", row["server"]);
			// The changed password is encrypted again on save.
			Assert.Equal("changed", Decrypt((string)row["pwd"]));
			Assert.Equal(70.0, Convert.ToDouble(row["cpuup"]));
		}

		[Fact]
		public void DeleteServerRemovesItFromListAndSvrlist()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", false);
			AddServer(spy, "127.0.0.1", false);
			// 检查线程正在走服务器数组时不删
			Set(spy, "cb_ischeckper", true);
			Row(spy, "lv_per", 0);
			// While a check runs, delete shows one refusal and leaves both servers.
			Assert.Equal(new[] { "因为系统进行监控，请稍后再试一次!" }, Dialogs(() => Click(spy, "btn_per_del_Click")));
			Assert.Equal(2, Get<ListView>(spy, "lv_per").Items.Count);
			Set(spy, "cb_ischeckper", false);
			Click(spy, "btn_per_del_Click");
			Assert.Equal("127.0.0.1", Get<ListView>(spy, "lv_per").Items.Cast<ListViewItem>().Single().Text);
			Assert.Equal("127.0.0.1", Get<class_per[]>(spy, "cclass_per")[0].svrname);
			Assert.Equal(new object[] { "127.0.0.1" }, Column("select server from svrlist"));
		}

		[Fact]
		public void PerformanceCheckPastALimitTurnsRowAndLightRedLogsAndQueuesTheAlert()
		{
			NewData();
			Sql("insert into setting(name, setting, mem) values('Mobile1', '13800000000', '')");
			var spy = NewSpy();
			// A 1 M memory limit is exceeded by any reading, so the check must alert.
			AddServer(spy, "localhost", true, "1");
			Call(spy, "TestPer");
			ListViewItem row = Get<ListView>(spy, "lv_per").Items[0];
			Assert.Equal(Color.Red, row.BackColor);
			Assert.Same(Light(spy, "pb_red"), Light(spy, "pb_per"));
			// The memory column shows the reading in M.
			Assert.Matches(@"^\d+(\.\d+)?M$", row.SubItems[5].Text);
			// With PerLog not set, the reading is logged to perlog.
			Assert.Equal(new object[] { "localhost" }, Column("select server from perlog"));
			Assert.Contains("服务器：localhost的内存超过限额：1M", Alerts());
		}

		[Fact]
		public void CpuAlertComesAtTheHundredthCheckOfARoundAfterARoundWithout()
		{
			NewData();
			Sql("insert into setting(name, setting, mem) values('Mobile1', '13800000000', '')");
			var spy = NewSpy();
			// A memory limit this large is not exceeded, so only CPU can alert.
			AddServer(spy, "localhost", true, "100000000");
			class_per server = Get<class_per[]>(spy, "cclass_per")[0];
			// cpucount and testcpucount are set by hand to place the next TestPer at the hundredth
			// check of a round.
			server.cpucount = 0;
			// 一轮的第100次检查未超限，不报警
			Set(spy, "testcpucount", 99);
			Call(spy, "TestPer");
			Assert.Equal("", Alerts());
			// With a limit of -1 every reading exceeds it, and after a further hundred checks the
			// alert naming -1% is there.
			server.cpuup = -1;
			for (int i = 0; i < 100; i++)
			{
				Call(spy, "TestPer");
			}
			Assert.Contains("服务器：localhost的CPU使用率超过限额：-1%", Alerts());
		}

		[Fact]
		public void PerformanceCheckWithinLimitsIsWhiteAndGreenAndPerLogOffLogsNothing()
		{
			NewData();
			Sql("insert into setting(name, setting, mem) values('PerLog', '0', '')");
			var spy = NewSpy();
			AddServer(spy, "localhost", true, "100000000");
			AddServer(spy, "127.0.0.1", false);
			// The row is made red first, to prove the check repaints it white.
			Get<ListView>(spy, "lv_per").Items[0].BackColor = Color.Red;
			Call(spy, "TestPer");
			ListView lv = Get<ListView>(spy, "lv_per");
			Assert.Equal(Color.White, lv.Items[0].BackColor);
			// A server with both checks off shows -- in its first five value columns.
			Assert.Equal(new[] { "127.0.0.1", "--", "--", "--", "--", "--" }, Texts(lv.Items[1]).Take(6));
			Assert.Same(Light(spy, "pb_green"), Light(spy, "pb_per"));
			// PerLog 0 turns off logging to perlog.
			Assert.Empty(Query("select * from perlog").Rows);
			Assert.Equal("", Alerts());
		}

		[Fact]
		public void RebootAndShutdownReachWmiAndDropTheServer()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", false);
			AddServer(spy, "127.0.0.1", false);
			Assert.Empty(Dialogs(() =>
			{
				Row(spy, "lv_per", 0);
				Click(spy, "menuitem_per_reset_Click");
				Row(spy, "lv_per", 0);
				Click(spy, "menuitem_per_shutdown_Click");
			}));
			Assert.Equal("localhost|Reboot\n127.0.0.1|Shutdown\n", DataFile("wmi.log"));
			Assert.Empty(Get<ListView>(spy, "lv_per").Items);
			// Both dropped servers also leave ci_per_count at 0.
			Assert.Equal(0, Get<int>(spy, "ci_per_count"));
		}

		[Fact]
		public void TimedRebootIsStoredAndCarriedOutAtItsSecond()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", false);
			Row(spy, "lv_per", 0);
			// One second ahead, so the timed reboot fires within the test.
			DateTime at = DateTime.Now.AddSeconds(1);
			PickTime(spy, "menuitem_per_reset_timer_Click", at);
			// The timed action and its time fill the two columns from 6 onward and are stored in
			// svrlist.
			AssertTimer(Get<ListView>(spy, "lv_per").Items[0], 6, "服务器定时重启", at.ToLongTimeString());
			TickThrough(spy, at, () => Get<ListView>(spy, "lv_per").Items.Count == 0);
			Assert.Equal("localhost|Reboot\n", DataFile("wmi.log"));
		}

		[Fact]
		public void CancelServerTimerClearsItAndNothingHappensAtItsSecond()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", false);
			Row(spy, "lv_per", 0);
			// An hour ahead, far enough that only the direct call below can reach it.
			DateTime at = DateTime.Now.AddHours(1);
			PickTime(spy, "menuitem_per_reset_timer_Click", at);
			Click(spy, "menuItem5_Click");
			AssertTimer(Get<ListView>(spy, "lv_per").Items[0], 6, "", "");
			// Setting timer_time to the chosen time and calling Per_Timer_Reset acts as if that
			// second had come, yet the cancelled timer does nothing.
			Set(spy, "timer_time", at);
			Call(spy, "Per_Timer_Reset");
			Assert.Equal("", DataFile("wmi.log"));
		}

		[Fact]
		public void ShowProcessesListsTheServersProcesses()
		{
			NewData();
			var spy = NewSpy();
			AddServer(spy, "localhost", false);
			Row(spy, "lv_per", 0);
			var texts = Dialogs(() => Click(spy, "menuitem_per_showprocess_Click"));
			// The process list dialog holds the current process's id followed by a tab.
			Assert.Contains(Process.GetCurrentProcess().Id + "\t", Assert.Single(texts));
		}

		[Fact]
		public void RefreshServicesFillsTheComboWithTheServersServices()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			Get<TextBox>(spy, "tb_ser_svrname").Text = "localhost";
			Click(spy, "btn_ser_read_Click");
			// The combo lists the service names, the first field of each services.txt line.
			Assert.Equal(new object[] { "Spooler", "W32Time" }, Get<ComboBox>(spy, "cbb_ser_serlists").Items.Cast<object>());
		}

		[Fact]
		public void AddServiceListsItsDisplayNameAndStatusAndAnUnknownOneItsError()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "Spooler");
			AddService(spy, "NoSuchSvc");
			ListView lv = Get<ListView>(spy, "lv_ser");
			Assert.Equal(new[] { "localhost", "Spooler", "Print Spooler", "Running" }, Texts(lv.Items[0]).Take(4));
			Assert.Equal(Color.White, lv.Items[0].BackColor);
			// An unknown service is still added, with the error text in its status column and a
			// red row; both names are stored.
			Assert.Equal("Service NoSuchSvc was not found on computer 'localhost'.", lv.Items[1].SubItems[3].Text);
			Assert.Equal(Color.Red, lv.Items[1].BackColor);
			Assert.Equal(new object[] { "Spooler", "NoSuchSvc" }, Column("select servicename from svrlist order by id"));
		}

		[Fact]
		public void DeleteServiceRemovesItFromListArrayAndSvrlist()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "Spooler");
			AddService(spy, "W32Time");
			Row(spy, "lv_ser", 0);
			Click(spy, "btn_ser_del_Click");
			Assert.Equal("W32Time", Get<ListView>(spy, "lv_ser").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
			// The delete shifts the array, so W32Time is at index 0.
			Assert.Equal("W32Time", Get<class_ser[]>(spy, "cclass_ser")[0].servicename);
			Assert.Equal(new object[] { "W32Time" }, Column("select servicename from svrlist"));
		}

		[Fact]
		public void ServiceCheckTurnsAStoppedServiceRedOnceAlertedAndARunningOneWhite()
		{
			NewData();
			WriteServices(Services);
			Sql("insert into setting(name, setting, mem) values('Mobile1', '13800000000', '')");
			var spy = NewSpy();
			AddService(spy, "Spooler");
			AddService(spy, "W32Time");
			ListView lv = Get<ListView>(spy, "lv_ser");
			// Two checks in a row yield a single alert for the stopped service, as Alerts holds
			// exactly one line.
			Call(spy, "TestSer");
			Call(spy, "TestSer");
			Assert.Equal(Color.White, lv.Items[0].BackColor);
			Assert.Equal(Color.Red, lv.Items[1].BackColor);
			Assert.Same(Light(spy, "pb_red"), Light(spy, "pb_ser"));
			Assert.Equal("服务器：localhost的服务：W32Time已停止！请及时解决", Alerts());
			// Once the service runs again, the next check repaints its row white and the light
			// green.
			WriteServices(Services.Replace("Stopped", "Running"));
			Call(spy, "TestSer");
			Assert.Equal(Color.White, lv.Items[1].BackColor);
			Assert.Equal("Running", lv.Items[1].SubItems[3].Text);
			Assert.Same(Light(spy, "pb_green"), Light(spy, "pb_ser"));
		}

		[Fact]
		public void StartStopAndRestartChangeTheServiceStatus()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "Spooler");
			AddService(spy, "W32Time");
			Assert.Empty(Dialogs(() =>
			{
				Row(spy, "lv_ser", 1);
				Click(spy, "menuitem_ser_start_Click");
				Row(spy, "lv_ser", 0);
				Click(spy, "menuitem_ser_stop_Click");
			}));
			Assert.Equal(new[] { "Stopped", "Running" }, Get<ListView>(spy, "lv_ser").Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
			// The start and stop reach services.txt as state changes.
			Assert.Equal("Spooler|Print Spooler|Stopped\nW32Time|Windows Time|Running\n", DataFile("services.txt"));

			WriteServices(Services);
			bool stopped = false, done = false;
			// A restart ends in the running state, so this thread polls the file to catch the
			// stopped state in between.
			var watch = new Thread(() =>
			{
				while (!done)
				{
					try
					{
						stopped |= DataFile("services.txt").StartsWith("Spooler|Print Spooler|Stopped");
					}
					catch (IOException)
					{
						// 替代品正在改写服务表
					}
					Thread.Sleep(50);
				}
			});
			watch.Start();
			// done stops the poller only after the restart's click has returned.
			Assert.Empty(Dialogs(() => Click(spy, "menuitem_ser_reset_Click")));
			done = true;
			watch.Join();
			Assert.True(stopped);
			Assert.StartsWith("Spooler|Print Spooler|Running", DataFile("services.txt"));
			Assert.Equal("Running", Get<ListView>(spy, "lv_ser").Items[0].SubItems[3].Text);
		}

		[Fact]
		public void StartOrStopInTheWrongStateShowsTheRefusal()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "Spooler");
			AddService(spy, "W32Time");
			Row(spy, "lv_ser", 0);
			// Starting a running service shows its refusal, and stopping a stopped one shows the
			// form's own message; services.txt is unchanged.
			Assert.Equal(new[] { "Cannot start service Spooler on computer 'localhost'." }, Dialogs(() => Click(spy, "menuitem_ser_start_Click")));
			Row(spy, "lv_ser", 1);
			Assert.Equal(new[] { "此服务不能停止，请与管理员联系！" }, Dialogs(() => Click(spy, "menuitem_ser_stop_Click")));
			Assert.Equal(Services, DataFile("services.txt"));
		}

		[Fact]
		public void TimedServiceRestartIsStoredAndRunsAtItsSecond()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "W32Time");
			Row(spy, "lv_ser", 0);
			// One second ahead, so the timed restart of the stopped W32Time runs within the test.
			DateTime at = DateTime.Now.AddSeconds(1);
			PickTime(spy, "menuitem_ser_reset_timer_Click", at);
			// The timed action and its time fill the two columns from 4 onward and are stored in
			// svrlist.
			AssertTimer(Get<ListView>(spy, "lv_ser").Items[0], 4, "服务定时重启", at.ToLongTimeString());
			TickThrough(spy, at, () => DataFile("services.txt").Contains("W32Time|Windows Time|Running"));
			Assert.Contains("W32Time|Windows Time|Running", DataFile("services.txt"));
		}

		[Fact]
		public void CancelServiceTimerClearsItAndNothingHappensAtItsSecond()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "W32Time");
			Row(spy, "lv_ser", 0);
			DateTime at = DateTime.Now.AddHours(1);
			PickTime(spy, "menuitem_ser_reset_timer_Click", at);
			Click(spy, "menuitem_ser_cancel_timer_Click");
			AssertTimer(Get<ListView>(spy, "lv_ser").Items[0], 4, "", "");
			// Acts as if the chosen second had come; the cancelled restart leaves services.txt
			// unchanged.
			Set(spy, "timer_time", at);
			Call(spy, "Ser_Timer_Reset");
			Assert.Equal(Services, DataFile("services.txt"));
		}

		[Fact]
		public void AddAndDeleteAreRefusedWhileACheckRuns()
		{
			NewData();
			WriteServices(Services);
			var spy = NewSpy();
			AddService(spy, "Spooler");
			// Setting both flags makes add and delete act as during a check.
			Set(spy, "cb_ischeckper", true);
			Set(spy, "cb_ischeckser", true);
			Row(spy, "lv_ser", 0);
			var texts = Dialogs(() =>
			{
				AddServer(spy, "localhost", false);
				Click(spy, "btn_ser_del_Click");
			});
			// The server add and the service delete each show the same refusal, and neither list
			// nor svrlist changes.
			Assert.Equal(new[] { "因为系统进行监控，请稍后再试一次!", "因为系统进行监控，请稍后再试一次!" }, texts);
			Assert.Empty(Get<ListView>(spy, "lv_per").Items);
			Assert.Single(Get<ListView>(spy, "lv_ser").Items);
			Assert.Equal(1, Query("select * from svrlist").Rows.Count);
		}
	}
}
