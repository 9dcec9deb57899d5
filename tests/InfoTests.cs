/*
 * Drives the Spy form's business-database panel by setting its controls and invoking its handlers
 * by name. The panel covers lv_info, its add, modify and delete buttons, the relay timer and the
 * context-menu grids. Each test then checks the list rows, the cclass_info array, ci_info_count
 * and the svrlist table. Every test starts from NewData and a fresh NewSpy form, and makes its
 * business databases as files under Data with Db. Sql and Query calls without a file argument go
 * to the monitoring database. Fill must run before an add or modify click, because those handlers
 * read the controls it sets.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;
using SpyForm = Spy.Spy;

namespace SpyTests
{
	public class InfoTests
	{
		[Fact]
		public void MonitoringDatabaseIsRowZeroAndModifyingItChangesOnlyItsMailAndSmsSettings()
		{
			NewData();
			Sql("insert into mainmsg(IO, mobile, msg, status) values('O', '13800000001', 'queued', 0)");
			var spy = NewSpy();
			var lv = Get<ListView>(spy, "lv_info");
			// Row zero is the monitoring database. Its last four columns count unsent mail, sent
			// mail, unsent SMS and sent SMS, so the one queued outgoing mainmsg row gives 0, 0, 1,
			// 0.
			Assert.Equal(new[] { "localhost(监控数据库)", "spy", "0", "0", "1", "0" }, Row(lv, 0));
			// txtrmsm repeats the unsent-SMS count of the monitoring database.
			Assert.Equal("1", Get<TextBox>(spy, "txtrmsm").Text);
			Select(spy, "lv_info", 0);
			// Asks to retarget row zero to another database with both boxes ticked; the checks
			// below show only the two send switches take effect.
			Fill(spy, "MS SQL Server", "localhost", "other", true, true);
			Assert.Empty(Dialogs(() => Click(spy, "btn_info_modi_Click")));
			// Modifying row zero writes the Mail and Sms settings and ticks cb_mail and cb_sm. The
			// database column keeps spy and no svrlist row is written.
			Assert.Equal("1", Query("select setting from setting where name = 'Mail'").Rows[0][0]);
			Assert.Equal("1", Query("select setting from setting where name = 'Sms'").Rows[0][0]);
			Assert.True(Get<CheckBox>(spy, "cb_mail").Checked && Get<CheckBox>(spy, "cb_sm").Checked);
			Assert.Equal("spy", lv.Items[0].SubItems[1].Text);
			Assert.Empty(Query("select * from svrlist").Rows);
		}

		[Fact]
		public void AddingABusinessDatabaseStoresItWithItsPasswordEncryptedAndListsItsCounts()
		{
			NewData();
			string biz = Db("biz");
			Sql("insert into mailmsg(address, status) values('a@example.com', 0)", biz);
			// One queued mail, one queued SMS and two sent SMS give the counts 1, 0, 1, 2 checked
			// on the listed row.
			Sql("insert into mainmsg(IO, mobile, msg, status) values('O', '13800000001', 'a', 0), ('O', '13800000001', 'b', 1), ('O', '13800000001', 'c', 1)", biz);
			var spy = NewSpy();
			Add(spy, "MS SQL Server", "localhost", "biz", true, false);
			Assert.Equal(new[] { "localhost", "biz", "1", "0", "1", "2" }, Row(Get<ListView>(spy, "lv_info"), 1));
			DataRow stored = Query("select * from svrlist where type = 'info'").Rows.Cast<DataRow>().Single();
			// The check boxes are stored as integers 1 and 0, and the user is the sa that Fill
			// always types.
			Assert.Equal(new object[] { "localhost", "biz", "sa", 1L, 0L, "MS SQL Server" }, new[] { stored["server"], stored["dbname"], stored["username"], stored["sendmail"], stored["sendsms"], stored["conntype"] });
			string pwd = (string)stored["pwd"];
			Assert.NotEqual("pw", pwd);
			// The stored pwd differs from what was typed; DecryptString reverses it in place
			// through ref.
			new IniFile("").DecryptString(ref pwd);
			Assert.Equal("pw", pwd);
		}

		[Fact]
		public void AccessDisablesTheServerBoxAndIsAddedByItsFile()
		{
			NewData();
			string file = Db("office");
			var spy = NewSpy();
			// For Microsoft Access the server box is left empty and the database name is the
			// file's full path.
			Fill(spy, "Microsoft Access", "", file, false, true);
			// Choosing Access and firing cb_conntype_SelectedIndexChanged disables the server box.
			Assert.False(Get<TextBox>(spy, "tb_info_svrname").Enabled);
			Assert.Empty(Dialogs(() => Click(spy, "btn_info_add_Click")));
			// An Access entry shows its file path in the database column.
			Assert.Equal(file, Get<ListView>(spy, "lv_info").Items[1].SubItems[1].Text);
			Assert.Equal("Microsoft Access", Query("select conntype from svrlist where type = 'info'").Rows[0][0]);
			// Switching back to MS SQL Server enables the server box again.
			Fill(spy, "MS SQL Server", "localhost", "spy", false, false);
			Assert.True(Get<TextBox>(spy, "tb_info_svrname").Enabled);
		}

		[Fact]
		public void ADatabaseThatCannotBeOpenedIsRefusedWithItsMessageOnAddAndModify()
		{
			NewData();
			Db("biz");
			var spy = NewSpy();
			var lv = Get<ListView>(spy, "lv_info");
			// nohost.invalid cannot be reached, so the add click raises one dialog with the
			// connection error, and nothing is listed or stored.
			Fill(spy, "MS SQL Server", "nohost.invalid", "biz", false, false);
			Assert.Contains("SQL Server 不存在或访问被拒绝", Dialogs(() => Click(spy, "btn_info_add_Click")).Single());
			Assert.Equal(1, lv.Items.Count);
			Assert.Empty(Query("select * from svrlist").Rows);
			Add(spy, "MS SQL Server", "localhost", "biz", false, false);
			Select(spy, "lv_info", 1);
			// Modifying to a database that does not exist shows one message naming it, and both
			// the list and svrlist keep biz.
			Fill(spy, "MS SQL Server", "localhost", "missing", false, false);
			Assert.Contains("missing", Dialogs(() => Click(spy, "btn_info_modi_Click")).Single());
			Assert.Equal("biz", lv.Items[1].SubItems[1].Text);
			Assert.Equal("biz", Query("select dbname from svrlist where type = 'info'").Rows[0][0]);
		}

		[Fact]
		public void ModifyAndDeleteChangeTheListTheArrayAndSvrlistButNeverRowZero()
		{
			NewData();
			Db("biz");
			Db("biz2");
			var spy = NewSpy();
			var lv = Get<ListView>(spy, "lv_info");
			Add(spy, "MS SQL Server", "localhost", "biz", false, false);
			// The modify handler acts on the selected row, so row 1 is selected first.
			Select(spy, "lv_info", 1);
			Fill(spy, "MS SQL Server", "localhost", "biz2", false, true);
			Assert.Empty(Dialogs(() => Click(spy, "btn_info_modi_Click")));
			Assert.Equal("biz2", lv.Items[1].SubItems[1].Text);
			// A modify updates the list, cclass_info at the same index and the svrlist row
			// together, including the new sendsms flag.
			Assert.Equal("biz2", Get<class_info[]>(spy, "cclass_info")[1].dbname);
			Assert.Equal(new object[] { "biz2", 1L }, Query("select dbname, sendsms from svrlist where type = 'info'").Rows[0].ItemArray);
			Select(spy, "lv_info", 0);
			Click(spy, "btn_info_del_Click");
			// After the delete only row zero is left, ci_info_count is back to 1 and svrlist is
			// empty.
			Assert.Equal(new[] { "localhost(监控数据库)" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal(1, Get<int>(spy, "ci_info_count"));
			Assert.Empty(Query("select * from svrlist").Rows);
		}

		[Fact]
		public void TheBusinessListIsReadBackAtTheNextStartSkippingOnesThatCannotBeOpened()
		{
			NewData();
			Db("biz");
			// This stored entry points at a host that cannot be reached, so the next start must
			// skip it.
			Sql("insert into svrlist(type, server, username, pwd, dbname, sendmail, sendsms, conntype) values('info', 'nohost.invalid', 'sa', '', 'gone', 0, 0, 'MS SQL Server')");
			var spy = NewSpy();
			Add(spy, "MS SQL Server", "localhost", "biz", true, true);
			// A second form reads svrlist back. The unreachable entry is left out, so biz lands at
			// index 1 with its password decrypted and both flags ticked.
			spy = NewSpy();
			Assert.Equal(new[] { "localhost(监控数据库)", "localhost" }, Get<ListView>(spy, "lv_info").Items.Cast<ListViewItem>().Select(i => i.Text));
			class_info info = Get<class_info[]>(spy, "cclass_info")[1];
			Assert.Equal(new object[] { "biz", "pw", true, true }, new object[] { info.dbname, info.pwd, info.sendmail, info.sendsm });
			Assert.Equal(2, Get<int>(spy, "ci_info_count"));
		}

		[Fact]
		public void RelaySendsEachTickedDatabasesQueuedSmsAndMailAndConfirmsThemInThatDatabase()
		{
			NewData();
			string biz = Db("biz");
			Sql("insert into mainmsg(IO, mobile, msg, status, errcount) values('O', '13800000001', 'biz sms', 0, 0)", biz);
			Sql("insert into mailmsg(address, title, msg, status) values('ops@example.com', 'biz', 'biz mail', 0)", biz);
			Sql("insert into mainmsg(IO, mobile, msg, status, errcount) values('O', '13800000002', 'main sms', 0, 0)");
			// The centre-number file plus tmr_opensms_Tick opens the modem, which the relay needs
			// before it can send SMS.
			File.WriteAllText(Path.Combine(Data, "sms_sca.txt"), "+8613800100500\n");
			// Port 0 takes a free loopback port, which is read back from LocalEndpoint for the
			// smtpserver setting.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string mail = "";
			// Serve blocks on accept, so it runs on its own thread and leaves the transcript in
			// mail.
			var smtp = new Thread(() => mail = Serve(listener));
			smtp.Start();
			Sql("insert into setting(name, setting, mem) values('smtpserver', '127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "', ''), ('smtpfrom', 'spy@example.com', ''), ('isesmtp', '0', '')");
			var spy = NewSpy();
			Click(spy, "tmr_opensms_Tick");
			Add(spy, "MS SQL Server", "localhost", "biz", true, true);
			// Two relay ticks are run; the status 1 and sent counts checked below rely on both.
			Relay(spy);
			Relay(spy);
			smtp.Join(10000);
			listener.Stop();
			// Only the biz SMS reaches sms_out.txt. The monitoring database's own queued SMS is
			// not relayed and keeps status 0.
			Assert.Equal("21|13800000001|biz sms\n", DataFile("sms_out.txt"));
			Assert.Equal(1L, Query("select status from mainmsg", biz).Rows[0][0]);
			Assert.Equal(0L, Query("select status from mainmsg").Rows[0][0]);
			Assert.Contains("RCPT TO:<ops@example.com>", mail);
			Assert.Equal(new[] { "0", "1", "0", "1" }, Row(Get<ListView>(spy, "lv_info"), 1).Skip(2));
			// A relay in which every database opened leaves pb_info showing pb_green's image.
			Assert.Same(Get<PictureBox>(spy, "pb_green").Image, Get<PictureBox>(spy, "pb_info").Image);
		}

		[Fact]
		public void RelayLeavesUntickedQueuesAloneTurnsRedForADatabaseThatCannotBeOpenedAndGreyWhenOff()
		{
			NewData();
			string biz = Db("biz");
			string gone = Db("gone");
			Sql("insert into mainmsg(IO, mobile, msg, status) values('O', '13800000001', 'biz sms', 0)", biz);
			Sql("insert into mailmsg(address, title, msg, status) values('ops@example.com', 'biz', 'biz mail', 0)", biz);
			var spy = NewSpy();
			Add(spy, "MS SQL Server", "localhost", "biz", false, false);
			Add(spy, "MS SQL Server", "localhost", "gone", true, true);
			// Deleting the file after it was added makes gone impossible to open at relay time.
			File.Delete(gone);
			Relay(spy);
			// biz has both boxes unticked, so its queued SMS and mail are neither sent nor marked.
			Assert.Equal("", DataFile("sms_out.txt"));
			Assert.Equal(new object[] { 0L, 0L }, new[] { Query("select status from mainmsg", biz).Rows[0][0], Query("select status from mailmsg", biz).Rows[0][0] });
			Assert.Same(Get<PictureBox>(spy, "pb_red").Image, Get<PictureBox>(spy, "pb_info").Image);
			// Setting Checked does not run the handler here, so it is fired by name; this stops
			// tmr_info and greys the light.
			Get<CheckBox>(spy, "cb_sendinfo").Checked = false;
			Click(spy, "cb_sendinfo_CheckedChanged");
			Assert.False(Get<System.Windows.Forms.Timer>(spy, "tmr_info").Enabled);
			Assert.Same(Get<PictureBox>(spy, "pb_gray").Image, Get<PictureBox>(spy, "pb_info").Image);
		}

		[Fact]
		public void ContextMenuShowsTheSelectedDatabasesSentSmsReceivedSmsAndSentMailInAGrid()
		{
			NewData();
			string biz = Db("biz");
			// One sent and one queued outgoing SMS, and one incoming ('I') SMS, so each menu's
			// filter can be told apart.
			Sql("insert into mainmsg(IO, mobile, msg, status) values('O', '13800000001', 'sent sms', 1), ('O', '13800000001', 'queued sms', 0), ('I', '13800000001', 'reply sms', 0)", biz);
			Sql("insert into mailmsg(address, msg, status) values('a@example.com', 'sent mail', 1), ('a@example.com', 'queued mail', 0)", biz);
			var spy = NewSpy();
			Add(spy, "MS SQL Server", "localhost", "biz", false, false);
			Select(spy, "lv_info", 1);
			// Each menu opens a grid whose title names the database and the kind of message. Sent
			// SMS shows only status 1 outgoing rows, received shows 'I' rows, and sent mail shows
			// status 1 mail.
			Assert.Equal("biz已发短信:sent sms", Grid(spy, "menuitem_info_sentsms_Click"));
			Assert.Equal("biz已收短信:reply sms", Grid(spy, "menuitem_info_receivedsms_Click"));
			Assert.Equal("biz已发邮件:sent mail", Grid(spy, "menuitem_info_sentmail_Click"));
			File.Delete(biz);
			// With its file gone, the menu shows a single message naming the database instead of a
			// grid.
			Assert.Contains("biz", Dialogs(() => Click(spy, "menuitem_info_sentsms_Click")).Single());
		}

		private static string Db(string name)
		{
			// Makes a new database file named name.db under Data and returns its full path. Tests
			// use the path as the Access database name or as the target of Sql and Query.
			string file = Path.Combine(Data, name + ".db");
			CreateDb(file);
			return file;
		}

		private static void Add(SpyForm spy, string conntype, string svrname, string dbname, bool mail, bool sms)
		{
			// Asserts no dialog appeared, so the database opened and was added.
			Fill(spy, conntype, svrname, dbname, mail, sms);
			Assert.Empty(Dialogs(() => Click(spy, "btn_info_add_Click")));
		}

		private static void Fill(SpyForm spy, string conntype, string svrname, string dbname, bool mail, bool sms)
		{
			// The connection type is set and its handler fired before the other boxes, so the
			// server box's enabled state matches the type. User and password are always sa and pw.
			Get<ComboBox>(spy, "cb_info_conntype").Text = conntype;
			Click(spy, "cb_conntype_SelectedIndexChanged");
			Get<TextBox>(spy, "tb_info_svrname").Text = svrname;
			Get<TextBox>(spy, "tb_info_dbname").Text = dbname;
			Get<TextBox>(spy, "tb_info_user").Text = "sa";
			Get<TextBox>(spy, "tb_info_pwd").Text = "pw";
			Get<CheckBox>(spy, "ck_info_mail").Checked = mail;
			Get<CheckBox>(spy, "ck_info_sm").Checked = sms;
		}

		// Mono 的 ListView 在建立句柄之前没有选中项（程序里窗体已显示）
		private static string[] Row(ListView lv, int index)
		{
			// Returns the texts of every column of the row, starting with the server.
			return lv.Items[index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		// 如计时器一样触发一次转发，等转发线程结束
		private static void Relay(SpyForm spy)
		{
			// Fires the relay once as the timer would, then polls cb_issend_info every 100 ms
			// until the relay thread clears it. It gives up after 300 polls, about 30 seconds, and
			// returns without failing.
			Click(spy, "tmr_info_Tick");
			for (int i = 0; i < 300 && Get<bool>(spy, "cb_issend_info"); i++)
			{
				Thread.Sleep(100);
			}
		}

		// 右键菜单打开的表格：标题和各行的 msg
		private static string Grid(SpyForm spy, string handler)
		{
			string shown = "";
			string title = Dialogs(() => Click(spy, handler), form =>
			{
				// The callback gets the form the handler opens; its only DataGridView holds the
				// rows.
				DataGridView grid = form.Controls.OfType<DataGridView>().Single();
				// The grid's empty new-row is skipped; the msg cells are joined with commas.
				shown = string.Join(",", grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["msg"].Value));
				// Closing the form lets the handler's click return, so the title can be collected.
				form.Close();
			}).Single();
			return title + ":" + shown;
		}

		// 只收一封邮件的 SMTP 服务器，返回客户端说的每一行
		private static string Serve(TcpListener listener)
		{
			StringBuilder received = new StringBuilder();
			try
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (StreamReader reader = new StreamReader(client.GetStream()))
				using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
				{
					// Speaks just enough SMTP for one client. It sends the greeting, answers each
					// command with 250, answers DATA with 354, and answers QUIT with 221 before
					// stopping. Every client line is recorded, body lines included.
					writer.WriteLine("220 localhost");
					bool data = false;
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						received.AppendLine(line);
						if (data)
						{
							// Inside the body a lone "." ends the message, which is then
							// acknowledged with 250.
							data = line != ".";
							if (!data) writer.WriteLine("250 OK");
						}
						else if (line.StartsWith("QUIT"))
						{
							writer.WriteLine("221 bye");
							break;
						}
						else
						{
							data = line.StartsWith("DATA");
							writer.WriteLine(data ? "354 go" : "250 OK");
						}
					}
				}
			}
			catch (Exception)
			{
				// 监听停止而没有邮件
			}
			// If the listener is stopped before anyone connects, AcceptTcpClient throws and the
			// empty transcript is returned.
			return received.ToString();
		}
	}
}
