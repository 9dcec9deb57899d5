/*
 * Provides shared test helpers that give each test its own temporary data directory with a SQLite
 * monitor database and a config file. They build the main form without running its constructor and
 * reach its private fields, methods and handlers through reflection. NewData must run before
 * NewSpy and before any database helper, because Open and DataFile resolve paths from the static
 * Data field. Dialogs lets a test run code that shows modal boxes by closing them from a timer and
 * collecting their text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Spy;
using SpyForm = Spy.Spy;


namespace SpyTests
{
	/// <summary>
	/// 测试辅助：每个测试一个替代品数据目录（STUBS_DATA）和监控数据库，主窗体在试用检查之后开始。
	/// </summary>
	public static class SpyTest
	{
		public static string Data;

		/// <summary>
		/// 新建数据目录、监控数据库 spy.db（db/spy.sql，不用登录）和指向它的 Config.ini。
		/// </summary>
		public static void NewData()
		{
			// The previous test's directory is deleted here rather than at the end of a test, so
			// the last one remains after the run.
			if (Data != null)
			{
				Directory.Delete(Data, true);
			}
			Data = Path.Combine(Path.GetTempPath(), "spytest_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Data);
			// The variable is exported so that child processes started during a test can find the
			// directory.
			Environment.SetEnvironmentVariable("STUBS_DATA", Data);
			CreateDb(Path.Combine(Data, "spy.db"));
			Sql("insert into setting(name, setting, mem) values('logon', '0', '')");
			WriteConfig("MS SQL Server", "localhost", "spy", "sa", "");
		}

		public static void CreateDb(string file)
		{
			SqliteConnection.CreateFile(file);
			// The schema file next to the test assembly is executed as one command against the
			// newly created database.
			Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spy.sql")), file);
		}

		public static void WriteConfig(string conntype, string svrname, string dbname, string user, string pwd)
		{
			IniFile ini = new IniFile(Application.StartupPath + "\\Config.ini");
			string[] keys = { "ConnType", "SvrName", "DBName", "UserName", "PassWord" };
			string[] values = { conntype, svrname, dbname, user, pwd };
			for (int i = 0; i < keys.Length; i++)
			{
				// Each value is encrypted in place through ref before it is written to the
				// DataBase section, so the file holds only encrypted values.
				ini.EncryptString(ref values[i]);
				ini.IniWriteValue("DataBase", keys[i], values[i]);
			}
		}

		public static DataTable Query(string sql, string file = null)
		{
			using (SqliteConnection cnn = Open(file))
			{
				DataTable table = new DataTable();
				new SqliteDataAdapter(sql, cnn).Fill(table);
				return table;
			}
		}

		public static void Sql(string sql, string file = null)
		{
			using (SqliteConnection cnn = Open(file))
			{
				new SqliteCommand(sql, cnn).ExecuteNonQuery();
			}
		}

		private static SqliteConnection Open(string file)
		{
			// A null file means the current test's spy.db; each call opens a new connection that
			// the caller disposes.
			SqliteConnection cnn = new SqliteConnection("Data Source=" + (file ?? Path.Combine(Data, "spy.db")) + ";Version=3;");
			cnn.Open();
			return cnn;
		}

		public static string DataFile(string name)
		{
			string path = Path.Combine(Data, name);
			// A missing file reads as "", which the polling loops rely on.
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}

		/// <summary>
		/// 如程序的构造函数一样建立主窗体，但不经构造函数：试用检查（cb_istest）保持为 false。
		/// 计时器由测试自己驱动，所以最后都停下。
		/// </summary>
		public static SpyForm NewSpy()
		{
			// Allocating without a constructor also skips field initializers, so the Form
			// constructor is run next and the fields that constructor would have set are assigned
			// by hand.
			SpyForm spy = (SpyForm)FormatterServices.GetUninitializedObject(typeof(SpyForm));
			typeof(Form).GetConstructor(Type.EmptyTypes).Invoke(spy, null);
			Set(spy, "ci_maxcount", 100);
			Set(spy, "cb_sms_using", true);
			Set(spy, "mainconnstr", "");
			Set(spy, "verson", "1.0");
			Set(spy, "fminitproc", new InitProc());
			Call(spy, "InitializeComponent");
			Call(spy, "wf_init");
			// The server lists and system settings are loaded only if wf_init reports a
			// connection.
			if (Get<bool>(spy, "cb_isconnected"))
			{
				foreach (string loader in new[] { "per", "ser", "port", "icmp", "web", "info" })
				{
					Call(spy, "wf_GetSvrList_" + loader);
				}
				Call(spy, "GetSysSetting");
			}
			// Every private Timer field is disabled, so nothing fires on its own and tests call
			// the check methods directly.
			foreach (FieldInfo field in typeof(SpyForm).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(Timer)))
			{
				((Timer)field.GetValue(spy)).Enabled = false;
			}
			Get<InitProc>(spy, "fminitproc").Close();
			return spy;
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				// The inner exception is rethrown so a test sees the handler's own error instead
				// of the reflection wrapper.
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// 如界面操作一样调用事件处理函数。
		/// </summary>
		public static void Click(object target, string handler)
		{
			Call(target, handler, target, EventArgs.Empty);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)FindField(target, field).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			FindField(target, field).SetValue(target, value);
		}

		private static FieldInfo FindField(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
		}

		/// <summary>
		/// 选中列表的一行。Mono 的 ListView 要有窗口句柄才有选中项，如显示出来的窗体一样，所以先取句柄。
		/// </summary>
		public static void Select(Form form, string list, int index)
		{
			ListView lv = Get<ListView>(form, list);
			// Reading Handle forces the list's window to be created before a row is selected.
			lv.Handle.ToString();
			lv.Items[index].Selected = true;
		}

		/// <summary>
		/// 执行 action，其间弹出的每个模式对话框交给 onDialog（缺省直接关闭），返回各对话框的文字。
		/// </summary>
		public static List<string> Dialogs(Action action, Action<Form> onDialog = null)
		{
			List<string> texts = new List<string>();
			List<Form> seen = new List<Form>();
			Timer closer = new Timer();
			closer.Interval = 100;
			closer.Tick += delegate
			{
				// Only visible modal forms not handled yet are taken; ToList takes a snapshot
				// because closing a form changes OpenForms.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !seen.Contains(f)).ToList())
				{
					seen.Add(form);
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// A form with a private msgbox_text field reports that text and is always
					// closed; other forms report their title and are passed to onDialog when one
					// is given.
					texts.Add(text != null ? (string)text.GetValue(form) : form.Text);
					if (onDialog != null && text == null)
					{
						onDialog(form);
					}
					else
					{
						form.Close();
					}
				}
			};
			closer.Start();
			try
			{
				// The timer keeps ticking while a modal loop runs inside action, which lets it
				// close each dialog and return control here.
				action();
			}
			finally
			{
				closer.Stop();
			}
			// 关闭的对话框不会自行释放，留给终结器时 Mono 会在其所有者的字体已释放后重新布局而崩溃
			foreach (Form form in seen)
			{
				form.Dispose();
			}
			return texts;
		}
	}
}
