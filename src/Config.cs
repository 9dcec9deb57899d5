/*
 * Dialog that edits the monitoring database connection settings. The constructor binds to
 * Config.ini beside the executable, and ReadConfig decrypts the five [DataBase] values into the
 * controls. The OK handler encrypts the edited values and writes them back under the same keys,
 * then closes with DialogResult.OK so the caller of ShowDialog can tell a save from a cancel. The
 * server-name box is enabled only while the connection type is not Microsoft Access.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 监控数据库连接设置窗体（Config.ini 的 [DataBase] 节，各值加密保存）
	/// </summary>
	public class Config : Form
	{
		private Label lb_conntype;
		private Label lb_svrname;
		private Label lb_dbname;
		private Label lb_user;
		private Label lb_pwd;
		private ComboBox cb_conntype;
		private TextBox tb_svrname;
		private TextBox tb_dbname;
		private TextBox tb_user;
		private TextBox tb_pwd;
		private Button btn_ok;
		private Button btn_cancel;
		private IniFile myIni;
		private string connstr;

		public Config(string connstr)
		{
			InitializeComponent();
			this.connstr = connstr;
			// The path is built from the startup folder, so the file is read and written beside
			// the executable whatever the current directory is.
			myIni = new IniFile(Application.StartupPath + "\\Config.ini");  //设置操作配置文件
			ReadConfig();
		}

		// 从 Config.ini 读取并解密连接参数
		private void ReadConfig()
		{
			string strConnType = myIni.IniReadValue("DataBase", "ConnType");   //连接类型
			string strSvrName = myIni.IniReadValue("DataBase", "SvrName");   //服务器名
			string strDBName = myIni.IniReadValue("DataBase", "DBName");   //数据库名
			string strUid = myIni.IniReadValue("DataBase", "UserName"); //用户名
			string strPwd = myIni.IniReadValue("DataBase", "PassWord"); //密码
			// Each value is decrypted in place through ref, so after these calls the locals hold
			// the plain text.
			myIni.DecryptString(ref strConnType);
			myIni.DecryptString(ref strSvrName);
			myIni.DecryptString(ref strDBName);
			myIni.DecryptString(ref strUid);
			myIni.DecryptString(ref strPwd);
			// 未设置或不认识的类型按 MS SQL Server 显示
			if (strConnType == "Microsoft Access")
			{
				cb_conntype.SelectedIndex = 1;
			}
			else
			{
				cb_conntype.SelectedIndex = 0;
			}
			tb_svrname.Text = strSvrName;
			tb_dbname.Text = strDBName;
			tb_user.Text = strUid;
			tb_pwd.Text = strPwd;
			// This repeats the rule in cb_conntype_SelectedIndexChanged, so the box state matches
			// the loaded type when the dialog opens.
			tb_svrname.Enabled = (cb_conntype.Text != "Microsoft Access");
		}

		private void cb_conntype_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Access 数据库没有服务器名
			tb_svrname.Enabled = (cb_conntype.Text != "Microsoft Access");
		}

		private void btn_ok_Click(object sender, System.EventArgs e) //加密保存到 Config.ini
		{
			string strConnType = cb_conntype.Text;
			// Names are trimmed, but the password is stored exactly as typed, including any
			// leading or trailing spaces.
			string strSvrName = tb_svrname.Text.Trim();
			string strDBName = tb_dbname.Text.Trim();
			string strUid = tb_user.Text.Trim();
			string strPwd = tb_pwd.Text;
			myIni.EncryptString(ref strConnType);
			myIni.EncryptString(ref strSvrName);
			myIni.EncryptString(ref strDBName);
			myIni.EncryptString(ref strUid);
			myIni.EncryptString(ref strPwd);
			// The values go under the same keys ReadConfig reads, so the next opening of this
			// dialog shows them again.
			myIni.IniWriteValue("DataBase", "ConnType", strConnType);
			myIni.IniWriteValue("DataBase", "SvrName", strSvrName);
			myIni.IniWriteValue("DataBase", "DBName", strDBName);
			myIni.IniWriteValue("DataBase", "UserName", strUid);
			myIni.IniWriteValue("DataBase", "PassWord", strPwd);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btn_cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lb_conntype = new System.Windows.Forms.Label();
			this.lb_svrname = new System.Windows.Forms.Label();
			this.lb_dbname = new System.Windows.Forms.Label();
			this.lb_user = new System.Windows.Forms.Label();
			this.lb_pwd = new System.Windows.Forms.Label();
			this.cb_conntype = new System.Windows.Forms.ComboBox();
			this.tb_svrname = new System.Windows.Forms.TextBox();
			this.tb_dbname = new System.Windows.Forms.TextBox();
			this.tb_user = new System.Windows.Forms.TextBox();
			this.tb_pwd = new System.Windows.Forms.TextBox();
			this.btn_ok = new System.Windows.Forms.Button();
			this.btn_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lb_conntype
			// 
			this.lb_conntype.Location = new System.Drawing.Point(20, 23);
			this.lb_conntype.Name = "lb_conntype";
			this.lb_conntype.Size = new System.Drawing.Size(72, 16);
			this.lb_conntype.TabIndex = 0;
			this.lb_conntype.Text = "连接类型：";
			// 
			// cb_conntype
			// 
			this.cb_conntype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_conntype.Items.AddRange(new object[] {
			"MS SQL Server",
			"Microsoft Access"});
			this.cb_conntype.Location = new System.Drawing.Point(96, 20);
			this.cb_conntype.Name = "cb_conntype";
			this.cb_conntype.Size = new System.Drawing.Size(170, 20);
			this.cb_conntype.TabIndex = 1;
			this.cb_conntype.SelectedIndexChanged += new System.EventHandler(this.cb_conntype_SelectedIndexChanged);
			// 
			// lb_svrname
			// 
			this.lb_svrname.Location = new System.Drawing.Point(20, 55);
			this.lb_svrname.Name = "lb_svrname";
			this.lb_svrname.Size = new System.Drawing.Size(72, 16);
			this.lb_svrname.TabIndex = 2;
			this.lb_svrname.Text = "服务器名：";
			// 
			// tb_svrname
			// 
			this.tb_svrname.Location = new System.Drawing.Point(96, 52);
			this.tb_svrname.Name = "tb_svrname";
			this.tb_svrname.Size = new System.Drawing.Size(170, 21);
			this.tb_svrname.TabIndex = 3;
			this.tb_svrname.Text = "";
			// 
			// lb_dbname
			// 
			this.lb_dbname.Location = new System.Drawing.Point(20, 87);
			this.lb_dbname.Name = "lb_dbname";
			this.lb_dbname.Size = new System.Drawing.Size(72, 16);
			this.lb_dbname.TabIndex = 4;
			this.lb_dbname.Text = "数据库名：";
			// 
			// tb_dbname
			// 
			this.tb_dbname.Location = new System.Drawing.Point(96, 84);
			this.tb_dbname.Name = "tb_dbname";
			this.tb_dbname.Size = new System.Drawing.Size(170, 21);
			this.tb_dbname.TabIndex = 5;
			this.tb_dbname.Text = "";
			// 
			// lb_user
			// 
			this.lb_user.Location = new System.Drawing.Point(20, 119);
			this.lb_user.Name = "lb_user";
			this.lb_user.Size = new System.Drawing.Size(72, 16);
			this.lb_user.TabIndex = 6;
			this.lb_user.Text = "用户名：";
			// 
			// tb_user
			// 
			this.tb_user.Location = new System.Drawing.Point(96, 116);
			this.tb_user.Name = "tb_user";
			this.tb_user.Size = new System.Drawing.Size(170, 21);
			this.tb_user.TabIndex = 7;
			this.tb_user.Text = "";
			// 
			// lb_pwd
			// 
			this.lb_pwd.Location = new System.Drawing.Point(20, 151);
			this.lb_pwd.Name = "lb_pwd";
			this.lb_pwd.Size = new System.Drawing.Size(72, 16);
			this.lb_pwd.TabIndex = 8;
			this.lb_pwd.Text = "密  码：";
			// 
			// tb_pwd
			// 
			this.tb_pwd.Location = new System.Drawing.Point(96, 148);
			this.tb_pwd.Name = "tb_pwd";
			this.tb_pwd.PasswordChar = '*';
			this.tb_pwd.Size = new System.Drawing.Size(170, 21);
			this.tb_pwd.TabIndex = 9;
			this.tb_pwd.Text = "";
			// 
			// btn_ok
			// 
			this.btn_ok.Location = new System.Drawing.Point(64, 190);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(75, 23);
			this.btn_ok.TabIndex = 10;
			this.btn_ok.Text = "确定";
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			// 
			// btn_cancel
			// 
			this.btn_cancel.Location = new System.Drawing.Point(156, 190);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_cancel.TabIndex = 11;
			this.btn_cancel.Text = "取消";
			this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
			// 
			// Config
			// 
			this.AcceptButton = this.btn_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btn_cancel;
			this.ClientSize = new System.Drawing.Size(294, 232);
			this.Controls.Add(this.btn_cancel);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.tb_pwd);
			this.Controls.Add(this.lb_pwd);
			this.Controls.Add(this.tb_user);
			this.Controls.Add(this.lb_user);
			this.Controls.Add(this.tb_dbname);
			this.Controls.Add(this.lb_dbname);
			this.Controls.Add(this.tb_svrname);
			this.Controls.Add(this.lb_svrname);
			this.Controls.Add(this.cb_conntype);
			this.Controls.Add(this.lb_conntype);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Config";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "监控数据库设置";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
