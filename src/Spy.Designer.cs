using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	public partial class Spy : System.Windows.Forms.Form
	{
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Spy));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tp_main = new System.Windows.Forms.TabPage();
            this.btnsetting1 = new System.Windows.Forms.Button();
            this.btntestmail = new System.Windows.Forms.Button();
            this.btntestsm = new System.Windows.Forms.Button();
            this.btncenterno = new System.Windows.Forms.Button();
            this.btnexit = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.pb_gray = new System.Windows.Forms.PictureBox();
            this.pb_red = new System.Windows.Forms.PictureBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txtcenterno = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtrmmail = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtrmsm = new System.Windows.Forms.TextBox();
            this.pb_green = new System.Windows.Forms.PictureBox();
            this.pb_yellow = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txt_localcpu = new System.Windows.Forms.TextBox();
            this.txtSysType = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtComputName = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txt_localmem = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.pb_icmp = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.pb_info = new System.Windows.Forms.PictureBox();
            this.pb_web = new System.Windows.Forms.PictureBox();
            this.pb_port = new System.Windows.Forms.PictureBox();
            this.pb_ser = new System.Windows.Forms.PictureBox();
            this.pb_per = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.cb_icmp = new System.Windows.Forms.CheckBox();
            this.cb_sendinfo = new System.Windows.Forms.CheckBox();
            this.cb_sm = new System.Windows.Forms.CheckBox();
            this.cb_web = new System.Windows.Forms.CheckBox();
            this.cb_port = new System.Windows.Forms.CheckBox();
            this.cb_service = new System.Windows.Forms.CheckBox();
            this.cb_mail = new System.Windows.Forms.CheckBox();
            this.cb_performance = new System.Windows.Forms.CheckBox();
            this.tp_performance = new System.Windows.Forms.TabPage();
            this.label31 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.lv_per = new System.Windows.Forms.ListView();
            this.col_svrname = new System.Windows.Forms.ColumnHeader();
            this.col_cpu = new System.Windows.Forms.ColumnHeader();
            this.col_mem = new System.Windows.Forms.ColumnHeader();
            this.col_mempercent = new System.Windows.Forms.ColumnHeader();
            this.col_cpupeak = new System.Windows.Forms.ColumnHeader();
            this.col_mempeak = new System.Windows.Forms.ColumnHeader();
            this.columnHeader24 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader25 = new System.Windows.Forms.ColumnHeader();
            this.Menu_performance = new System.Windows.Forms.ContextMenu();
            this.menuitem_per_reset = new System.Windows.Forms.MenuItem();
            this.menuitem_per_shutdown = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuitem_per_reset_timer = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuitem_per_shutdown_timer = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuitem_per_showprocess = new System.Windows.Forms.MenuItem();
            this.btn_per_del = new System.Windows.Forms.Button();
            this.btn_per_modi = new System.Windows.Forms.Button();
            this.btn_per_add = new System.Windows.Forms.Button();
            this.tb_per_memup = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.tb_per_cpu_count = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.tb_per_cpuup = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.cb_per_mem = new System.Windows.Forms.CheckBox();
            this.ck_per_cpu = new System.Windows.Forms.CheckBox();
            this.tb_per_pwd = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.tb_per_user = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tb_per_svrname = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.tp_service = new System.Windows.Forms.TabPage();
            this.btn_ser_read = new System.Windows.Forms.Button();
            this.label35 = new System.Windows.Forms.Label();
            this.cbb_ser_serlists = new System.Windows.Forms.ComboBox();
            this.btn_ser_del = new System.Windows.Forms.Button();
            this.btn_ser_modi = new System.Windows.Forms.Button();
            this.btn_ser_add = new System.Windows.Forms.Button();
            this.tb_ser_pwd = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.tb_ser_user = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.tb_ser_svrname = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.lv_ser = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader22 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader23 = new System.Windows.Forms.ColumnHeader();
            this.Menu_service = new System.Windows.Forms.ContextMenu();
            this.menuitem_ser_start = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_stop = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_reset = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_start_timer = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_stop_timer = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_reset_timer = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_cancel_timer = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuitem_ser_depenon = new System.Windows.Forms.MenuItem();
            this.tp_port = new System.Windows.Forms.TabPage();
            this.btn_port_del = new System.Windows.Forms.Button();
            this.btn_port_add = new System.Windows.Forms.Button();
            this.tb_port_port = new System.Windows.Forms.TextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.tb_port_ip = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.tb_port_svrname = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.lv_port = new System.Windows.Forms.ListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.btn_port_modi = new System.Windows.Forms.Button();
            this.tp_icmp = new System.Windows.Forms.TabPage();
            this.btn_icmp_del = new System.Windows.Forms.Button();
            this.btn_icmp_add = new System.Windows.Forms.Button();
            this.btn_icmp_modi = new System.Windows.Forms.Button();
            this.tb_icmp_ip = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tb_icmp_svrname = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.lv_icmp = new System.Windows.Forms.ListView();
            this.columnHeader17 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader18 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader20 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader19 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader21 = new System.Windows.Forms.ColumnHeader();
            this.tp_web = new System.Windows.Forms.TabPage();
            this.btn_web_del = new System.Windows.Forms.Button();
            this.btn_web_add = new System.Windows.Forms.Button();
            this.btn_web_modi = new System.Windows.Forms.Button();
            this.tb_web_url = new System.Windows.Forms.TextBox();
            this.label39 = new System.Windows.Forms.Label();
            this.lv_web = new System.Windows.Forms.ListView();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
            this.tp_info = new System.Windows.Forms.TabPage();
            this.cb_info_conntype = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ck_info_sm = new System.Windows.Forms.CheckBox();
            this.ck_info_mail = new System.Windows.Forms.CheckBox();
            this.tb_info_pwd = new System.Windows.Forms.TextBox();
            this.label43 = new System.Windows.Forms.Label();
            this.tb_info_user = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.tb_info_dbname = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.tb_info_svrname = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.btn_info_del = new System.Windows.Forms.Button();
            this.btn_info_add = new System.Windows.Forms.Button();
            this.btn_info_modi = new System.Windows.Forms.Button();
            this.lv_info = new System.Windows.Forms.ListView();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader26 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader27 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
            this.Menu_info = new System.Windows.Forms.ContextMenu();
            this.menuitem_info_sentsms = new System.Windows.Forms.MenuItem();
            this.menuitem_info_receivedsms = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuitem_info_sentmail = new System.Windows.Forms.MenuItem();
            this.pc_localcpu = new System.Diagnostics.PerformanceCounter();
            this.tmr_local = new System.Windows.Forms.Timer(this.components);
            this.pc_localmem = new System.Diagnostics.PerformanceCounter();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.tmr_performance = new System.Windows.Forms.Timer(this.components);
            this.tmr_service = new System.Windows.Forms.Timer(this.components);
            this.tmr_port = new System.Windows.Forms.Timer(this.components);
            this.tmr_web = new System.Windows.Forms.Timer(this.components);
            this.tmr_getsms = new System.Windows.Forms.Timer(this.components);
            this.tmr_sendmsg = new System.Windows.Forms.Timer(this.components);
            this.tmr_opensms = new System.Windows.Forms.Timer(this.components);
            this.tmr_info = new System.Windows.Forms.Timer(this.components);
            this.Menu_notify = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.Notfy_icon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tmr_icmp = new System.Windows.Forms.Timer(this.components);
            this.timer_timer = new System.Windows.Forms.Timer(this.components);
            this.tabControl1.SuspendLayout();
            this.tp_main.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tp_performance.SuspendLayout();
            this.tp_service.SuspendLayout();
            this.tp_port.SuspendLayout();
            this.tp_icmp.SuspendLayout();
            this.tp_web.SuspendLayout();
            this.tp_info.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pc_localcpu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_localmem)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tp_main);
            this.tabControl1.Controls.Add(this.tp_performance);
            this.tabControl1.Controls.Add(this.tp_service);
            this.tabControl1.Controls.Add(this.tp_port);
            this.tabControl1.Controls.Add(this.tp_icmp);
            this.tabControl1.Controls.Add(this.tp_web);
            this.tabControl1.Controls.Add(this.tp_info);
            this.tabControl1.Location = new System.Drawing.Point(8, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(645, 501);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tp_main
            // 
            this.tp_main.Controls.Add(this.btnsetting1);
            this.tp_main.Controls.Add(this.btntestmail);
            this.tp_main.Controls.Add(this.btntestsm);
            this.tp_main.Controls.Add(this.btncenterno);
            this.tp_main.Controls.Add(this.btnexit);
            this.tp_main.Controls.Add(this.groupBox4);
            this.tp_main.Controls.Add(this.groupBox1);
            this.tp_main.Controls.Add(this.groupBox5);
            this.tp_main.Controls.Add(this.groupBox6);
            this.tp_main.Location = new System.Drawing.Point(4, 21);
            this.tp_main.Name = "tp_main";
            this.tp_main.Size = new System.Drawing.Size(637, 476);
            this.tp_main.TabIndex = 0;
            this.tp_main.Text = "常规";
            this.tp_main.Click += new System.EventHandler(this.tp_main_Click);
            // 
            // btnsetting1
            // 
            this.btnsetting1.Location = new System.Drawing.Point(374, 443);
            this.btnsetting1.Name = "btnsetting1";
            this.btnsetting1.TabIndex = 10;
            this.btnsetting1.Text = "设置(&T)";
            this.btnsetting1.Click += new System.EventHandler(this.btnsetting1_Click);
            // 
            // btntestmail
            // 
            this.btntestmail.Location = new System.Drawing.Point(162, 443);
            this.btntestmail.Name = "btntestmail";
            this.btntestmail.Size = new System.Drawing.Size(82, 23);
            this.btntestmail.TabIndex = 9;
            this.btntestmail.Text = "邮件测试(&M)";
            this.btntestmail.Click += new System.EventHandler(this.btntestmail_Click);
            // 
            // btntestsm
            // 
            this.btntestsm.Location = new System.Drawing.Point(268, 443);
            this.btntestsm.Name = "btntestsm";
            this.btntestsm.Size = new System.Drawing.Size(82, 23);
            this.btntestsm.TabIndex = 8;
            this.btntestsm.Text = "短信测试(&S)";
            this.btntestsm.Click += new System.EventHandler(this.btntestsm_Click);
            // 
            // btncenterno
            // 
            this.btncenterno.Location = new System.Drawing.Point(56, 443);
            this.btncenterno.Name = "btncenterno";
            this.btncenterno.Size = new System.Drawing.Size(82, 23);
            this.btncenterno.TabIndex = 7;
            this.btncenterno.Text = "中心号码(&C)";
            this.btncenterno.Click += new System.EventHandler(this.btncenterno_Click);
            // 
            // btnexit
            // 
            this.btnexit.Location = new System.Drawing.Point(473, 443);
            this.btnexit.Name = "btnexit";
            this.btnexit.TabIndex = 6;
            this.btnexit.Text = "退出(&E)";
            this.btnexit.Click += new System.EventHandler(this.btnexit_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.pb_gray);
            this.groupBox4.Controls.Add(this.pb_red);
            this.groupBox4.Controls.Add(this.label22);
            this.groupBox4.Controls.Add(this.txtcenterno);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.txtrmmail);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.txtrmsm);
            this.groupBox4.Controls.Add(this.pb_green);
            this.groupBox4.Controls.Add(this.pb_yellow);
            this.groupBox4.Location = new System.Drawing.Point(10, 220);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(202, 216);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "参数";
            // 
            // pb_gray
            // 
            this.pb_gray.Image = ((System.Drawing.Image)(resources.GetObject("pb_gray.Image")));
            this.pb_gray.Location = new System.Drawing.Point(4, 146);
            this.pb_gray.Name = "pb_gray";
            this.pb_gray.Size = new System.Drawing.Size(61, 26);
            this.pb_gray.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_gray.TabIndex = 31;
            this.pb_gray.TabStop = false;
            this.pb_gray.Visible = false;
            // 
            // pb_red
            // 
            this.pb_red.Image = ((System.Drawing.Image)(resources.GetObject("pb_red.Image")));
            this.pb_red.Location = new System.Drawing.Point(132, 112);
            this.pb_red.Name = "pb_red";
            this.pb_red.Size = new System.Drawing.Size(61, 26);
            this.pb_red.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_red.TabIndex = 30;
            this.pb_red.TabStop = false;
            this.pb_red.Visible = false;
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(12, 86);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(80, 16);
            this.label22.TabIndex = 10;
            this.label22.Text = "中 心 号 码：";
            // 
            // txtcenterno
            // 
            this.txtcenterno.Location = new System.Drawing.Point(102, 82);
            this.txtcenterno.Name = "txtcenterno";
            this.txtcenterno.Size = new System.Drawing.Size(85, 21);
            this.txtcenterno.TabIndex = 11;
            this.txtcenterno.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(11, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 16);
            this.label4.TabIndex = 8;
            this.label4.Text = "未发邮件数：";
            // 
            // txtrmmail
            // 
            this.txtrmmail.Location = new System.Drawing.Point(102, 51);
            this.txtrmmail.Name = "txtrmmail";
            this.txtrmmail.Size = new System.Drawing.Size(85, 21);
            this.txtrmmail.TabIndex = 9;
            this.txtrmmail.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(11, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "未发短信数：";
            // 
            // txtrmsm
            // 
            this.txtrmsm.Location = new System.Drawing.Point(102, 19);
            this.txtrmsm.Name = "txtrmsm";
            this.txtrmsm.Size = new System.Drawing.Size(85, 21);
            this.txtrmsm.TabIndex = 7;
            this.txtrmsm.Text = "";
            // 
            // pb_green
            // 
            this.pb_green.Image = ((System.Drawing.Image)(resources.GetObject("pb_green.Image")));
            this.pb_green.Location = new System.Drawing.Point(4, 112);
            this.pb_green.Name = "pb_green";
            this.pb_green.Size = new System.Drawing.Size(61, 26);
            this.pb_green.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_green.TabIndex = 29;
            this.pb_green.TabStop = false;
            this.pb_green.Visible = false;
            // 
            // pb_yellow
            // 
            this.pb_yellow.Image = ((System.Drawing.Image)(resources.GetObject("pb_yellow.Image")));
            this.pb_yellow.Location = new System.Drawing.Point(68, 112);
            this.pb_yellow.Name = "pb_yellow";
            this.pb_yellow.Size = new System.Drawing.Size(61, 26);
            this.pb_yellow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_yellow.TabIndex = 29;
            this.pb_yellow.TabStop = false;
            this.pb_yellow.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.txtSysType);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtComputName);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Location = new System.Drawing.Point(10, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(616, 205);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "监控计算机";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txt_localcpu);
            this.groupBox2.Location = new System.Drawing.Point(13, 48);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(283, 143);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "CPU使用率";
            // 
            // txt_localcpu
            // 
            this.txt_localcpu.BackColor = System.Drawing.SystemColors.Control;
            this.txt_localcpu.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_localcpu.Font = new System.Drawing.Font("宋体", 48F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.txt_localcpu.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txt_localcpu.Location = new System.Drawing.Point(19, 41);
            this.txt_localcpu.Name = "txt_localcpu";
            this.txt_localcpu.Size = new System.Drawing.Size(215, 73);
            this.txt_localcpu.TabIndex = 0;
            this.txt_localcpu.Text = "";
            this.txt_localcpu.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_localcpu.TextChanged += new System.EventHandler(this.txt_localcpu_TextChanged);
            // 
            // txtSysType
            // 
            this.txtSysType.BackColor = System.Drawing.SystemColors.Control;
            this.txtSysType.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSysType.Enabled = false;
            this.txtSysType.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtSysType.Location = new System.Drawing.Point(306, 20);
            this.txtSysType.Name = "txtSysType";
            this.txtSysType.Size = new System.Drawing.Size(295, 14);
            this.txtSysType.TabIndex = 3;
            this.txtSysType.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(232, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "操作系统：";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "计算机名称：";
            // 
            // txtComputName
            // 
            this.txtComputName.BackColor = System.Drawing.SystemColors.Control;
            this.txtComputName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtComputName.Enabled = false;
            this.txtComputName.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtComputName.Location = new System.Drawing.Point(88, 20);
            this.txtComputName.Name = "txtComputName";
            this.txtComputName.Size = new System.Drawing.Size(128, 14);
            this.txtComputName.TabIndex = 1;
            this.txtComputName.Text = "";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txt_localmem);
            this.groupBox3.Location = new System.Drawing.Point(308, 48);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(295, 142);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "内存使用率";
            // 
            // txt_localmem
            // 
            this.txt_localmem.BackColor = System.Drawing.SystemColors.Control;
            this.txt_localmem.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_localmem.Font = new System.Drawing.Font("宋体", 39.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.txt_localmem.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txt_localmem.Location = new System.Drawing.Point(16, 40);
            this.txt_localmem.Name = "txt_localmem";
            this.txt_localmem.Size = new System.Drawing.Size(256, 61);
            this.txt_localmem.TabIndex = 1;
            this.txt_localmem.Text = "";
            this.txt_localmem.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.pb_icmp);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.pb_info);
            this.groupBox5.Controls.Add(this.pb_web);
            this.groupBox5.Controls.Add(this.pb_port);
            this.groupBox5.Controls.Add(this.pb_ser);
            this.groupBox5.Controls.Add(this.pb_per);
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Location = new System.Drawing.Point(224, 219);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(184, 217);
            this.groupBox5.TabIndex = 4;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "统计";
            // 
            // pb_icmp
            // 
            this.pb_icmp.Image = ((System.Drawing.Image)(resources.GetObject("pb_icmp.Image")));
            this.pb_icmp.Location = new System.Drawing.Point(95, 112);
            this.pb_icmp.Name = "pb_icmp";
            this.pb_icmp.Size = new System.Drawing.Size(61, 26);
            this.pb_icmp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_icmp.TabIndex = 30;
            this.pb_icmp.TabStop = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 119);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 29;
            this.label6.Text = "主 机 连 接：";
            // 
            // pb_info
            // 
            this.pb_info.Image = ((System.Drawing.Image)(resources.GetObject("pb_info.Image")));
            this.pb_info.Location = new System.Drawing.Point(95, 176);
            this.pb_info.Name = "pb_info";
            this.pb_info.Size = new System.Drawing.Size(61, 26);
            this.pb_info.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_info.TabIndex = 28;
            this.pb_info.TabStop = false;
            // 
            // pb_web
            // 
            this.pb_web.Image = ((System.Drawing.Image)(resources.GetObject("pb_web.Image")));
            this.pb_web.Location = new System.Drawing.Point(95, 144);
            this.pb_web.Name = "pb_web";
            this.pb_web.Size = new System.Drawing.Size(61, 26);
            this.pb_web.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_web.TabIndex = 27;
            this.pb_web.TabStop = false;
            // 
            // pb_port
            // 
            this.pb_port.Image = ((System.Drawing.Image)(resources.GetObject("pb_port.Image")));
            this.pb_port.Location = new System.Drawing.Point(95, 80);
            this.pb_port.Name = "pb_port";
            this.pb_port.Size = new System.Drawing.Size(61, 26);
            this.pb_port.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_port.TabIndex = 26;
            this.pb_port.TabStop = false;
            // 
            // pb_ser
            // 
            this.pb_ser.Image = ((System.Drawing.Image)(resources.GetObject("pb_ser.Image")));
            this.pb_ser.Location = new System.Drawing.Point(95, 48);
            this.pb_ser.Name = "pb_ser";
            this.pb_ser.Size = new System.Drawing.Size(61, 26);
            this.pb_ser.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_ser.TabIndex = 25;
            this.pb_ser.TabStop = false;
            // 
            // pb_per
            // 
            this.pb_per.Image = ((System.Drawing.Image)(resources.GetObject("pb_per.Image")));
            this.pb_per.Location = new System.Drawing.Point(95, 16);
            this.pb_per.Name = "pb_per";
            this.pb_per.Size = new System.Drawing.Size(61, 26);
            this.pb_per.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_per.TabIndex = 24;
            this.pb_per.TabStop = false;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 183);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 16);
            this.label9.TabIndex = 23;
            this.label9.Text = "业 务 信 息 ：";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 151);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(80, 16);
            this.label13.TabIndex = 20;
            this.label13.Text = "网      站：";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 87);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 16);
            this.label11.TabIndex = 17;
            this.label11.Text = "服务器端口：";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 55);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 16);
            this.label7.TabIndex = 11;
            this.label7.Text = "服务器服务：";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "服务器性能：";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.cb_icmp);
            this.groupBox6.Controls.Add(this.cb_sendinfo);
            this.groupBox6.Controls.Add(this.cb_sm);
            this.groupBox6.Controls.Add(this.cb_web);
            this.groupBox6.Controls.Add(this.cb_port);
            this.groupBox6.Controls.Add(this.cb_service);
            this.groupBox6.Controls.Add(this.cb_mail);
            this.groupBox6.Controls.Add(this.cb_performance);
            this.groupBox6.Location = new System.Drawing.Point(418, 219);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(208, 218);
            this.groupBox6.TabIndex = 5;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "设置";
            this.groupBox6.Enter += new System.EventHandler(this.groupBox6_Enter);
            // 
            // cb_icmp
            // 
            this.cb_icmp.Location = new System.Drawing.Point(11, 121);
            this.cb_icmp.Name = "cb_icmp";
            this.cb_icmp.Size = new System.Drawing.Size(98, 19);
            this.cb_icmp.TabIndex = 37;
            this.cb_icmp.Text = "主 机 连 接";
            this.cb_icmp.CheckedChanged += new System.EventHandler(this.cb_icmp_CheckedChanged);
            // 
            // cb_sendinfo
            // 
            this.cb_sendinfo.Location = new System.Drawing.Point(12, 183);
            this.cb_sendinfo.Name = "cb_sendinfo";
            this.cb_sendinfo.Size = new System.Drawing.Size(99, 19);
            this.cb_sendinfo.TabIndex = 36;
            this.cb_sendinfo.Text = "业 务 信 息";
            this.cb_sendinfo.CheckedChanged += new System.EventHandler(this.cb_sendinfo_CheckedChanged);
            // 
            // cb_sm
            // 
            this.cb_sm.Checked = true;
            this.cb_sm.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_sm.Location = new System.Drawing.Point(106, 58);
            this.cb_sm.Name = "cb_sm";
            this.cb_sm.Size = new System.Drawing.Size(85, 19);
            this.cb_sm.TabIndex = 34;
            this.cb_sm.Text = "短信发送";
            this.cb_sm.CheckedChanged += new System.EventHandler(this.cb_sm_CheckedChanged);
            // 
            // cb_web
            // 
            this.cb_web.Location = new System.Drawing.Point(12, 153);
            this.cb_web.Name = "cb_web";
            this.cb_web.Size = new System.Drawing.Size(85, 19);
            this.cb_web.TabIndex = 32;
            this.cb_web.Text = "网      站";
            this.cb_web.CheckedChanged += new System.EventHandler(this.cb_web_CheckedChanged);
            // 
            // cb_port
            // 
            this.cb_port.Location = new System.Drawing.Point(11, 87);
            this.cb_port.Name = "cb_port";
            this.cb_port.Size = new System.Drawing.Size(85, 19);
            this.cb_port.TabIndex = 30;
            this.cb_port.Text = "服务器端口";
            this.cb_port.CheckedChanged += new System.EventHandler(this.cb_port_CheckedChanged);
            // 
            // cb_service
            // 
            this.cb_service.Location = new System.Drawing.Point(11, 58);
            this.cb_service.Name = "cb_service";
            this.cb_service.Size = new System.Drawing.Size(85, 19);
            this.cb_service.TabIndex = 26;
            this.cb_service.Text = "服务器服务";
            this.cb_service.CheckedChanged += new System.EventHandler(this.cb_service_CheckedChanged);
            // 
            // cb_mail
            // 
            this.cb_mail.Checked = true;
            this.cb_mail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_mail.Location = new System.Drawing.Point(106, 24);
            this.cb_mail.Name = "cb_mail";
            this.cb_mail.Size = new System.Drawing.Size(85, 19);
            this.cb_mail.TabIndex = 24;
            this.cb_mail.Text = "邮件发送";
            this.cb_mail.CheckedChanged += new System.EventHandler(this.cb_mail_CheckedChanged);
            // 
            // cb_performance
            // 
            this.cb_performance.Location = new System.Drawing.Point(11, 24);
            this.cb_performance.Name = "cb_performance";
            this.cb_performance.Size = new System.Drawing.Size(85, 19);
            this.cb_performance.TabIndex = 0;
            this.cb_performance.Text = "服务器性能";
            this.cb_performance.CheckedChanged += new System.EventHandler(this.cb_performance_CheckedChanged);
            // 
            // tp_performance
            // 
            this.tp_performance.Controls.Add(this.label31);
            this.tp_performance.Controls.Add(this.label28);
            this.tp_performance.Controls.Add(this.label30);
            this.tp_performance.Controls.Add(this.lv_per);
            this.tp_performance.Controls.Add(this.btn_per_del);
            this.tp_performance.Controls.Add(this.btn_per_modi);
            this.tp_performance.Controls.Add(this.btn_per_add);
            this.tp_performance.Controls.Add(this.tb_per_memup);
            this.tp_performance.Controls.Add(this.label29);
            this.tp_performance.Controls.Add(this.tb_per_cpu_count);
            this.tp_performance.Controls.Add(this.label27);
            this.tp_performance.Controls.Add(this.tb_per_cpuup);
            this.tp_performance.Controls.Add(this.label26);
            this.tp_performance.Controls.Add(this.cb_per_mem);
            this.tp_performance.Controls.Add(this.ck_per_cpu);
            this.tp_performance.Controls.Add(this.tb_per_pwd);
            this.tp_performance.Controls.Add(this.label25);
            this.tp_performance.Controls.Add(this.tb_per_user);
            this.tp_performance.Controls.Add(this.label24);
            this.tp_performance.Controls.Add(this.tb_per_svrname);
            this.tp_performance.Controls.Add(this.label23);
            this.tp_performance.Location = new System.Drawing.Point(4, 21);
            this.tp_performance.Name = "tp_performance";
            this.tp_performance.Size = new System.Drawing.Size(637, 476);
            this.tp_performance.TabIndex = 1;
            this.tp_performance.Text = "服务器性能";
            this.tp_performance.Click += new System.EventHandler(this.tp_performance_Click);
            // 
            // label31
            // 
            this.label31.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.label31.Location = new System.Drawing.Point(599, 290);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(17, 19);
            this.label31.TabIndex = 22;
            this.label31.Text = "Ｍ";
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(454, 227);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(59, 19);
            this.label28.TabIndex = 21;
            this.label28.Text = "超  限：";
            // 
            // label30
            // 
            this.label30.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.label30.Location = new System.Drawing.Point(550, 229);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(81, 19);
            this.label30.TabIndex = 20;
            this.label30.Text = "﹪(百次抽样)";
            // 
            // lv_per
            // 
            this.lv_per.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_svrname,
            this.col_cpu,
            this.col_mem,
            this.col_mempercent,
            this.col_cpupeak,
            this.col_mempeak,
            this.columnHeader24,
            this.columnHeader25});
            this.lv_per.ContextMenu = this.Menu_performance;
            this.lv_per.FullRowSelect = true;
            this.lv_per.GridLines = true;
            this.lv_per.Location = new System.Drawing.Point(13, 15);
            this.lv_per.Name = "lv_per";
            this.lv_per.Size = new System.Drawing.Size(410, 448);
            this.lv_per.TabIndex = 19;
            this.lv_per.View = System.Windows.Forms.View.Details;
            this.lv_per.SelectedIndexChanged += new System.EventHandler(this.lv_per_SelectedIndexChanged);
            this.lv_per.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_per_MouseUp);
            // 
            // col_svrname
            // 
            this.col_svrname.Text = "服务器名称";
            this.col_svrname.Width = 73;
            // 
            // col_cpu
            // 
            this.col_cpu.Text = "CPU使用率";
            this.col_cpu.Width = 70;
            // 
            // col_mem
            // 
            this.col_mem.Text = "内存数";
            this.col_mem.Width = 69;
            // 
            // col_mempercent
            // 
            this.col_mempercent.Text = "内存使用率";
            this.col_mempercent.Width = 74;
            // 
            // col_cpupeak
            // 
            this.col_cpupeak.Text = "CPU峰值";
            this.col_cpupeak.Width = 56;
            // 
            // col_mempeak
            // 
            this.col_mempeak.Text = "内存峰值";
            this.col_mempeak.Width = 63;
            // 
            // columnHeader24
            // 
            this.columnHeader24.Text = "定 时 操 作";
            this.columnHeader24.Width = 80;
            // 
            // columnHeader25
            // 
            this.columnHeader25.Text = "定时时间";
            // 
            // Menu_performance
            // 
            this.Menu_performance.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuitem_per_reset,
            this.menuitem_per_shutdown,
            this.menuItem17,
            this.menuitem_per_reset_timer,
            this.menuItem5,
            this.menuitem_per_shutdown_timer,
            this.menuItem19,
            this.menuitem_per_showprocess});
            // 
            // menuitem_per_reset
            // 
            this.menuitem_per_reset.Index = 0;
            this.menuitem_per_reset.Text = "重启计算机";
            this.menuitem_per_reset.Click += new System.EventHandler(this.menuitem_per_reset_Click);
            // 
            // menuitem_per_shutdown
            // 
            this.menuitem_per_shutdown.Index = 1;
            this.menuitem_per_shutdown.Text = "关闭计算机";
            this.menuitem_per_shutdown.Click += new System.EventHandler(this.menuitem_per_shutdown_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 2;
            this.menuItem17.Text = "-";
            // 
            // menuitem_per_reset_timer
            // 
            this.menuitem_per_reset_timer.Index = 3;
            this.menuitem_per_reset_timer.Text = "定时重启";
            this.menuitem_per_reset_timer.Click += new System.EventHandler(this.menuitem_per_reset_timer_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "取消定时";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuitem_per_shutdown_timer
            // 
            this.menuitem_per_shutdown_timer.Index = 5;
            this.menuitem_per_shutdown_timer.Text = "定时关机";
            this.menuitem_per_shutdown_timer.Visible = false;
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 6;
            this.menuItem19.Text = "-";
            // 
            // menuitem_per_showprocess
            // 
            this.menuitem_per_showprocess.Index = 7;
            this.menuitem_per_showprocess.Text = "显示进程";
            this.menuitem_per_showprocess.Click += new System.EventHandler(this.menuitem_per_showprocess_Click);
            // 
            // btn_per_del
            // 
            this.btn_per_del.Location = new System.Drawing.Point(455, 412);
            this.btn_per_del.Name = "btn_per_del";
            this.btn_per_del.TabIndex = 18;
            this.btn_per_del.Text = "删除(&D)";
            this.btn_per_del.Click += new System.EventHandler(this.btn_per_del_Click);
            // 
            // btn_per_modi
            // 
            this.btn_per_modi.Location = new System.Drawing.Point(455, 372);
            this.btn_per_modi.Name = "btn_per_modi";
            this.btn_per_modi.TabIndex = 17;
            this.btn_per_modi.Text = "修改(&M)";
            this.btn_per_modi.Click += new System.EventHandler(this.btn_per_modi_Click);
            // 
            // btn_per_add
            // 
            this.btn_per_add.Location = new System.Drawing.Point(455, 332);
            this.btn_per_add.Name = "btn_per_add";
            this.btn_per_add.TabIndex = 16;
            this.btn_per_add.Text = "添加(&A)";
            this.btn_per_add.Click += new System.EventHandler(this.btn_per_add_Click);
            // 
            // tb_per_memup
            // 
            this.tb_per_memup.Enabled = false;
            this.tb_per_memup.Location = new System.Drawing.Point(513, 288);
            this.tb_per_memup.Name = "tb_per_memup";
            this.tb_per_memup.Size = new System.Drawing.Size(68, 21);
            this.tb_per_memup.TabIndex = 15;
            this.tb_per_memup.Text = "500";
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(454, 296);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(56, 19);
            this.label29.TabIndex = 14;
            this.label29.Text = "上  限：";
            // 
            // tb_per_cpu_count
            // 
            this.tb_per_cpu_count.Enabled = false;
            this.tb_per_cpu_count.Location = new System.Drawing.Point(513, 227);
            this.tb_per_cpu_count.Name = "tb_per_cpu_count";
            this.tb_per_cpu_count.Size = new System.Drawing.Size(34, 21);
            this.tb_per_cpu_count.TabIndex = 13;
            this.tb_per_cpu_count.Text = "10";
            // 
            // label27
            // 
            this.label27.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.label27.Location = new System.Drawing.Point(600, 195);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(17, 19);
            this.label27.TabIndex = 11;
            this.label27.Text = "﹪";
            // 
            // tb_per_cpuup
            // 
            this.tb_per_cpuup.Enabled = false;
            this.tb_per_cpuup.Location = new System.Drawing.Point(513, 194);
            this.tb_per_cpuup.Name = "tb_per_cpuup";
            this.tb_per_cpuup.Size = new System.Drawing.Size(68, 21);
            this.tb_per_cpuup.TabIndex = 10;
            this.tb_per_cpuup.Text = "90";
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(454, 198);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(59, 19);
            this.label26.TabIndex = 9;
            this.label26.Text = "上  限：";
            // 
            // cb_per_mem
            // 
            this.cb_per_mem.Location = new System.Drawing.Point(433, 255);
            this.cb_per_mem.Name = "cb_per_mem";
            this.cb_per_mem.Size = new System.Drawing.Size(94, 24);
            this.cb_per_mem.TabIndex = 8;
            this.cb_per_mem.Text = " 监控内存";
            this.cb_per_mem.CheckedChanged += new System.EventHandler(this.cb_per_mem_CheckedChanged);
            // 
            // ck_per_cpu
            // 
            this.ck_per_cpu.Location = new System.Drawing.Point(433, 166);
            this.ck_per_cpu.Name = "ck_per_cpu";
            this.ck_per_cpu.Size = new System.Drawing.Size(79, 24);
            this.ck_per_cpu.TabIndex = 7;
            this.ck_per_cpu.Text = " 监控CPU";
            this.ck_per_cpu.CheckedChanged += new System.EventHandler(this.ck_per_cpu_CheckedChanged);
            // 
            // tb_per_pwd
            // 
            this.tb_per_pwd.Location = new System.Drawing.Point(513, 129);
            this.tb_per_pwd.Name = "tb_per_pwd";
            this.tb_per_pwd.PasswordChar = '*';
            this.tb_per_pwd.Size = new System.Drawing.Size(107, 21);
            this.tb_per_pwd.TabIndex = 6;
            this.tb_per_pwd.Text = "";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(433, 137);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(79, 19);
            this.label25.TabIndex = 5;
            this.label25.Text = " 密    码：";
            // 
            // tb_per_user
            // 
            this.tb_per_user.Location = new System.Drawing.Point(513, 84);
            this.tb_per_user.Name = "tb_per_user";
            this.tb_per_user.Size = new System.Drawing.Size(107, 21);
            this.tb_per_user.TabIndex = 4;
            this.tb_per_user.Text = "";
            this.tb_per_user.TextChanged += new System.EventHandler(this.tb_per_user_TextChanged);
            this.tb_per_user.GotFocus += new System.EventHandler(this.tb_per_user_GotFocus);
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(433, 90);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(79, 19);
            this.label24.TabIndex = 3;
            this.label24.Text = " 用 户 名：";
            // 
            // tb_per_svrname
            // 
            this.tb_per_svrname.Location = new System.Drawing.Point(513, 39);
            this.tb_per_svrname.Name = "tb_per_svrname";
            this.tb_per_svrname.Size = new System.Drawing.Size(107, 21);
            this.tb_per_svrname.TabIndex = 2;
            this.tb_per_svrname.Text = "";
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(433, 44);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(79, 19);
            this.label23.TabIndex = 1;
            this.label23.Text = "服务器名称：";
            // 
            // tp_service
            // 
            this.tp_service.Controls.Add(this.btn_ser_read);
            this.tp_service.Controls.Add(this.label35);
            this.tp_service.Controls.Add(this.cbb_ser_serlists);
            this.tp_service.Controls.Add(this.btn_ser_del);
            this.tp_service.Controls.Add(this.btn_ser_modi);
            this.tp_service.Controls.Add(this.btn_ser_add);
            this.tp_service.Controls.Add(this.tb_ser_pwd);
            this.tp_service.Controls.Add(this.label32);
            this.tp_service.Controls.Add(this.tb_ser_user);
            this.tp_service.Controls.Add(this.label33);
            this.tp_service.Controls.Add(this.tb_ser_svrname);
            this.tp_service.Controls.Add(this.label34);
            this.tp_service.Controls.Add(this.lv_ser);
            this.tp_service.Location = new System.Drawing.Point(4, 21);
            this.tp_service.Name = "tp_service";
            this.tp_service.Size = new System.Drawing.Size(637, 476);
            this.tp_service.TabIndex = 2;
            this.tp_service.Text = "服务器服务";
            this.tp_service.Click += new System.EventHandler(this.tp_service_Click);
            // 
            // btn_ser_read
            // 
            this.btn_ser_read.Location = new System.Drawing.Point(509, 161);
            this.btn_ser_read.Name = "btn_ser_read";
            this.btn_ser_read.Size = new System.Drawing.Size(109, 23);
            this.btn_ser_read.TabIndex = 32;
            this.btn_ser_read.Text = "刷新服务(&R)";
            this.btn_ser_read.Click += new System.EventHandler(this.btn_ser_read_Click);
            // 
            // label35
            // 
            this.label35.Location = new System.Drawing.Point(433, 166);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(79, 19);
            this.label35.TabIndex = 31;
            this.label35.Text = " 服    务：";
            // 
            // cbb_ser_serlists
            // 
            this.cbb_ser_serlists.Location = new System.Drawing.Point(440, 194);
            this.cbb_ser_serlists.Name = "cbb_ser_serlists";
            this.cbb_ser_serlists.Size = new System.Drawing.Size(180, 20);
            this.cbb_ser_serlists.TabIndex = 30;
            this.cbb_ser_serlists.SelectedIndexChanged += new System.EventHandler(this.cbb_ser_serlists_SelectedIndexChanged);
            // 
            // btn_ser_del
            // 
            this.btn_ser_del.Location = new System.Drawing.Point(455, 412);
            this.btn_ser_del.Name = "btn_ser_del";
            this.btn_ser_del.TabIndex = 29;
            this.btn_ser_del.Text = "删除(&D)";
            this.btn_ser_del.Click += new System.EventHandler(this.btn_ser_del_Click);
            // 
            // btn_ser_modi
            // 
            this.btn_ser_modi.Enabled = false;
            this.btn_ser_modi.Location = new System.Drawing.Point(455, 372);
            this.btn_ser_modi.Name = "btn_ser_modi";
            this.btn_ser_modi.TabIndex = 28;
            this.btn_ser_modi.Text = "修改(&M)";
            this.btn_ser_modi.Click += new System.EventHandler(this.btn_ser_modi_Click);
            // 
            // btn_ser_add
            // 
            this.btn_ser_add.Location = new System.Drawing.Point(455, 332);
            this.btn_ser_add.Name = "btn_ser_add";
            this.btn_ser_add.TabIndex = 27;
            this.btn_ser_add.Text = "添加(&A)";
            this.btn_ser_add.Click += new System.EventHandler(this.btn_ser_add_Click);
            // 
            // tb_ser_pwd
            // 
            this.tb_ser_pwd.Location = new System.Drawing.Point(510, 129);
            this.tb_ser_pwd.Name = "tb_ser_pwd";
            this.tb_ser_pwd.PasswordChar = '*';
            this.tb_ser_pwd.Size = new System.Drawing.Size(107, 21);
            this.tb_ser_pwd.TabIndex = 26;
            this.tb_ser_pwd.Text = "";
            this.tb_ser_pwd.TextChanged += new System.EventHandler(this.tb_ser_pwd_TextChanged);
            // 
            // label32
            // 
            this.label32.Location = new System.Drawing.Point(433, 137);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(79, 19);
            this.label32.TabIndex = 25;
            this.label32.Text = " 密    码：";
            this.label32.Click += new System.EventHandler(this.label32_Click);
            // 
            // tb_ser_user
            // 
            this.tb_ser_user.Location = new System.Drawing.Point(510, 84);
            this.tb_ser_user.Name = "tb_ser_user";
            this.tb_ser_user.Size = new System.Drawing.Size(107, 21);
            this.tb_ser_user.TabIndex = 24;
            this.tb_ser_user.Text = "";
            this.tb_ser_user.GotFocus += new System.EventHandler(this.tb_ser_user_GotFocus);
            // 
            // label33
            // 
            this.label33.Location = new System.Drawing.Point(433, 90);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(79, 19);
            this.label33.TabIndex = 23;
            this.label33.Text = " 用 户 名：";
            this.label33.Click += new System.EventHandler(this.label33_Click);
            // 
            // tb_ser_svrname
            // 
            this.tb_ser_svrname.Location = new System.Drawing.Point(510, 39);
            this.tb_ser_svrname.Name = "tb_ser_svrname";
            this.tb_ser_svrname.Size = new System.Drawing.Size(107, 21);
            this.tb_ser_svrname.TabIndex = 22;
            this.tb_ser_svrname.Text = "";
            this.tb_ser_svrname.TextChanged += new System.EventHandler(this.tb_ser_svrname_TextChanged);
            // 
            // label34
            // 
            this.label34.Location = new System.Drawing.Point(433, 44);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(79, 19);
            this.label34.TabIndex = 21;
            this.label34.Text = "服务器名称：";
            this.label34.Click += new System.EventHandler(this.label34_Click);
            // 
            // lv_ser
            // 
            this.lv_ser.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader22,
            this.columnHeader23});
            this.lv_ser.ContextMenu = this.Menu_service;
            this.lv_ser.FullRowSelect = true;
            this.lv_ser.GridLines = true;
            this.lv_ser.Location = new System.Drawing.Point(13, 15);
            this.lv_ser.Name = "lv_ser";
            this.lv_ser.Size = new System.Drawing.Size(410, 448);
            this.lv_ser.TabIndex = 20;
            this.lv_ser.View = System.Windows.Forms.View.Details;
            this.lv_ser.SelectedIndexChanged += new System.EventHandler(this.lv_ser_SelectedIndexChanged);
            this.lv_ser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_ser_MouseUp);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "  服务器名称";
            this.columnHeader2.Width = 96;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = " 服务名称";
            this.columnHeader3.Width = 80;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "    服务显示名称";
            this.columnHeader4.Width = 150;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "  状态";
            this.columnHeader5.Width = 80;
            // 
            // columnHeader22
            // 
            this.columnHeader22.Text = "定时操作";
            // 
            // columnHeader23
            // 
            this.columnHeader23.Text = "定时时间";
            // 
            // Menu_service
            // 
            this.Menu_service.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuitem_ser_start,
            this.menuitem_ser_stop,
            this.menuitem_ser_reset,
            this.menuItem7,
            this.menuitem_ser_start_timer,
            this.menuitem_ser_stop_timer,
            this.menuitem_ser_reset_timer,
            this.menuitem_ser_cancel_timer,
            this.menuItem11,
            this.menuitem_ser_depenon});
            this.Menu_service.Popup += new System.EventHandler(this.Menu_service_Popup);
            // 
            // menuitem_ser_start
            // 
            this.menuitem_ser_start.Index = 0;
            this.menuitem_ser_start.Text = "启动服务";
            this.menuitem_ser_start.Click += new System.EventHandler(this.menuitem_ser_start_Click);
            // 
            // menuitem_ser_stop
            // 
            this.menuitem_ser_stop.Index = 1;
            this.menuitem_ser_stop.Text = "停止服务";
            this.menuitem_ser_stop.Click += new System.EventHandler(this.menuitem_ser_stop_Click);
            // 
            // menuitem_ser_reset
            // 
            this.menuitem_ser_reset.Index = 2;
            this.menuitem_ser_reset.Text = "重启服务";
            this.menuitem_ser_reset.Click += new System.EventHandler(this.menuitem_ser_reset_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.Text = "-";
            // 
            // menuitem_ser_start_timer
            // 
            this.menuitem_ser_start_timer.Index = 4;
            this.menuitem_ser_start_timer.Text = "定时启动";
            this.menuitem_ser_start_timer.Visible = false;
            this.menuitem_ser_start_timer.Click += new System.EventHandler(this.menuitem_ser_start_timer_Click);
            // 
            // menuitem_ser_stop_timer
            // 
            this.menuitem_ser_stop_timer.Index = 5;
            this.menuitem_ser_stop_timer.Text = "定时停止";
            this.menuitem_ser_stop_timer.Visible = false;
            this.menuitem_ser_stop_timer.Click += new System.EventHandler(this.menuitem_ser_stop_timer_Click);
            // 
            // menuitem_ser_reset_timer
            // 
            this.menuitem_ser_reset_timer.Index = 6;
            this.menuitem_ser_reset_timer.Text = "定时重启";
            this.menuitem_ser_reset_timer.Click += new System.EventHandler(this.menuitem_ser_reset_timer_Click);
            // 
            // menuitem_ser_cancel_timer
            // 
            this.menuitem_ser_cancel_timer.Index = 7;
            this.menuitem_ser_cancel_timer.Text = "取消定时";
            this.menuitem_ser_cancel_timer.Click += new System.EventHandler(this.menuitem_ser_cancel_timer_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 8;
            this.menuItem11.Text = "-";
            this.menuItem11.Visible = false;
            // 
            // menuitem_ser_depenon
            // 
            this.menuitem_ser_depenon.Index = 9;
            this.menuitem_ser_depenon.Text = "显示服务依赖性";
            this.menuitem_ser_depenon.Visible = false;
            this.menuitem_ser_depenon.Click += new System.EventHandler(this.menuitem_ser_depenon_Click);
            // 
            // tp_port
            // 
            this.tp_port.Controls.Add(this.btn_port_del);
            this.tp_port.Controls.Add(this.btn_port_add);
            this.tp_port.Controls.Add(this.tb_port_port);
            this.tp_port.Controls.Add(this.label36);
            this.tp_port.Controls.Add(this.tb_port_ip);
            this.tp_port.Controls.Add(this.label37);
            this.tp_port.Controls.Add(this.tb_port_svrname);
            this.tp_port.Controls.Add(this.label38);
            this.tp_port.Controls.Add(this.lv_port);
            this.tp_port.Controls.Add(this.btn_port_modi);
            this.tp_port.Location = new System.Drawing.Point(4, 21);
            this.tp_port.Name = "tp_port";
            this.tp_port.Size = new System.Drawing.Size(637, 476);
            this.tp_port.TabIndex = 4;
            this.tp_port.Text = "服务器端口";
            // 
            // btn_port_del
            // 
            this.btn_port_del.Location = new System.Drawing.Point(455, 412);
            this.btn_port_del.Name = "btn_port_del";
            this.btn_port_del.TabIndex = 35;
            this.btn_port_del.Text = "删除(&D)";
            this.btn_port_del.Click += new System.EventHandler(this.btn_port_del_Click);
            // 
            // btn_port_add
            // 
            this.btn_port_add.Location = new System.Drawing.Point(455, 332);
            this.btn_port_add.Name = "btn_port_add";
            this.btn_port_add.TabIndex = 33;
            this.btn_port_add.Text = "添加(&A)";
            this.btn_port_add.Click += new System.EventHandler(this.btn_port_add_Click);
            // 
            // tb_port_port
            // 
            this.tb_port_port.Location = new System.Drawing.Point(510, 129);
            this.tb_port_port.Name = "tb_port_port";
            this.tb_port_port.Size = new System.Drawing.Size(107, 21);
            this.tb_port_port.TabIndex = 32;
            this.tb_port_port.Text = "";
            // 
            // label36
            // 
            this.label36.Location = new System.Drawing.Point(433, 137);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(79, 19);
            this.label36.TabIndex = 31;
            this.label36.Text = " 端    口：";
            // 
            // tb_port_ip
            // 
            this.tb_port_ip.Location = new System.Drawing.Point(510, 84);
            this.tb_port_ip.Name = "tb_port_ip";
            this.tb_port_ip.Size = new System.Drawing.Size(107, 21);
            this.tb_port_ip.TabIndex = 30;
            this.tb_port_ip.Text = "";
            this.tb_port_ip.GotFocus += new System.EventHandler(this.tb_port_ip_GotFocus);
            // 
            // label37
            // 
            this.label37.Location = new System.Drawing.Point(433, 90);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(79, 19);
            this.label37.TabIndex = 29;
            this.label37.Text = " IP 地 址：";
            // 
            // tb_port_svrname
            // 
            this.tb_port_svrname.Location = new System.Drawing.Point(510, 39);
            this.tb_port_svrname.Name = "tb_port_svrname";
            this.tb_port_svrname.Size = new System.Drawing.Size(107, 21);
            this.tb_port_svrname.TabIndex = 28;
            this.tb_port_svrname.Text = "";
            // 
            // label38
            // 
            this.label38.Location = new System.Drawing.Point(433, 44);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(79, 19);
            this.label38.TabIndex = 27;
            this.label38.Text = "服务器名称：";
            // 
            // lv_port
            // 
            this.lv_port.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9});
            this.lv_port.FullRowSelect = true;
            this.lv_port.GridLines = true;
            this.lv_port.Location = new System.Drawing.Point(13, 15);
            this.lv_port.Name = "lv_port";
            this.lv_port.Size = new System.Drawing.Size(410, 448);
            this.lv_port.TabIndex = 21;
            this.lv_port.View = System.Windows.Forms.View.Details;
            this.lv_port.SelectedIndexChanged += new System.EventHandler(this.lv_port_SelectedIndexChanged);
            this.lv_port.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_port_MouseUp);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "    服务器名称";
            this.columnHeader6.Width = 130;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "      IP地址";
            this.columnHeader7.Width = 120;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "  端口号";
            this.columnHeader8.Width = 72;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "  状态";
            this.columnHeader9.Width = 80;
            // 
            // btn_port_modi
            // 
            this.btn_port_modi.Enabled = false;
            this.btn_port_modi.Location = new System.Drawing.Point(455, 372);
            this.btn_port_modi.Name = "btn_port_modi";
            this.btn_port_modi.TabIndex = 34;
            this.btn_port_modi.Text = "修改(&M)";
            this.btn_port_modi.Click += new System.EventHandler(this.btn_port_modi_Click);
            // 
            // tp_icmp
            // 
            this.tp_icmp.Controls.Add(this.btn_icmp_del);
            this.tp_icmp.Controls.Add(this.btn_icmp_add);
            this.tp_icmp.Controls.Add(this.btn_icmp_modi);
            this.tp_icmp.Controls.Add(this.tb_icmp_ip);
            this.tp_icmp.Controls.Add(this.label15);
            this.tp_icmp.Controls.Add(this.tb_icmp_svrname);
            this.tp_icmp.Controls.Add(this.label16);
            this.tp_icmp.Controls.Add(this.lv_icmp);
            this.tp_icmp.Location = new System.Drawing.Point(4, 21);
            this.tp_icmp.Name = "tp_icmp";
            this.tp_icmp.Size = new System.Drawing.Size(637, 476);
            this.tp_icmp.TabIndex = 7;
            this.tp_icmp.Text = "主机连接";
            // 
            // btn_icmp_del
            // 
            this.btn_icmp_del.Location = new System.Drawing.Point(455, 412);
            this.btn_icmp_del.Name = "btn_icmp_del";
            this.btn_icmp_del.TabIndex = 38;
            this.btn_icmp_del.Text = "删除(&D)";
            this.btn_icmp_del.Click += new System.EventHandler(this.btn_icmp_del_Click);
            // 
            // btn_icmp_add
            // 
            this.btn_icmp_add.Location = new System.Drawing.Point(455, 332);
            this.btn_icmp_add.Name = "btn_icmp_add";
            this.btn_icmp_add.TabIndex = 36;
            this.btn_icmp_add.Text = "添加(&A)";
            this.btn_icmp_add.Click += new System.EventHandler(this.btn_icmp_add_Click);
            // 
            // btn_icmp_modi
            // 
            this.btn_icmp_modi.Enabled = false;
            this.btn_icmp_modi.Location = new System.Drawing.Point(455, 372);
            this.btn_icmp_modi.Name = "btn_icmp_modi";
            this.btn_icmp_modi.TabIndex = 37;
            this.btn_icmp_modi.Text = "修改(&M)";
            // 
            // tb_icmp_ip
            // 
            this.tb_icmp_ip.Location = new System.Drawing.Point(510, 84);
            this.tb_icmp_ip.Name = "tb_icmp_ip";
            this.tb_icmp_ip.Size = new System.Drawing.Size(107, 21);
            this.tb_icmp_ip.TabIndex = 34;
            this.tb_icmp_ip.Text = "";
            this.tb_icmp_ip.GotFocus += new System.EventHandler(this.tb_icmp_ip_GotFocus);
            this.tb_icmp_ip.TextChanged += new System.EventHandler(this.tb_icmp_ip_TextChanged);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(433, 90);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(79, 19);
            this.label15.TabIndex = 33;
            this.label15.Text = " IP 地 址：";
            // 
            // tb_icmp_svrname
            // 
            this.tb_icmp_svrname.Location = new System.Drawing.Point(510, 39);
            this.tb_icmp_svrname.Name = "tb_icmp_svrname";
            this.tb_icmp_svrname.Size = new System.Drawing.Size(107, 21);
            this.tb_icmp_svrname.TabIndex = 32;
            this.tb_icmp_svrname.Text = "";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(433, 44);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(79, 19);
            this.label16.TabIndex = 31;
            this.label16.Text = " 主机名称：";
            // 
            // lv_icmp
            // 
            this.lv_icmp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader17,
            this.columnHeader18,
            this.columnHeader20,
            this.columnHeader19,
            this.columnHeader21});
            this.lv_icmp.FullRowSelect = true;
            this.lv_icmp.GridLines = true;
            this.lv_icmp.Location = new System.Drawing.Point(13, 15);
            this.lv_icmp.Name = "lv_icmp";
            this.lv_icmp.Size = new System.Drawing.Size(410, 448);
            this.lv_icmp.TabIndex = 23;
            this.lv_icmp.View = System.Windows.Forms.View.Details;
            this.lv_icmp.SelectedIndexChanged += new System.EventHandler(this.lv_web_SelectedIndexChanged);
            // 
            // columnHeader17
            // 
            this.columnHeader17.Text = "    主机名称";
            this.columnHeader17.Width = 95;
            // 
            // columnHeader18
            // 
            this.columnHeader18.Text = "    IP地址";
            this.columnHeader18.Width = 115;
            // 
            // columnHeader20
            // 
            this.columnHeader20.Text = " 时间";
            this.columnHeader20.Width = 50;
            // 
            // columnHeader19
            // 
            this.columnHeader19.Text = "字节数";
            this.columnHeader19.Width = 50;
            // 
            // columnHeader21
            // 
            this.columnHeader21.Text = "  错误信息";
            this.columnHeader21.Width = 90;
            // 
            // tp_web
            // 
            this.tp_web.Controls.Add(this.btn_web_del);
            this.tp_web.Controls.Add(this.btn_web_add);
            this.tp_web.Controls.Add(this.btn_web_modi);
            this.tp_web.Controls.Add(this.tb_web_url);
            this.tp_web.Controls.Add(this.label39);
            this.tp_web.Controls.Add(this.lv_web);
            this.tp_web.Location = new System.Drawing.Point(4, 21);
            this.tp_web.Name = "tp_web";
            this.tp_web.Size = new System.Drawing.Size(637, 476);
            this.tp_web.TabIndex = 5;
            this.tp_web.Text = "网站";
            this.tp_web.Click += new System.EventHandler(this.tp_web_Click);
            // 
            // btn_web_del
            // 
            this.btn_web_del.Location = new System.Drawing.Point(455, 412);
            this.btn_web_del.Name = "btn_web_del";
            this.btn_web_del.TabIndex = 38;
            this.btn_web_del.Text = "删除(&D)";
            this.btn_web_del.Click += new System.EventHandler(this.btn_web_del_Click);
            // 
            // btn_web_add
            // 
            this.btn_web_add.Location = new System.Drawing.Point(455, 332);
            this.btn_web_add.Name = "btn_web_add";
            this.btn_web_add.TabIndex = 36;
            this.btn_web_add.Text = "添加(&A)";
            this.btn_web_add.Click += new System.EventHandler(this.btn_web_add_Click);
            // 
            // btn_web_modi
            // 
            this.btn_web_modi.Enabled = false;
            this.btn_web_modi.Location = new System.Drawing.Point(455, 372);
            this.btn_web_modi.Name = "btn_web_modi";
            this.btn_web_modi.TabIndex = 37;
            this.btn_web_modi.Text = "修改(&M)";
            // 
            // tb_web_url
            // 
            this.tb_web_url.Location = new System.Drawing.Point(431, 71);
            this.tb_web_url.Name = "tb_web_url";
            this.tb_web_url.Size = new System.Drawing.Size(193, 21);
            this.tb_web_url.TabIndex = 30;
            this.tb_web_url.Text = "";
            // 
            // label39
            // 
            this.label39.Location = new System.Drawing.Point(433, 44);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(46, 19);
            this.label39.TabIndex = 29;
            this.label39.Text = "网址：";
            // 
            // lv_web
            // 
            this.lv_web.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader10,
            this.columnHeader13,
            this.columnHeader14});
            this.lv_web.FullRowSelect = true;
            this.lv_web.GridLines = true;
            this.lv_web.Location = new System.Drawing.Point(13, 15);
            this.lv_web.Name = "lv_web";
            this.lv_web.Size = new System.Drawing.Size(410, 448);
            this.lv_web.TabIndex = 22;
            this.lv_web.View = System.Windows.Forms.View.Details;
            this.lv_web.SelectedIndexChanged += new System.EventHandler(this.lv_web_SelectedIndexChanged);
            this.lv_web.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_web_MouseUp);
            this.lv_web.DoubleClick += new System.EventHandler(this.lv_web_DoubleClick);
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "           网址";
            this.columnHeader10.Width = 150;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "    状态";
            this.columnHeader13.Width = 80;
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "        错误信息";
            this.columnHeader14.Width = 175;
            // 
            // tp_info
            // 
            this.tp_info.Controls.Add(this.cb_info_conntype);
            this.tp_info.Controls.Add(this.label8);
            this.tp_info.Controls.Add(this.ck_info_sm);
            this.tp_info.Controls.Add(this.ck_info_mail);
            this.tp_info.Controls.Add(this.tb_info_pwd);
            this.tp_info.Controls.Add(this.label43);
            this.tp_info.Controls.Add(this.tb_info_user);
            this.tp_info.Controls.Add(this.label40);
            this.tp_info.Controls.Add(this.tb_info_dbname);
            this.tp_info.Controls.Add(this.label41);
            this.tp_info.Controls.Add(this.tb_info_svrname);
            this.tp_info.Controls.Add(this.label42);
            this.tp_info.Controls.Add(this.btn_info_del);
            this.tp_info.Controls.Add(this.btn_info_add);
            this.tp_info.Controls.Add(this.btn_info_modi);
            this.tp_info.Controls.Add(this.lv_info);
            this.tp_info.Location = new System.Drawing.Point(4, 21);
            this.tp_info.Name = "tp_info";
            this.tp_info.Size = new System.Drawing.Size(637, 476);
            this.tp_info.TabIndex = 6;
            this.tp_info.Text = "业务信息";
            // 
            // cb_info_conntype
            // 
            this.cb_info_conntype.Items.AddRange(new object[] {
            "MS SQL Server",
            "Microsoft Access"});
            this.cb_info_conntype.Location = new System.Drawing.Point(499, 25);
            this.cb_info_conntype.Name = "cb_info_conntype";
            this.cb_info_conntype.Size = new System.Drawing.Size(136, 20);
            this.cb_info_conntype.TabIndex = 53;
            this.cb_info_conntype.Text = "MS SQL Server";
            this.cb_info_conntype.SelectedIndexChanged += new System.EventHandler(this.cb_conntype_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(431, 33);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(66, 16);
            this.label8.TabIndex = 52;
            this.label8.Text = "连接类型：";
            // 
            // ck_info_sm
            // 
            this.ck_info_sm.Location = new System.Drawing.Point(437, 292);
            this.ck_info_sm.Name = "ck_info_sm";
            this.ck_info_sm.Size = new System.Drawing.Size(79, 24);
            this.ck_info_sm.TabIndex = 51;
            this.ck_info_sm.Text = " 发送短信";
            // 
            // ck_info_mail
            // 
            this.ck_info_mail.Location = new System.Drawing.Point(437, 256);
            this.ck_info_mail.Name = "ck_info_mail";
            this.ck_info_mail.Size = new System.Drawing.Size(79, 24);
            this.ck_info_mail.TabIndex = 50;
            this.ck_info_mail.Text = " 发送邮件";
            // 
            // tb_info_pwd
            // 
            this.tb_info_pwd.Location = new System.Drawing.Point(514, 202);
            this.tb_info_pwd.Name = "tb_info_pwd";
            this.tb_info_pwd.PasswordChar = '*';
            this.tb_info_pwd.Size = new System.Drawing.Size(107, 21);
            this.tb_info_pwd.TabIndex = 49;
            this.tb_info_pwd.Text = "";
            // 
            // label43
            // 
            this.label43.Location = new System.Drawing.Point(437, 210);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(79, 19);
            this.label43.TabIndex = 48;
            this.label43.Text = "密      码：";
            // 
            // tb_info_user
            // 
            this.tb_info_user.Location = new System.Drawing.Point(514, 157);
            this.tb_info_user.Name = "tb_info_user";
            this.tb_info_user.Size = new System.Drawing.Size(107, 21);
            this.tb_info_user.TabIndex = 47;
            this.tb_info_user.Text = "";
            // 
            // label40
            // 
            this.label40.Location = new System.Drawing.Point(437, 164);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(79, 19);
            this.label40.TabIndex = 46;
            this.label40.Text = "用  户  名：";
            // 
            // tb_info_dbname
            // 
            this.tb_info_dbname.Location = new System.Drawing.Point(514, 112);
            this.tb_info_dbname.Name = "tb_info_dbname";
            this.tb_info_dbname.Size = new System.Drawing.Size(107, 21);
            this.tb_info_dbname.TabIndex = 45;
            this.tb_info_dbname.Text = "";
            // 
            // label41
            // 
            this.label41.Location = new System.Drawing.Point(437, 118);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(79, 19);
            this.label41.TabIndex = 44;
            this.label41.Text = "数据库名称：";
            // 
            // tb_info_svrname
            // 
            this.tb_info_svrname.Location = new System.Drawing.Point(514, 67);
            this.tb_info_svrname.Name = "tb_info_svrname";
            this.tb_info_svrname.Size = new System.Drawing.Size(107, 21);
            this.tb_info_svrname.TabIndex = 43;
            this.tb_info_svrname.Text = "";
            // 
            // label42
            // 
            this.label42.Location = new System.Drawing.Point(437, 72);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(79, 19);
            this.label42.TabIndex = 42;
            this.label42.Text = "服务器名称：";
            // 
            // btn_info_del
            // 
            this.btn_info_del.Location = new System.Drawing.Point(455, 411);
            this.btn_info_del.Name = "btn_info_del";
            this.btn_info_del.TabIndex = 41;
            this.btn_info_del.Text = "删除(&D)";
            this.btn_info_del.Click += new System.EventHandler(this.btn_info_del_Click);
            // 
            // btn_info_add
            // 
            this.btn_info_add.Location = new System.Drawing.Point(455, 332);
            this.btn_info_add.Name = "btn_info_add";
            this.btn_info_add.TabIndex = 39;
            this.btn_info_add.Text = "添加(&A)";
            this.btn_info_add.Click += new System.EventHandler(this.btn_info_add_Click);
            // 
            // btn_info_modi
            // 
            this.btn_info_modi.Location = new System.Drawing.Point(455, 371);
            this.btn_info_modi.Name = "btn_info_modi";
            this.btn_info_modi.TabIndex = 40;
            this.btn_info_modi.Text = "修改(&M)";
            this.btn_info_modi.Click += new System.EventHandler(this.btn_info_modi_Click);
            // 
            // lv_info
            // 
            this.lv_info.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader26,
            this.columnHeader15,
            this.columnHeader27,
            this.columnHeader16});
            this.lv_info.ContextMenu = this.Menu_info;
            this.lv_info.FullRowSelect = true;
            this.lv_info.GridLines = true;
            this.lv_info.Location = new System.Drawing.Point(13, 15);
            this.lv_info.Name = "lv_info";
            this.lv_info.Size = new System.Drawing.Size(410, 448);
            this.lv_info.TabIndex = 23;
            this.lv_info.View = System.Windows.Forms.View.Details;
            this.lv_info.SelectedIndexChanged += new System.EventHandler(this.lv_info_SelectedIndexChanged);
            this.lv_info.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lv_info_MouseUp);
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "     服务器";
            this.columnHeader11.Width = 100;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "数据库";
            this.columnHeader12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader12.Width = 100;
            // 
            // columnHeader26
            // 
            this.columnHeader26.Text = "未发邮件";
            this.columnHeader26.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "已发邮件";
            this.columnHeader15.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnHeader27
            // 
            this.columnHeader27.Text = "未发短信";
            this.columnHeader27.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "已发短信";
            this.columnHeader16.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Menu_info
            // 
            this.Menu_info.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuitem_info_sentsms,
            this.menuitem_info_receivedsms,
            this.menuItem8,
            this.menuitem_info_sentmail});
            // 
            // menuitem_info_sentsms
            // 
            this.menuitem_info_sentsms.Index = 0;
            this.menuitem_info_sentsms.Text = "查看发送短信";
            this.menuitem_info_sentsms.Click += new System.EventHandler(this.menuitem_info_sentsms_Click);
            // 
            // menuitem_info_receivedsms
            // 
            this.menuitem_info_receivedsms.Index = 1;
            this.menuitem_info_receivedsms.Text = "查看回复短信";
            this.menuitem_info_receivedsms.Click += new System.EventHandler(this.menuitem_info_receivedsms_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.Text = "-";
            // 
            // menuitem_info_sentmail
            // 
            this.menuitem_info_sentmail.Index = 3;
            this.menuitem_info_sentmail.Text = "查看发送邮件";
            this.menuitem_info_sentmail.Click += new System.EventHandler(this.menuitem_info_sentmail_Click);
            // 
            // pc_localcpu
            // 
            this.pc_localcpu.CategoryName = "Processor";
            this.pc_localcpu.CounterName = "% Processor Time";
            this.pc_localcpu.InstanceName = "_Total";
            // 
            // tmr_local
            // 
            this.tmr_local.Enabled = true;
            this.tmr_local.Interval = 2000;
            this.tmr_local.Tick += new System.EventHandler(this.tmr_local_Tick);
            // 
            // pc_localmem
            // 
            this.pc_localmem.CategoryName = "Memory";
            this.pc_localmem.CounterName = "Committed Bytes";
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "CPU";
            // 
            // tmr_performance
            // 
            this.tmr_performance.Interval = 5000;
            this.tmr_performance.Tick += new System.EventHandler(this.tmr_performance_Tick);
            // 
            // tmr_service
            // 
            this.tmr_service.Interval = 5000;
            this.tmr_service.Tick += new System.EventHandler(this.tmr_service_Tick);
            // 
            // tmr_port
            // 
            this.tmr_port.Interval = 5000;
            this.tmr_port.Tick += new System.EventHandler(this.tmr_port_Tick);
            // 
            // tmr_web
            // 
            this.tmr_web.Interval = 10000;
            this.tmr_web.Tick += new System.EventHandler(this.tmr_web_Tick);
            // 
            // tmr_getsms
            // 
            this.tmr_getsms.Interval = 10000;
            this.tmr_getsms.Tick += new System.EventHandler(this.tmr_getsms_Tick);
            // 
            // tmr_sendmsg
            // 
            this.tmr_sendmsg.Interval = 10000;
            this.tmr_sendmsg.Tick += new System.EventHandler(this.tmr_sendmsg_Tick);
            // 
            // tmr_opensms
            // 
            this.tmr_opensms.Interval = 30000;
            this.tmr_opensms.Tick += new System.EventHandler(this.tmr_opensms_Tick);
            // 
            // tmr_info
            // 
            this.tmr_info.Interval = 5000;
            this.tmr_info.Tick += new System.EventHandler(this.tmr_info_Tick);
            // 
            // Menu_notify
            // 
            this.Menu_notify.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem3,
            this.menuItem2});
            this.Menu_notify.Popup += new System.EventHandler(this.Menu_notify_Popup);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "显示窗口";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "退    出";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // Notfy_icon
            // 
            this.Notfy_icon.ContextMenu = this.Menu_notify;
            this.Notfy_icon.Icon = ((System.Drawing.Icon)(resources.GetObject("Notfy_icon.Icon")));
            this.Notfy_icon.Text = "";
            // 
            // tmr_icmp
            // 
            this.tmr_icmp.Interval = 5000;
            this.tmr_icmp.Tick += new System.EventHandler(this.tmr_icmp_Tick);
            // 
            // timer_timer
            // 
            this.timer_timer.Enabled = true;
            this.timer_timer.Interval = 1000;
            this.timer_timer.Tick += new System.EventHandler(this.timer_timer_Tick);
            // 
            // Spy
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(662, 508);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(670, 542);
            this.MinimumSize = new System.Drawing.Size(670, 542);
            this.Name = "Spy";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = SysName_cn;
            this.SizeChanged += new System.EventHandler(this.Spy_SizeChanged);
            this.Load += new System.EventHandler(this.Spy_Load);
            this.tabControl1.ResumeLayout(false);
            this.tp_main.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.tp_performance.ResumeLayout(false);
            this.tp_service.ResumeLayout(false);
            this.tp_port.ResumeLayout(false);
            this.tp_icmp.ResumeLayout(false);
            this.tp_web.ResumeLayout(false);
            this.tp_info.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pc_localcpu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_localmem)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
