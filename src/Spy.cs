/*
 * Main window for watching servers. The constructor shows an InitProc progress window and builds
 * the controls. It then calls wf_init and, if cb_isconnected is true, starts six threads that each
 * load one kind of monitored-object list and calls GetSysSetting. Last, it enables the local timer
 * and closes the progress window. The public arrays, counts and flags below let other classes read
 * and change monitoring state. Dispose releases the designer's component container.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 服务器监控主窗体
	/// </summary>
	public partial class Spy : Form
	{
		/// <summary>
		/// Because this is a const, other assemblies copy its value into their own code when they
		/// are compiled. If the value changes, those assemblies must be rebuilt to see the new one.
		/// </summary>
		public const string SysName_cn = "服务器小侦探";

		private TabControl tabControl1;
		private Label label1;
		private GroupBox groupBox1;
		private Label label2;
		private TextBox txtComputName;
		private TextBox txtSysType;
		private TabPage tp_main;
		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private GroupBox groupBox4;
		private TabPage tp_performance;
		private TabPage tp_service;
		private TabPage tp_port;
		private TabPage tp_web;
		private GroupBox groupBox5;
		private GroupBox groupBox6;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label7;
		private Label label11;
		private Label label13;
		private Label label22;
		private TextBox txtrmsm;
		private TextBox txtrmmail;
		private Button btncenterno;
		private Button btntestsm;
		private Button btntestmail;
		private Button btnsetting1;
		private TextBox txtcenterno;
		private Button btnexit;
		private CheckBox cb_sm;
		private CheckBox cb_web;
		private CheckBox cb_port;
		private CheckBox cb_service;
		private CheckBox cb_mail;
		private CheckBox cb_performance;
		/// <summary>
		/// These two counters are fields next to the local CPU and memory text boxes and tmr_local.
		/// The constructor enables tmr_local only after initialization is done.
		/// </summary>
		private PerformanceCounter pc_localcpu;
		private TextBox txt_localcpu;
		private System.Windows.Forms.Timer tmr_local;
		private PerformanceCounter pc_localmem;
		private TextBox txt_localmem;
		private Label label23;
		private Label label24;
		private Label label25;
		private Label label26;
		private Label label27;
		private Label label29;
		private TextBox tb_per_svrname;
		private ColumnHeader columnHeader1;
		private ColumnHeader col_svrname;
		private ColumnHeader col_cpu;
		private ColumnHeader col_mem;
		private ColumnHeader col_mempercent;
		private ColumnHeader col_cpupeak;
		private ColumnHeader col_mempeak;
		private TextBox tb_per_pwd;
		private TextBox tb_per_user;
		private TextBox tb_per_cpuup;
		private TextBox tb_per_cpu_count;
		private TextBox tb_per_memup;
		private Label label30;
		private Label label28;
		private Label label31;
		/// <summary>
		/// Holds the designer-created components. Dispose frees them as a group when disposing is
		/// true.
		/// </summary>
		private IContainer components;
		private Button btn_per_del;
		private Button btn_per_modi;
		private Button btn_per_add;
		private ListView lv_per;
		private CheckBox ck_per_cpu;
		private CheckBox cb_per_mem;
		private System.Windows.Forms.Timer tmr_performance;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ListView lv_ser;
		private Label label32;
		private Label label33;
		private Label label34;
		private TextBox tb_ser_pwd;
		private TextBox tb_ser_user;
		private TextBox tb_ser_svrname;
		private Button btn_ser_add;
		private Label label35;
		private ComboBox cbb_ser_serlists;
		private Button btn_ser_read;
		private ColumnHeader columnHeader5;
		private System.Windows.Forms.Timer tmr_service;
		private Button btn_ser_del;
		private ListView lv_port;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader9;
		private Label label36;
		private Label label37;
		private Label label38;
		private Button btn_port_del;
		private Button btn_port_add;
		private TextBox tb_port_port;
		private TextBox tb_port_ip;
		private TextBox tb_port_svrname;
		private System.Windows.Forms.Timer tmr_port;
		private Button btn_ser_modi;
		private Button btn_port_modi;
		private ListView lv_web;
		private ColumnHeader columnHeader10;
		private ColumnHeader columnHeader13;
		private Label label39;
		private TextBox tb_web_url;
		private Button btn_web_del;
		private Button btn_web_add;
		private Button btn_web_modi;
		private System.Windows.Forms.Timer tmr_web;
		private ColumnHeader columnHeader14;
		private CheckBox cb_sendinfo;
		private ColumnHeader columnHeader11;
		private ColumnHeader columnHeader12;
		private ColumnHeader columnHeader15;
		private Label label40;
		private Label label41;
		private Label label42;
		private Label label43;
		private ColumnHeader columnHeader16;
		private TextBox tb_info_svrname;
		private TextBox tb_info_user;
		private TextBox tb_info_dbname;
		private TextBox tb_info_pwd;
		private CheckBox ck_info_sm;
		private CheckBox ck_info_mail;
		private TabPage tp_info;
		private ListView lv_info;
		private Button btn_info_del;
		private Button btn_info_add;
		private Button btn_info_modi;
		private System.Windows.Forms.Timer tmr_info;
		private System.Windows.Forms.Timer tmr_sendmsg;
		protected ContextMenu Menu_notify;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private NotifyIcon Notfy_icon;
		private TabPage tp_icmp;
		private ColumnHeader columnHeader17;
		private ColumnHeader columnHeader18;
		private ColumnHeader columnHeader19;
		private ListView lv_icmp;
		private Label label15;
		private Label label16;
		private TextBox tb_icmp_ip;
		private TextBox tb_icmp_svrname;
		private Button btn_icmp_del;
		private Button btn_icmp_add;
		private Button btn_icmp_modi;
		private ColumnHeader columnHeader20;
		private ColumnHeader columnHeader21;
		private System.Windows.Forms.Timer tmr_icmp;
		private CheckBox cb_icmp;
		private PictureBox pb_per;
		private PictureBox pb_port;
		private PictureBox pb_web;
		private PictureBox pb_info;
		private PictureBox pb_green;
		private PictureBox pb_yellow;
		private PictureBox pb_red;
		private PictureBox pb_ser;
		private Label label6;
		private PictureBox pb_icmp;
		private PictureBox pb_gray;
		private MenuItem menuItem3;
		private ContextMenu Menu_service;
		private MenuItem menuItem7;
		private MenuItem menuItem11;
		private ContextMenu Menu_performance;
		private MenuItem menuItem17;
		private MenuItem menuItem19;
		private MenuItem menuitem_ser_start;
		/// <summary>
		/// Unlike the other menu items, this one is public, so code outside the form can reach it
		/// directly.
		/// </summary>
		public MenuItem menuitem_ser_stop;
		private MenuItem menuitem_ser_reset;
		private MenuItem menuitem_ser_reset_timer;
		private MenuItem menuitem_ser_start_timer;
		private MenuItem menuitem_ser_stop_timer;
		private MenuItem menuitem_ser_depenon;
		private MenuItem menuitem_per_reset;
		private MenuItem menuitem_per_shutdown;
		private MenuItem menuitem_per_reset_timer;
		private MenuItem menuitem_per_shutdown_timer;
		private MenuItem menuitem_per_showprocess;
		private ColumnHeader columnHeader22;
		private MenuItem menuItem5;
		private System.Windows.Forms.Timer timer_timer;
		private MenuItem menuitem_ser_cancel_timer;
		private ColumnHeader columnHeader23;
		private ColumnHeader columnHeader24;
		private ColumnHeader columnHeader25;
		private ContextMenu Menu_info;
		private MenuItem menuItem8;
		private MenuItem menuitem_info_sentsms;
		private MenuItem menuitem_info_receivedsms;
		private MenuItem menuitem_info_sentmail;
		private Label label8;
		private ComboBox cb_info_conntype;
		private ColumnHeader columnHeader26;
		private ColumnHeader columnHeader27;
		private System.Windows.Forms.Timer tmr_opensms;
		private Label label9;
		private System.Windows.Forms.Timer tmr_getsms;

		/// <summary>
		/// One array for each monitored category. The constructor does not fill these arrays; they
		/// stay null until other code assigns them.
		/// </summary>
		public class_per[] cclass_per;
		public class_ser[] cclass_ser;
		public class_port[] cclass_port;
		public class_icmp[] cclass_icmp;
		public class_web[] cclass_web;
		public class_info[] cclass_info;
		public string[] strarrnoticemb;
		public string[] strarrnoticemailaddr;
		public class_mail_smtp cclass_mail_smtp;
		public class_sms cclass_sms;
		public DBOperate DbOper;
		public ErrLog errlog;
		private InitProc fminitproc;

		/// <summary>
		/// Each per-category count starts at zero. ci_maxcount starts at 100. All of them are
		/// public, so other classes can change them.
		/// </summary>
		public int ci_per_count = 0;
		public int ci_ser_count = 0;
		public int ci_port_count = 0;
		public int ci_icmp_count = 0;
		public int ci_web_count = 0;
		public int ci_info_count = 0;
		public int ci_maxcount = 100;
		public int testcpucount = 0;
		public string verson = "1.0";

		/// <summary>
		/// Every flag in this block starts false, except cb_sms_using and cb_istest, which start
		/// true.
		/// </summary>
		public bool cb_checkper = false;
		public bool cb_checkser = false;
		public bool cb_checkport = false;
		public bool cb_checkicmp = false;
		public bool cb_checkweb = false;
		public bool cb_send_info = false;
		public bool cb_ischeckper = false;
		public bool cb_ischeckser = false;
		public bool cb_ischeckport = false;
		public bool cb_ischeckicmp = false;
		public bool cb_ischeckweb = false;
		public bool cb_issend_info = false;
		public bool cb_ischecktimer = false;
		public bool cb_ischecktimer_per = false;
		public bool cb_sendsm = false;
		public bool cb_sendmail = false;
		public bool cb_sms_using = true;
		public bool cb_istest = true;

		private string cs_testconnstr = "Provider=SQLOLEDB.1;Persist Security Info=False;User ID=register;Password=<PASSWORD>;Initial Catalog=register;Data Source=register.monitor.example,2433;Use Procedure for Prepare=1;Auto Translate=True;Packet Size=4096;Workstation ID=WORKSTATION01;Use Encryption for Data=False;Tag with column collation when possible=False";
		/// <summary>
		/// Starts false. The constructor tests it twice, after wf_init has run. If it is still
		/// false, the list-loading threads and GetSysSetting are both skipped, and only the local
		/// timer is started.
		/// </summary>
		private bool cb_isconnected = false;
		private bool isLogin = false;
		public string mainconnstr = "";
		public bool isSendMsg = false;
		public string cpuid = "";
		public string hdid = "";
		public string macid = "";

		/// <summary>
		/// Until they are assigned, these DateTime fields hold DateTime.MinValue, the default for
		/// the struct.
		/// </summary>
		private DateTime per_sendTM;
		private DateTime ser_sendTM;
		private DateTime port_sendTM;
		private DateTime icmp_sendTM;
		private DateTime web_sendTM;
		public DateTime timer_time;
		private DateTime PerLogTime;
		private DateTime currentTime;

		public Spy()
		{
			// The progress window is shown before InitializeComponent, so the user sees feedback
			// while the controls and wf_init are set up. Every later SetInfo and SetValue call
			// updates this window.
			this.fminitproc = new InitProc();
			this.fminitproc.Show();
			this.fminitproc.SetInfo("系统控件初始化……");
			this.fminitproc.SetValue(10);

			InitializeComponent();

			// Runs after InitializeComponent, so it can use the controls. It runs before the
			// cb_isconnected check, which reads the state wf_init leaves.
			wf_init();

			// Each list is loaded on its own new thread, so the six loads overlap instead of
			// running one after another.
			if (this.cb_isconnected)
			{
				//分别启动线程读取各类监控对象列表
				Thread thread = new Thread(new ThreadStart(wf_GetSvrList_per));
				// Threads made with new Thread are foreground threads by default. They keep the
				// process alive until they finish, and they run off the UI thread.
				thread.Start();
				// These progress values move 63, 66, 69, 72, 75, 78, three per started loader.
				// They only show that a thread has started. The constructor never joins the
				// threads, so a loader may still be running when the bar moves on.
				this.fminitproc.SetValue(63);

				thread = new Thread(new ThreadStart(wf_GetSvrList_ser));
				thread.Start();
				this.fminitproc.SetValue(66);

				thread = new Thread(new ThreadStart(wf_GetSvrList_port));
				thread.Start();
				this.fminitproc.SetValue(69);

				thread = new Thread(new ThreadStart(wf_GetSvrList_icmp));
				thread.Start();
				this.fminitproc.SetValue(72);

				thread = new Thread(new ThreadStart(wf_GetSvrList_web));
				thread.Start();
				this.fminitproc.SetValue(75);

				thread = new Thread(new ThreadStart(wf_GetSvrList_info));
				thread.Start();
				this.fminitproc.SetValue(78);
			}

			// Progress goes to 80 whether or not the connection check passed. This keeps the bar
			// moving the same way in both cases.
			this.fminitproc.SetInfo("系统监控设置……");
			this.fminitproc.SetValue(80);
			if (this.cb_isconnected)
			{
				// Runs on the constructor's thread right after the loader threads are started. It
				// does not wait for them to finish.
				GetSysSetting();
			}

			// A Windows Forms timer raises Tick on the UI thread and only once the message loop
			// runs. So the local sampling begins after the form is shown, not during construction.
			this.tmr_local.Enabled = true;

			this.fminitproc.SetInfo("完成！");
			this.fminitproc.SetValue(100);
			// The progress window is closed before the constructor returns, so it never stays on
			// screen next to the main form.
			this.fminitproc.Close();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only when called with disposing true does this free the managed components. The null
			// check covers the case where the designer created no container.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			// Always runs, whatever the disposing flag, so the Form base class can release its own
			// resources.
			base.Dispose(disposing);
		}
	}
}
