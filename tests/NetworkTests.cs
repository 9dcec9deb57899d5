/*
 * Drives the monitor form's port, host and website tabs through reflection. Each test starts from
 * a fresh data directory and database with NewData and builds the form with NewSpy. It then fills
 * the text boxes, invokes the private handlers and checks the list rows, their back colours, the
 * status light, the svrlist table and the queued alerts. Sockets are opened only on the loopback
 * address, and unreachable hosts use names under .invalid. Listeners are stopped only after the
 * handler under test returns, because the tests expect the probe to have finished inside that
 * call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;
using SpyForm = Spy.Spy;
using Timer = System.Windows.Forms.Timer;

namespace SpyTests
{
	// 服务器端口、主机连接和网站页签；网络只用 127.0.0.1 和不能解析的名字
	public class NetworkTests
	{
		private static TcpListener Listen()
		{
			// Port 0 lets the system pick any free loopback port; PortOf reads back the number it
			// chose.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			return listener;
		}

		private static int PortOf(TcpListener listener)
		{
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		// 一个没有人监听的端口
		private static int ClosedPort()
		{
			// Binding and then stopping at once gives a port that has no listener, so connections
			// to it are refused and the form reports it as down.
			TcpListener listener = Listen();
			int port = PortOf(listener);
			listener.Stop();
			return port;
		}

		private static string ClosedUrl(string path)
		{
			return "http://127.0.0.1:" + ClosedPort() + path;
		}

		// 127.0.0.1 上的网站：根页面 200，其他页面 404
		private static HttpListener Serve(out string url)
		{
			// The free port from ClosedUrl becomes the HTTP prefix, which ends in "/" as
			// HttpListener prefixes must.
			url = ClosedUrl("/");
			HttpListener http = new HttpListener();
			http.Prefixes.Add(url);
			http.Start();
			// The loop answers requests until http.Stop makes GetContext throw, which the empty
			// catch absorbs and which ends the thread; IsBackground keeps it from holding the test
			// process open.
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext context = http.GetContext();
						// Only the root path succeeds: url gives 200, while url + "missing" has
						// path "/missing" and gets 404.
						context.Response.StatusCode = context.Request.Url.AbsolutePath == "/" ? 200 : 404;
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
			return http;
		}

		// 报警发往手机 13800000000 和信使 adminpc，这一项任何时候都允许发送
		private static void AlertsFor(string item)
		{
			Sql("insert into setting(name, setting, mem) values('Mobile1', '13800000000', ''), ('computer1', 'adminpc', '')");
			// Builds 168 value tuples, one per weekday 0–6 and hour 0–23; for example i = 30 gives
			// (1, 6, 'item'), so no hour of the week blocks alerts for that item.
			Sql("insert into sendtime(weekday, dayhour, item) values " + string.Join(", ", Enumerable.Range(0, 7 * 24).Select(i => "(" + i / 24 + ", " + i % 24 + ", '" + item + "')")));
		}

		private static void AddPort(SpyForm spy, string name, object port)
		{
			Get<TextBox>(spy, "tb_port_svrname").Text = name;
			Get<TextBox>(spy, "tb_port_ip").Text = "127.0.0.1";
			Get<TextBox>(spy, "tb_port_port").Text = port.ToString();
			// Handlers are invoked by method name with the form as sender, as a button click would
			// call them.
			Click(spy, "btn_port_add_Click");
		}

		private static void AddHost(SpyForm spy, string name, string ip)
		{
			Get<TextBox>(spy, "tb_icmp_svrname").Text = name;
			Get<TextBox>(spy, "tb_icmp_ip").Text = ip;
			Click(spy, "btn_icmp_add_Click");
		}

		private static void AddWeb(SpyForm spy, string url)
		{
			Get<TextBox>(spy, "tb_web_url").Text = url;
			Click(spy, "btn_web_add_Click");
		}

		private static ListViewItem Row(SpyForm spy, string list, int index)
		{
			return Get<ListView>(spy, list).Items[index];
		}

		private static string[] Texts(ListViewItem row)
		{
			return row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		private static string[] Names(SpyForm spy, string list)
		{
			return Get<ListView>(spy, list).Items.Cast<ListViewItem>().Select(r => r.Text).ToArray();
		}

		// 状态灯的颜色：与它同一图片的 pb_red、pb_green……
		private static string Light(SpyForm spy, string light)
		{
			// Compares Image references, so the light matches a colour only when it shares that
			// colour box's Image instance; the result is null when no colour matches.
			return new[] { "red", "green", "yellow", "gray" }.FirstOrDefault(c => Get<PictureBox>(spy, "pb_" + c).Image == Get<PictureBox>(spy, light).Image);
		}

		private static string[] Column(string sql)
		{
			// Returns the first column of every result row as text, in query order.
			return Query(sql).Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()).ToArray();
		}

		[Fact]
		public void PortAddShowsAnAnsweringPortAsNormal()
		{
			NewData();
			var spy = NewSpy();
			TcpListener listener = Listen();
			int port = PortOf(listener);
			AddPort(spy, "app", port);
			listener.Stop();
			// The row's sub-items are name, IP, port and status, and the same server is saved to
			// svrlist with type 'port'.
			Assert.Equal(new[] { "app", "127.0.0.1", port.ToString(), "正常" }, Texts(Row(spy, "lv_port", 0)));
			Assert.Equal(Color.White, Row(spy, "lv_port", 0).BackColor);
			Assert.Equal(new[] { "app|127.0.0.1|" + port }, Column("select server || '|' || ip || '|' || port from svrlist where type = 'port'"));
		}

		[Fact]
		public void PortAddRefusesAnEmptyPortAndShowsAClosedPortInRed()
		{
			NewData();
			var spy = NewSpy();
			// A blank port and the non-numeric "8o" are both rejected with the same message, no
			// row is added, and the cursor is left at its default.
			Assert.Equal(new[] { "请输入端口号！", "请输入端口号！" }, Dialogs(() => { AddPort(spy, "db", " "); AddPort(spy, "db", "8o"); }));
			Assert.Empty(Get<ListView>(spy, "lv_port").Items);
			Assert.Equal(Cursors.Default, spy.Cursor);
			AddPort(spy, "db", ClosedPort());
			Assert.Equal("不正常", Row(spy, "lv_port", 0).SubItems[3].Text);
			Assert.Equal(Color.Red, Row(spy, "lv_port", 0).BackColor);
		}

		[Fact]
		public void PortDeleteRemovesTheSelectedServer()
		{
			NewData();
			var spy = NewSpy();
			TcpListener two = Listen();
			AddPort(spy, "one", ClosedPort());
			AddPort(spy, "two", PortOf(two));
			Select(spy, "lv_port", 0);
			// Row 0 ("one") is selected, so only "two" is left in both the list and the table.
			Click(spy, "btn_port_del_Click");
			Assert.Equal(new[] { "two" }, Names(spy, "lv_port"));
			Assert.Equal(new[] { "two" }, Column("select server from svrlist where type = 'port'"));
			// 留下的一行仍检查它自己的端口
			Call(spy, "TestPort");
			// Stopping "two" only after TestPort means the normal status below comes from a live
			// port that the remaining row still points to.
			two.Stop();
			Assert.Equal("正常", Row(spy, "lv_port", 0).SubItems[3].Text);
		}

		[Fact]
		public void PortCheckRetestsEveryRowSetsTheLightAndAlerts()
		{
			NewData();
			AlertsFor("port");
			var spy = NewSpy();
			TcpListener up = Listen(), down = Listen();
			int port = PortOf(down);
			AddPort(spy, "up", PortOf(up));
			AddPort(spy, "down", port);
			// "down" answered while it was being added and now refuses, so only the later TestPort
			// can show it as broken.
			down.Stop();
			// Unticking cb_port disables tmr_port and ticking it enables it again; the check
			// itself is still called directly, because NewSpy leaves every timer off.
			Get<CheckBox>(spy, "cb_port").Checked = false;
			Assert.False(Get<Timer>(spy, "tmr_port").Enabled);
			Get<CheckBox>(spy, "cb_port").Checked = true;
			Assert.True(Get<Timer>(spy, "tmr_port").Enabled);
			Call(spy, "TestPort");
			up.Stop();
			Assert.Equal(Color.White, Row(spy, "lv_port", 0).BackColor);
			Assert.Equal("不正常", Row(spy, "lv_port", 1).SubItems[3].Text);
			Assert.Equal(Color.Red, Row(spy, "lv_port", 1).BackColor);
			Assert.Equal("red", Light(spy, "pb_port"));
			// The alert text is built from the server name and the port that failed.
			string msg = "服务器：down的端口：" + port + "访问错误";
			Assert.Equal(new[] { "13800000000|" + msg }, Column("select mobile || '|' || msg from mainmsg"));
			// The messenger alert is appended to netsend.txt in the data directory as one
			// "computer|message" line.
			Assert.Equal("adminpc|" + msg + "\n", DataFile("netsend.txt"));
			// 报警间隔内再检查一次，不再报警
			Call(spy, "TestPort");
			Assert.Single(Column("select msg from mainmsg"));
		}

		[Fact]
		public void PortCheckIsGreenWhenEveryPortAnswersAndGreyWhenUnticked()
		{
			NewData();
			AlertsFor("port");
			var spy = NewSpy();
			TcpListener up = Listen();
			AddPort(spy, "up", PortOf(up));
			Call(spy, "TestPort");
			// With every port answering, the light shares the green image.
			Assert.Equal("green", Light(spy, "pb_port"));
			Get<CheckBox>(spy, "cb_port").Checked = false;
			// With the box unticked, TestPort turns the light gray and sends no alert, even though
			// "up" still answers.
			Call(spy, "TestPort");
			up.Stop();
			Assert.Equal("gray", Light(spy, "pb_port"));
			Assert.Empty(Column("select msg from mainmsg"));
		}

		[Fact]
		public void HostAddByNamePingsThroughCmdExeByDefault()
		{
			NewData();
			var spy = NewSpy();
			Get<TextBox>(spy, "tb_icmp_svrname").Text = "localhost";
			// The focus handler is called like a click; it fills the IP box by resolving the host
			// name, so "localhost" becomes 127.0.0.1.
			Click(spy, "tb_icmp_ip_GotFocus");
			Assert.Equal("127.0.0.1", Get<TextBox>(spy, "tb_icmp_ip").Text);
			Click(spy, "btn_icmp_add_Click");
			string[] row = Texts(Row(spy, "lv_icmp", 0));
			// Column 2 varies between runs, so it is only checked to be all digits; the other
			// columns are compared exactly.
			Assert.Equal(new[] { "localhost", "127.0.0.1", "32", "" }, new[] { row[0], row[1], row[3], row[4] });
			Assert.Matches("^[0-9]+$", row[2]);
			Assert.Equal(Color.White, Row(spy, "lv_icmp", 0).BackColor);
			Assert.Equal(new[] { "localhost|127.0.0.1" }, Column("select server || '|' || ip from svrlist where type = 'icmp'"));
			// No icmp_function setting exists beforehand, yet afterwards it is stored as '2'.
			Assert.Equal(new[] { "2" }, Column("select setting from setting where name = 'icmp_function'"));
		}

		[Fact]
		public void HostAddWithIcmpFunctionOnePingsWithTheSocket()
		{
			NewData();
			// The setting is inserted before NewSpy so the form sees it when it loads.
			Sql("insert into setting(name, setting, mem) values('icmp_function', '1', '')");
			var spy = NewSpy();
			AddHost(spy, "lo", "127.0.0.1");
			string[] row = Texts(Row(spy, "lv_icmp", 0));
			Assert.Equal(new[] { "lo", "127.0.0.1", "60", "正常" }, new[] { row[0], row[1], row[3], row[4] });
			Assert.Equal(Color.White, Row(spy, "lv_icmp", 0).BackColor);
		}

		[Fact]
		public void HostAddRefusesAnEmptyIpAndShowsAnUnreachableHostInRed()
		{
			NewData();
			var spy = NewSpy();
			Assert.Equal(new[] { "请输入主机的IP地址！" }, Dialogs(() => AddHost(spy, "none", " ")));
			Assert.Empty(Get<ListView>(spy, "lv_icmp").Items);
			AddHost(spy, "cmd", "nohost.invalid");
			// Changing the setting between adds switches the method for later adds, so row 0 shows
			// the cmd message and rows 1 and 2 show socket errors.
			Sql("update setting set setting = '1' where name = 'icmp_function'");
			AddHost(spy, "socket", "nohost.invalid");
			// 发送就出错（广播地址不许发）
			AddHost(spy, "broadcast", "255.255.255.255");
			// Skip(3) drops the name, IP and varying column, leaving the last two sub-items for
			// comparison.
			Assert.Equal(new[] { "", "主机没有反应" }, Texts(Row(spy, "lv_icmp", 0)).Skip(3));
			Assert.Equal(new[] { "", "错误：(ICMP)，未知的主机：nohost.invalid" }, Texts(Row(spy, "lv_icmp", 1)).Skip(3));
			Assert.Equal(new[] { "", "错误：(ICMP)，不正确的建立Socket服务，主机：255.255.255.255" }, Texts(Row(spy, "lv_icmp", 2)).Skip(3));
			Assert.Equal(new[] { Color.Red, Color.Red, Color.Red }, Get<ListView>(spy, "lv_icmp").Items.Cast<ListViewItem>().Select(r => r.BackColor));
		}

		[Fact]
		public void HostDeleteRemovesTheSelectedHost()
		{
			NewData();
			var spy = NewSpy();
			AddHost(spy, "one", "one.invalid");
			AddHost(spy, "two", "two.invalid");
			Select(spy, "lv_icmp", 0);
			Click(spy, "btn_icmp_del_Click");
			Assert.Equal(new[] { "two" }, Names(spy, "lv_icmp"));
			Assert.Equal(new[] { "two.invalid" }, Column("select ip from svrlist where type = 'icmp'"));
		}

		[Fact]
		public void HostCheckPingsEveryRowSetsTheLightAndAlerts()
		{
			NewData();
			AlertsFor("icmp");
			var spy = NewSpy();
			AddHost(spy, "up", "127.0.0.1");
			AddHost(spy, "down", "nohost.invalid");
			// TestPing re-pings both rows; only the unreachable "down" produces an alert.
			Call(spy, "TestPing");
			Assert.Equal(new[] { "32", "" }, Texts(Row(spy, "lv_icmp", 0)).Skip(3));
			Assert.Equal(Color.White, Row(spy, "lv_icmp", 0).BackColor);
			Assert.Equal(Color.Red, Row(spy, "lv_icmp", 1).BackColor);
			Assert.Equal("red", Light(spy, "pb_icmp"));
			Assert.Equal(new[] { "13800000000|服务器：down连接访问中断，请及时解决" }, Column("select mobile || '|' || msg from mainmsg"));
		}

		[Fact]
		public void WebAddShowsAServedPageAsNormal()
		{
			NewData();
			var spy = NewSpy();
			string url;
			HttpListener http = Serve(out url);
			AddWeb(spy, url);
			http.Stop();
			// The sub-items are the URL, the status and the description text.
			Assert.Equal(new[] { url, "正常", "OK" }, Texts(Row(spy, "lv_web", 0)));
			Assert.Equal(Color.White, Row(spy, "lv_web", 0).BackColor);
			Assert.Equal(new[] { url }, Column("select url from svrlist where type = 'web'"));
		}

		[Fact]
		public void WebAddShowsTheErrorOfAMissingPageInRed()
		{
			NewData();
			var spy = NewSpy();
			string url;
			HttpListener http = Serve(out url);
			AddWeb(spy, url + "missing");
			http.Stop();
			// The reason shown is the exception text for the 404 response.
			Assert.Equal(new[] { "错误", "The remote server returned an error: (404) Not Found." }, Texts(Row(spy, "lv_web", 0)).Skip(1));
			Assert.Equal(Color.Red, Row(spy, "lv_web", 0).BackColor);
		}

		[Fact]
		public void WebSelectFillsTheUrlBox()
		{
			NewData();
			var spy = NewSpy();
			AddWeb(spy, ClosedUrl("/a"));
			AddWeb(spy, ClosedUrl("/b"));
			Select(spy, "lv_web", 1);
			// Selecting row 1 copies that row's URL into the input box.
			Assert.Equal(Row(spy, "lv_web", 1).Text, Get<TextBox>(spy, "tb_web_url").Text);
		}

		[Fact]
		public void WebDoubleClickOpensTheSelectedSite()
		{
			NewData();
			var spy = NewSpy();
			// 这里没有浏览器，Mono 的 Process.Start 也打不开网址：所选的“网站”是一个记下自己被打开的程序
			string site = Path.Combine(Data, "site");
			// The script appends to opened.txt in the directory named by STUBS_DATA, which NewData
			// sets to this test's data directory.
			File.WriteAllText(site, "#!/bin/sh\necho opened >> \"$STUBS_DATA/opened.txt\"\n");
			// chmod makes the script executable so that opening it runs it.
			System.Diagnostics.Process.Start("chmod", "+x " + site).WaitForExit();
			AddWeb(spy, ClosedUrl("/"));
			AddWeb(spy, site);
			Select(spy, "lv_web", 1);
			Assert.Empty(Dialogs(() => Click(spy, "lv_web_DoubleClick")));
			// The script runs asynchronously, so the test polls up to 50 × 100 ms, about 5
			// seconds; DataFile returns "" until the file exists.
			for (int i = 0; i < 50 && DataFile("opened.txt") == ""; i++)
			{
				Thread.Sleep(100);
			}
			Assert.Equal("opened\n", DataFile("opened.txt"));
		}

		[Fact]
		public void WebDeleteRemovesTheSelectedSite()
		{
			NewData();
			var spy = NewSpy();
			string a = ClosedUrl("/a"), b = ClosedUrl("/b");
			AddWeb(spy, a);
			AddWeb(spy, b);
			Select(spy, "lv_web", 0);
			Click(spy, "btn_web_del_Click");
			// Deleting row 0 removes a, and the table keeps only b.
			Assert.Equal(new[] { b }, Names(spy, "lv_web"));
			Assert.Equal(new[] { b }, Column("select url from svrlist where type = 'web'"));
			Select(spy, "lv_web", 0);
			// After the deletion, selecting row 0 fills the box with b, so selection follows the
			// remaining rows.
			Assert.Equal(b, Get<TextBox>(spy, "tb_web_url").Text);
		}

		[Fact]
		public void WebCheckRetestsEveryRowSetsTheLightAndAlerts()
		{
			NewData();
			AlertsFor("web");
			var spy = NewSpy();
			string url;
			HttpListener http = Serve(out url);
			AddWeb(spy, url);
			// The server is stopped after the add succeeds, so the later Testurl fails to connect.
			http.Stop();
			Get<CheckBox>(spy, "cb_web").Checked = false;
			Assert.False(Get<Timer>(spy, "tmr_web").Enabled);
			Get<CheckBox>(spy, "cb_web").Checked = true;
			Assert.True(Get<Timer>(spy, "tmr_web").Enabled);
			// Testurl rechecks the stored URL and records the failure in the row and as a queued
			// alert.
			Call(spy, "Testurl");
			Assert.Equal("错误", Row(spy, "lv_web", 0).SubItems[1].Text);
			Assert.Equal(Color.Red, Row(spy, "lv_web", 0).BackColor);
			// One failing site is enough to make the web light red.
			Assert.Equal("red", Light(spy, "pb_web"));
			// 长报警分成几条短信
			Assert.Equal(new[] { "13800000000|网址：" + url + "访问出错误，原因：" + Row(spy, "lv_web", 0).SubItems[2].Text },
				Column("select mobile || '|' || group_concat(msg, '') from (select * from mainmsg order by ID) group by mobile"));
		}

		[Fact]
		public void DeleteIsRefusedWhileACheckRuns()
		{
			NewData();
			var spy = NewSpy();
			AddPort(spy, "db", ClosedPort());
			AddWeb(spy, ClosedUrl("/"));
			Select(spy, "lv_port", 0);
			Select(spy, "lv_web", 0);
			// Setting the private busy flags stands in for a check that is running; each delete
			// then shows the wait message and removes nothing from the lists or the table.
			Set(spy, "cb_ischeckport", true);
			Set(spy, "cb_ischeckweb", true);
			Assert.Equal(new[] { "因为系统进行监控，请稍后再试一次!", "因为系统进行监控，请稍后再试一次!" },
				Dialogs(() => { Click(spy, "btn_port_del_Click"); Click(spy, "btn_web_del_Click"); }));
			Assert.Single(Get<ListView>(spy, "lv_port").Items);
			Assert.Single(Get<ListView>(spy, "lv_web").Items);
			Assert.Equal(new[] { "port", "web" }, Column("select type from svrlist order by type"));
		}
	}
}
