/*
 * Drives the main form, the login dialog and the settings dialog through their private handlers,
 * using the shared SpyTest helpers. Each test first calls NewData to get fresh data, then builds a
 * form and checks what it shows or writes. Dialogs runs an action, collects the texts of the
 * dialogs it raises, and can drive each dialog through an optional handler. Until waits for window
 * changes that only arrive through the message loop.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;

namespace SpyTests
{
	public class StartTests
	{
		[Fact]
		public void StartIsRefusedByTheTrialCheckWithoutTheLicenceServer()
		{
			NewData();
			var spy = NewSpy();
			// With no licence server reachable, Register must return the trial refusal message
			// instead of registering.
			Assert.Equal("试用版本请使用联机方式!", Call(spy, "Register"));
		}

		[Fact]
		public void StartWithoutConfigSaysTheConnectionIsMissing()
		{
			NewData();
			// Without Config.ini, building the form must raise two dialogs in this order: the
			// connection is empty, then it is not working.
			File.Delete(Path.Combine(Application.StartupPath, "Config.ini"));
			var texts = Dialogs(() => NewSpy());
			Assert.Equal(new[] { "数据库连接为空!", "数据库连接不正常，请设置!" }, texts);
		}

		[Fact]
		public void MainTabShowsThisComputerAndItsLoad()
		{
			NewData();
			var spy = NewSpy();
			Assert.Equal(Dns.GetHostName(), Get<TextBox>(spy, "txtComputName").Text);
			Assert.NotEqual("", Get<TextBox>(spy, "txtSysType").Text);
			// Clearing the CPU box first shows that the timer tick wrote the new value, not the
			// constructor.
			Get<TextBox>(spy, "txt_localcpu").Text = "";
			Click(spy, "tmr_local_Tick");
			Assert.EndsWith(" %", Get<TextBox>(spy, "txt_localcpu").Text);
			Assert.EndsWith("M", Get<TextBox>(spy, "txt_localmem").Text);
		}

		[Fact]
		public void LoginAtStartChecksTheUsersTable()
		{
			NewData();
			// Setting logon to '1' makes start-up open the login dialog, and the handler then
			// enters the user row inserted here.
			Sql("update setting set setting = '1' where name = 'logon'; insert into users(userno, password) values('admin', 'secret')");
			var texts = Dialogs(() => Assert.True(Get<bool>(NewSpy(), "isLogin")), login =>
			{
				Get<TextBox>(login, "tb_user").Text = "admin";
				Get<TextBox>(login, "tb_pwd").Text = "secret";
				Click(login, "btn_ok_Click");
			});
			Assert.Contains("服务器小侦探 - 用户登录", texts);
		}

		[Fact]
		public void LoginRefusesAnEmptyUserAndAWrongPasswordAndCancels()
		{
			NewData();
			Sql("insert into users(userno, password) values('admin', 'secret')");
			var login = new Login(Get<string>(NewSpy(), "mainconnstr"));
			Get<TextBox>(login, "tb_pwd").Text = "secret";
			Assert.Equal(new[] { "请输入用户名！" }, Dialogs(() => Click(login, "btn_ok_Click")));
			Get<TextBox>(login, "tb_user").Text = "admin";
			// A password made of quotes and an always-true condition must be rejected like any
			// wrong password.
			Get<TextBox>(login, "tb_pwd").Text = "' or '1'='1";
			Assert.Equal(new[] { "用户名或密码错误！" }, Dialogs(() => Click(login, "btn_ok_Click")));
			Assert.False(login.isLogin);
			// After a failed login, DialogResult stays None, so the dialog stays open for another
			// attempt.
			Assert.Equal(DialogResult.None, login.DialogResult);
			DialogResult result = DialogResult.None;
			// A login dialog built with an empty connection string must still close with Cancel
			// through its cancel button.
			Dialogs(() => result = new Login("").ShowDialog(), dialog => Click(dialog, "btn_cancel_Click"));
			Assert.Equal(DialogResult.Cancel, result);
		}

		[Fact]
		public void SettingsShowConfigDecryptedAndWriteItBackEncrypted()
		{
			NewData();
			var config = new Config("");
			Assert.Equal("MS SQL Server", Get<ComboBox>(config, "cb_conntype").Text);
			Assert.Equal("spy", Get<TextBox>(config, "tb_dbname").Text);
			Get<ComboBox>(config, "cb_conntype").Text = "Microsoft Access";
			// Choosing Access disables the server name field, since only the database path is then
			// used.
			Assert.False(Get<TextBox>(config, "tb_svrname").Enabled);
			Get<TextBox>(config, "tb_dbname").Text = "/tmp/spy.mdb";
			Click(config, "btn_ok_Click");
			IniFile ini = new IniFile(Application.StartupPath + "\\Config.ini");
			string dbname = ini.IniReadValue("DataBase", "DBName");
			// The stored DBName must not be the plain path, yet DecryptString must turn it back
			// into that path.
			Assert.NotEqual("/tmp/spy.mdb", dbname);
			ini.DecryptString(ref dbname);
			Assert.Equal("/tmp/spy.mdb", dbname);
		}

		[Fact]
		public void SettingsReconnectTheMainForm()
		{
			NewData();
			var spy = NewSpy();
			// Both flags start false, so confirming the settings dialog must be what reconnects
			// the form and ticks cb_port again.
			Set(spy, "cb_isconnected", false);
			Get<CheckBox>(spy, "cb_port").Checked = false;
			Dialogs(() => Click(spy, "btnsetting1_Click"), config => Click(config, "btn_ok_Click"));
			Assert.True(Get<bool>(spy, "cb_isconnected"));
			Assert.True(Get<CheckBox>(spy, "cb_port").Checked);
		}

		[Fact]
		public void MinimisingHidesToTheTrayAndTheTrayMenuShowsAgain()
		{
			NewData();
			var spy = NewSpy();
			spy.Show();
			// 两轮：最小化由窗口管理器（openbox）完成，所以等它
			for (int round = 0; round < 2; round++)
			{
				spy.WindowState = FormWindowState.Minimized;
				// The form hides and the tray icon appears only after the window manager has
				// minimised it, so this polls.
				Assert.True(Until(() => !spy.Visible));
				Assert.True(Get<NotifyIcon>(spy, "Notfy_icon").Visible);
				Click(spy, "menuItem1_Click");
				Assert.True(Until(() => spy.Visible && spy.WindowState == FormWindowState.Normal));
				Assert.False(Get<NotifyIcon>(spy, "Notfy_icon").Visible);
			}
			spy.Close();
		}

		/// <summary>
		/// Pumps messages and sleeps 100 ms up to 50 times, about five seconds at most, then checks
		/// once more so that a change during the last sleep still counts.
		/// </summary>
		private static bool Until(Func<bool> done)
		{
			for (int i = 0; i < 50 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			return done();
		}
	}
}
