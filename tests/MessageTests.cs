/*
 * Exercises the alert, sending and SMS-command paths of the Spy form. Monitor checks queue alerts,
 * the send timer delivers queued SMS and mail, and the test buttons queue test messages. Opening
 * the modem and answering incoming SMS commands are covered too. Helpers seed the setting,
 * svrlist, sendtime and users tables and the files under Data that the form reads: centre number,
 * service list and incoming SMS. The tests then invoke timer handlers or private methods by name
 * and check mainmsg, hismsg, mailmsg and the files the form writes. SmtpListener records each SMTP
 * conversation on a loopback port so a sent mail can be decoded and checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;
using SpyForm = Spy.Spy;
using Timer = System.Windows.Forms.Timer;

namespace SpyTests
{
	public class MessageTests
	{
		/// <summary>
		/// Shared tail of the replies to a command with no password or a wrong one. Each reply puts
		/// its own reason and 重新 before it.
		/// </summary>
		private const string Refusal = "输入命令和密码，格式“XY@Z”X代表服务器序号Y代表操作Z代表密码！";

		private static void Setting(string name, string value)
		{
			// insert or replace overwrites an earlier value for the same name. The value is put
			// into the SQL text as is, so it must not contain a quote.
			Sql("insert or replace into setting(name, setting, mem) values('" + name + "', '" + value + "', '')");
		}

		// 本机的一台服务器（性能）和它的一个服务
		private static void Servers(string service, string state)
		{
			// Adds one performance entry for localhost with CPU and memory checks on, and one
			// service entry for the named service.
			Sql("insert into svrlist(type, server, username, pwd, checkcpu, cpuup, cpucount, checkmem, memup) values('performance', 'localhost', '', '', 1, 100, 20, 1, 1000000)");
			Sql("insert into svrlist(type, server, username, pwd, servicename) values('service', 'localhost', '', '', '" + service + "')");
			// services.txt gets a single name|name|state line, so the service reads as being in
			// that state.
			File.WriteAllText(Path.Combine(Data, "services.txt"), service + "|" + service + "|" + state + "\n");
		}

		private static void AllowAllWeek(string type)
		{
			// The recursive query yields x from 0 to 167, the 168 hours of a week. Each x becomes
			// day x / 24 and hour x % 24 (x = 30 gives day 1, hour 6), so alerts of that type may
			// go out at any hour.
			Sql("with recursive h(x) as (select 0 union all select x + 1 from h where x < 167) insert into sendtime select x / 24, x % 24, '" + type + "' from h");
		}

		private static void OpenModem(SpyForm spy)
		{
			// Writes the centre number, then opens the modem as its timer would; SMS sending and
			// receiving need this first.
			File.WriteAllText(Path.Combine(Data, "sms_sca.txt"), "+8613800100500\n");
			Click(spy, "tmr_opensms_Tick");
		}

		// 发送计时器的一次触发：等它的线程做完（结束时刷新未发短信数）
		private static void SendTick(SpyForm spy)
		{
			// txtrmsm is set to "-" as a marker, because the send thread writes the unsent count
			// back when it ends.
			TextBox unsent = Get<TextBox>(spy, "txtrmsm");
			unsent.Text = "-";
			Click(spy, "tmr_sendmsg_Tick");
			// Waits in 50 ms steps, up to 600 of them (30 seconds), until the marker is replaced
			// and isSendMsg is false.
			for (int i = 0; i < 600 && (unsent.Text == "-" || Get<bool>(spy, "isSendMsg")); i++)
			{
				Thread.Sleep(50);
			}
			Assert.False(Get<bool>(spy, "isSendMsg"));
		}

		private static List<string> Receive(SpyForm spy, string text)
		{
			// Each call replaces sms_in.txt with one line of sender|time|text, then lets the
			// receive timer read it; the dialog texts it raised are returned.
			File.WriteAllText(Path.Combine(Data, "sms_in.txt"), "13900000001|2024-05-01 10:00:00|" + text + "\n");
			return Dialogs(() => Click(spy, "tmr_getsms_Tick"));
		}

		// 发往一个手机的各条短信（按 68 字拆开的各行接起来）
		private static string SmsTo(string mobile, string table = "mainmsg")
		{
			// Rows ordered by ID are joined back in order. The table defaults to mainmsg, and
			// hismsg holds alerts kept outside their send time.
			return string.Concat(Query("select msg from " + table + " where IO = 'O' and mobile = '" + mobile + "' order by ID").Rows.Cast<DataRow>().Select(r => r["msg"]));
		}

		private static string Rows(string sql)
		{
			// Columns are joined with | and rows with commas, e.g. "13900000011|0,13900000033|0".
			return string.Join(",", Query(sql).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
		}

		[Fact]
		public void AlertFromAMonitorQueuesSmsPerMobileMailPerAddressAndNetSend()
		{
			NewData();
			// The alert text is 17 characters before the name, 64 for the name and 9 after it, 90
			// in all. That is more than 68, so each mobile gets two rows.
			string service = "svc_" + new string('x', 60);
			Servers(service, "Stopped");
			Setting("Mobile1", "13900000011");
			Setting("Mobile3", "13900000033");
			Setting("Mail2", "ops@localhost");
			Setting("computer1", "PC1");
			AllowAllWeek("service");
			var spy = NewSpy();
			// Call runs the private TestSer check once.
			Call(spy, "TestSer");
			string alert = "服务器：localhost的服务：" + service + "已停止！请及时解决";
			// Mobile1 and Mobile3 are both used despite the gap at Mobile2, each with two queued
			// rows of status 0.
			Assert.Equal("13900000011|0,13900000011|0,13900000033|0,13900000033|0", Rows("select mobile, status from mainmsg"));
			Assert.Equal(alert, SmsTo("13900000011"));
			Assert.Equal(alert, SmsTo("13900000033"));
			// Mail2 alone gets one queued mail with the service-monitor title.
			Assert.Equal("ops@localhost|服务器小侦探，服务监控有了新发现，请及时解决|0", Rows("select address, title, status from mailmsg"));
			// computer1 gets one line of computer|alert in netsend.txt.
			Assert.Equal("PC1|" + alert + "\n", DataFile("netsend.txt"));
		}

		[Fact]
		public void AlertOutsideItsSendTimeGoesToHistoryWithoutMailOrNetSend()
		{
			NewData();
			Servers("svc", "Stopped");
			Setting("Mobile1", "13900000011");
			Setting("Mail1", "ops@localhost");
			Setting("computer1", "PC1");
			// Send times exist only for the web type, so the service alert falls outside its send
			// time.
			AllowAllWeek("web");
			var spy = NewSpy();
			Call(spy, "TestSer");
			// Outside its send time the SMS goes to hismsg instead of mainmsg, and no mail or
			// net-send line is made.
			Assert.Empty(Query("select * from mainmsg").Rows);
			Assert.Equal("服务器：localhost的服务：svc已停止！请及时解决", SmsTo("13900000011", "hismsg"));
			Assert.Empty(Query("select * from mailmsg").Rows);
			Assert.Equal("", DataFile("netsend.txt"));
		}

		[Fact]
		public void SendTimerSendsOneSmsPerTickAndMarksItSentOnTheNext()
		{
			NewData();
			Sql("insert into mainmsg(IO, mobile, msg, status, errcount) values('O', '13900000011', 'first', 0, 0), ('O', '13900000022', 'second', 0, 0)");
			Setting("Sms", "1");
			var spy = NewSpy();
			OpenModem(spy);
			SendTick(spy);
			// The first tick sends only the oldest SMS, yet both rows keep status 0.
			Assert.Equal("11|13900000011|first\n", DataFile("sms_out.txt"));
			Assert.Equal("0,0", Rows("select status from mainmsg order by ID"));
			// 取消短信发送后不再发，再勾选又发
			Get<CheckBox>(spy, "cb_sm").Checked = false;
			SendTick(spy);
			Assert.Equal("11|13900000011|first\n", DataFile("sms_out.txt"));
			Get<CheckBox>(spy, "cb_sm").Checked = true;
			SendTick(spy);
			// Ticked again, the next tick sends the second SMS and marks the first one sent.
			Assert.Equal("11|13900000011|first\n12|13900000022|second\n", DataFile("sms_out.txt"));
			Assert.Equal("1,0", Rows("select status from mainmsg order by ID"));
			// One SMS is still unsent, which txtrmsm shows after the tick.
			Assert.Equal("1", Get<TextBox>(spy, "txtrmsm").Text);
		}

		[Fact]
		public void UndeliverableSmsCountsItsErrorsAndIsDroppedAfterThree()
		{
			NewData();
			// 12345 cannot be delivered to, so every attempt fails.
			Sql("insert into mainmsg(IO, mobile, msg, status, errcount) values('O', '12345', 'lost', 0, 0)");
			Setting("Sms", "1");
			var spy = NewSpy();
			OpenModem(spy);
			SendTick(spy);
			SendTick(spy);
			// Two ticks leave one counted error and status 0.
			Assert.Equal("0|1", Rows("select status, errcount from mainmsg"));
			SendTick(spy);
			SendTick(spy);
			SendTick(spy);
			// Three more ticks stop the count at 3 and the row is still not marked sent.
			Assert.Equal("0|3", Rows("select status, errcount from mainmsg"));
		}

		[Fact]
		public void SmsTheModemRefusesStaysUnsentAndCountsItsErrors()
		{
			NewData();
			// The dashes make the modem refuse the number, so each tick counts one error.
			Sql("insert into mainmsg(IO, mobile, msg, status, errcount) values('O', '139-0000-0011', 'dashes', 0, 0)");
			Setting("Sms", "1");
			var spy = NewSpy();
			OpenModem(spy);
			SendTick(spy);
			SendTick(spy);
			Assert.Equal("0|2", Rows("select status, errcount from mainmsg"));
		}

		[Fact]
		public void SendTimerSendsQueuedMailThroughSmtp()
		{
			NewData();
			// using stops the listener when the test ends.
			using (var smtp = new SmtpListener())
			{
				Setting("smtpserver", "127.0.0.1:" + smtp.Port);
				Setting("smtpfrom", "spy@localhost");
				Sql("insert into mailmsg(address, title, msg, status, errcount) values('ops@localhost', '磁盘告警', 'C盘已满', 0, 0)");
				Setting("Mail", "1");
				var spy = NewSpy();
				SendTick(spy);
				// Mail returns the single conversation with subject and body decoded, so the
				// Chinese text can be matched.
				string mail = smtp.Mail();
				Assert.Contains("RCPT TO:<ops@localhost>", mail);
				Assert.Contains("Subject: 磁盘告警", mail);
				Assert.Contains("\nC盘已满\n", mail);
				Assert.Equal("1", Rows("select status from mailmsg"));
				// The mail is marked sent, so txtrmmail drops to 0.
				Assert.Equal("0", Get<TextBox>(spy, "txtrmmail").Text);
			}
		}

		[Fact]
		public void MailTestDialogSavesSettingsAndItsMailReachesSmtp()
		{
			NewData();
			using (var smtp = new SmtpListener())
			{
				Setting("Mail", "1");
				var spy = NewSpy();
				// The callback fills the test-mail form and presses OK; the form closing lets the
				// click return.
				Dialogs(() => Click(spy, "btntestmail_Click"), form =>
				{
					Get<TextBox>(form, "tb_smtpserver").Text = "127.0.0.1:" + smtp.Port;
					Get<TextBox>(form, "tb_from").Text = "spy@localhost";
					Get<TextBox>(form, "tb_to").Text = "ops@localhost";
					Get<TextBox>(form, "tb_subject").Text = "测试主题";
					Get<TextBox>(form, "tb_body").Text = "测试内容";
					Click(form, "btn_ok_Click");
				});
				// The dialog saves the SMTP server it was given into the setting table.
				Assert.Equal("127.0.0.1:" + smtp.Port, Rows("select setting from setting where name = 'smtpserver'"));
				// The test mail is queued, shown in txtrmmail, and sent by the next tick.
				Assert.Equal("1", Get<TextBox>(spy, "txtrmmail").Text);
				SendTick(spy);
				string mail = smtp.Mail();
				Assert.Contains("RCPT TO:<ops@localhost>", mail);
				Assert.Contains("Subject: 测试主题", mail);
				Assert.Contains("\n测试内容\n", mail);
			}
		}

		[Fact]
		public void MailTestDialogRefusesAnEmptyTo()
		{
			NewData();
			var spy = NewSpy();
			// BeginInvoke puts the OK click in the shown form's message loop. The refused form
			// stays open, so it is then closed by hand.
			var texts = Dialogs(() => Click(spy, "btntestmail_Click"), form => form.BeginInvoke(new Action(() =>
			{
				Click(form, "btn_ok_Click");
				form.Close();
			})));
			Assert.Contains("请输入收件人地址！", texts);
			Assert.Empty(Query("select * from mailmsg").Rows);
		}

		[Fact]
		public void SmsTestQueuesATestSmsToEachAlarmMobile()
		{
			NewData();
			Setting("Mobile1", "13900000011");
			Setting("Mobile2", "13900000022");
			var spy = NewSpy();
			Click(spy, "btntestsm_Click");
			// One test SMS is queued for each MobileN setting.
			Assert.Equal("13900000011|服务器小侦探短信测试,13900000022|服务器小侦探短信测试", Rows("select mobile, msg from mainmsg"));
			Assert.Equal("2", Get<TextBox>(spy, "txtrmsm").Text);
		}

		[Fact]
		public void ModemOpensAtStartAndCentreNumberAndUnsentCountsShow()
		{
			NewData();
			Sql("insert into mainmsg(IO, mobile, msg, status) values('O', '1', 'a', 0), ('O', '1', 'b', 0), ('O', '1', 'c', 1), ('I', '1', 'd', 0)");
			Sql("insert into mailmsg(address, msg, status) values('a', 'a', 0), ('b', 'b', 1)");
			var spy = NewSpy();
			// Only outgoing rows of status 0 count: 2 SMS (the incoming 'I' row is left out) and 1
			// mail.
			Assert.Equal("2", Get<TextBox>(spy, "txtrmsm").Text);
			Assert.Equal("1", Get<TextBox>(spy, "txtrmmail").Text);
			int err;
			// Closing the modem makes the centre-number button show an error instead of the
			// number.
			Get<class_sms>(spy, "cclass_sms").Sendsms.ForceCloseComm(1, out err);
			Click(spy, "btncenterno_Click");
			Assert.StartsWith("错误：(短信模块)", Get<TextBox>(spy, "txtcenterno").Text);
			// The open timer is enabled so the next check can show that a successful open turns it
			// off.
			Get<Timer>(spy, "tmr_opensms").Enabled = true;
			OpenModem(spy);
			Assert.False(Get<Timer>(spy, "tmr_opensms").Enabled);
			Click(spy, "btncenterno_Click");
			Assert.Equal("+8613800100500", Get<TextBox>(spy, "txtcenterno").Text);
		}

		[Fact]
		public void IncomingSmsIsStoredForwardedAndQuestionMarkListsTheServers()
		{
			NewData();
			Servers("svc", "Running");
			Setting("Mobile_Reply", "13900000099");
			var spy = NewSpy();
			OpenModem(spy);
			Receive(spy, "?");
			// The incoming SMS is stored as an 'I' row under its sender.
			Assert.Equal("13900000001|?", Rows("select mobile, msg from mainmsg where IO = 'I'"));
			// Its text is forwarded to the Mobile_Reply number.
			Assert.Equal("?", SmsTo("13900000099"));
			// The sender's ? gets back the list of servers, each with its index, starting
			// "0：localhost|".
			Assert.Contains("0：localhost|", SmsTo("13900000001"));
		}

		[Fact]
		public void ServicesCommandListsTheServicesOfTheServer()
		{
			NewData();
			Servers("svc", "Running");
			Sql("insert into users(userno, password) values('remoteuser', 'pw')");
			var spy = NewSpy();
			OpenModem(spy);
			// Command text is server index, command letter, @ and a password from users; 0S lists
			// the services of server 0.
			Receive(spy, "0S@pw");
			Assert.Equal("localhost的监控的服务：0：svc|Running\n命令T：重启服务；请选择", SmsTo("13900000001"));
		}

		[Fact]
		public void RebootShutdownAndRestartCommandsGoThroughTheMenus()
		{
			NewData();
			Servers("svc", "running");
			// A second performance entry, so two servers are listed at start.
			Sql("insert into svrlist(type, server, username, pwd, checkcpu, cpuup, cpucount, checkmem, memup) values('performance', '127.0.0.1', '', '', 1, 100, 20, 1, 1000000)");
			Sql("insert into users(userno, password) values('remoteuser', 'pw')");
			var spy = NewSpy();
			OpenModem(spy);
			Assert.Empty(Receive(spy, "0R@pw"));
			Assert.Equal(1, Get<ListView>(spy, "lv_per").Items.Count);
			Assert.Empty(Receive(spy, "0M@pw"));
			Assert.Equal("localhost|Reboot\n127.0.0.1|Shutdown\n", DataFile("wmi.log"));
			Assert.Empty(Get<ListView>(spy, "lv_per").Items);
			// 0T restarts service 0 of the server.
			Assert.Empty(Receive(spy, "0T@pw"));
			// 只有先停再启，替代品才会把 "running" 改写为 "Running"
			Assert.Equal("svc|svc|Running\n", DataFile("services.txt"));
			// Each command's success reply is queued to the sender, and they are joined here in
			// order.
			Assert.Equal("重启localhost服务器操作成功，功能稍候生效！关闭127.0.0.1服务器操作成功，功能稍候生效！重启localhost服务器的svc服务操作成功，功能稍候生效！", SmsTo("13900000001"));
		}

		[Fact]
		public void PauseCommandStopsAlertsForTwoHours()
		{
			NewData();
			Servers("svc", "Stopped");
			Setting("Mobile1", "13900000011");
			AllowAllWeek("service");
			Sql("insert into users(userno, password) values('remoteuser', 'pw')");
			var spy = NewSpy();
			OpenModem(spy);
			// E needs no server index; it pauses alerts.
			Receive(spy, "E@pw");
			Assert.Equal("暂停报警2小时操作成功，功能稍候生效！", SmsTo("13900000001"));
			Call(spy, "TestSer");
			// During the pause the stopped service queues nothing for the alarm mobile.
			Assert.Equal("", SmsTo("13900000011"));
		}

		[Fact]
		public void CommandsWithoutOrWithAWrongPasswordAreRefused()
		{
			NewData();
			Servers("svc", "Running");
			Sql("insert into users(userno, password) values('remoteuser', 'pw')");
			var spy = NewSpy();
			OpenModem(spy);
			// 密码前没有命令：不回复，此后的短信照样读
			Assert.Empty(Receive(spy, "@pw"));
			// A command with no password gets the refusal that asks for the password.
			Receive(spy, "0S");
			Assert.Equal("短信操作小侦探功能需要密码验证，请重新" + Refusal, SmsTo("13900000001"));
			// Clearing mainmsg makes the next check see only the new reply.
			Sql("delete from mainmsg");
			Receive(spy, "0S@wrong");
			Assert.Equal("您输入的密码错误，请重新" + Refusal, SmsTo("13900000001"));
		}

		// 127.0.0.1 上的 SMTP 服务器：收下每个连接的全部对话
		private sealed class SmtpListener : IDisposable
		{
			/// <summary>
			/// Port 0 takes a free loopback port, read back into Port for the smtpserver setting.
			/// </summary>
			private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			/// <summary>
			/// Filled by the server thread under a lock; each entry is the whole conversation of
			/// one connection up to its message end.
			/// </summary>
			public readonly List<string> Mails = new List<string>();
			public readonly int Port;

			public SmtpListener()
			{
				listener.Start();
				Port = ((IPEndPoint)listener.LocalEndpoint).Port;
				// A background thread, so a listener left waiting does not keep the test process
				// alive.
				new Thread(Serve) { IsBackground = true }.Start();
			}

			private void Serve()
			{
				try
				{
					// Serves connections one after another until Dispose stops the listener and
					// AcceptTcpClient throws.
					while (true)
					{
						using (TcpClient client = listener.AcceptTcpClient())
						{
							var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
							var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
							var talk = new StringBuilder();
							bool data = false;
							writer.WriteLine("220 localhost");
							for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
							{
								talk.AppendLine(line);
								// A lone "." inside the body ends the message; the conversation so
								// far is stored, and the same pass then answers it with 250.
								if (data && line == ".")
								{
									data = false;
									lock (Mails)
									{
										Mails.Add(talk.ToString());
									}
								}
								if (!data)
								{
									// Only an exact DATA starts the body (answered 354) and an
									// exact QUIT gets 221; any other line gets 250.
									data = line == "DATA";
									writer.WriteLine(data ? "354 go on" : line == "QUIT" ? "221 bye" : "250 ok");
								}
							}
						}
					}
				}
				catch (Exception)
				{
					// 监听已停止
				}
			}

			// 唯一那封邮件的对话，主题（Mono 用 Q 编码）和正文（base64）已解码
			public string Mail()
			{
				// Two kinds of match are replaced. The first is a Q-encoded word, where each =XX
				// becomes that byte and any other character its own byte, so =?utf-8?Q?a=20b?=
				// becomes "a b". The second is a whole line of eight or more base64 characters,
				// which is decoded. Both become UTF-8 text. Multiline lets ^ and $ work per line,
				// and IgnoreCase also accepts UTF-8 and q. Single fails unless exactly one mail
				// arrived.
				return Regex.Replace(Mails.Single(), @"=\?utf-8\?Q\?([^?]*)\?=|^([A-Za-z0-9+/]{8,}=*)$", m => Encoding.UTF8.GetString(m.Groups[1].Success
					? Regex.Matches(m.Groups[1].Value, "=(..)|.").Cast<Match>().Select(c => c.Groups[1].Success ? Convert.ToByte(c.Groups[1].Value, 16) : (byte)c.Value[0]).ToArray()
					: Convert.FromBase64String(m.Groups[2].Value)), RegexOptions.Multiline | RegexOptions.IgnoreCase);
			}

			public void Dispose()
			{
				// Stopping the listener ends the Serve loop through its exception.
				listener.Stop();
			}
		}
	}
}
