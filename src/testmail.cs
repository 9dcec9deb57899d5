/*
 * Dialog that loads the stored SMTP settings from the setting table and lets the user fill in a
 * test message. On OK it copies the fields into public members and writes server, account,
 * password and sender back to the table. The password is decrypted through IniFile on load and
 * encrypted again before saving. The password member handed to the caller stays as typed. Only the
 * recipient is required, and subject and body are kept untrimmed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 邮件测试窗体：SMTP 设置取自 setting 表，确定后保存回去
	/// </summary>
	public class testmail : Form
	{
		private Label lb_smtpserver;
		private Label lb_user;
		private Label lb_pwd;
		private Label lb_from;
		private Label lb_to;
		private Label lb_subject;
		private Label lb_body;
		private TextBox tb_smtpserver;
		private TextBox tb_user;
		private TextBox tb_pwd;
		private TextBox tb_from;
		private TextBox tb_to;
		private TextBox tb_subject;
		private TextBox tb_body;
		private Button btn_ok;
		private Button btn_cancel;
		private DBOperate DbOper;
		private IniFile myIni;

		// 确定后由调用者读取（password 为明文）
		public string smtpserver = "";
		public string username = "";
		public string password = "";
		public string from = "";
		public string to = "";
		public string subject = "";
		public string body = "";

		public testmail(string connstr)
		{
			InitializeComponent();
			DbOper = new DBOperate();
			DbOper.mcnStr = connstr;
			myIni = new IniFile(Application.StartupPath + "\\Config.ini");  //用于密码加解密
			//读取SMTP设置
			tb_smtpserver.Text = DbOper.GetSettingValue("smtpserver", "", "发送邮件的SMTP服务器");
			tb_user.Text = DbOper.GetSettingValue("smtpuser", "", "发送邮件的SMTP用户帐号");
			string usrpwd = DbOper.GetSettingValue("password", "", "发送邮件的SMTP用户密码");
			// usrpwd is passed by ref, and its new value is what the password box shows.
			myIni.DecryptString(ref usrpwd);
			tb_pwd.Text = usrpwd;
			tb_from.Text = DbOper.GetSettingValue("smtpfrom", "", "发送邮件的邮箱地址");
			tb_to.Text = "";
			tb_subject.Text = Spy.SysName_cn + "测试邮件";
			tb_body.Text = "";
		}

		private void btn_ok_Click(object sender, System.EventArgs e)
		{
			// Only the recipient is checked, so an empty server, account or sender is accepted and
			// saved.
			if (tb_to.Text.Trim() == "")
			{
				MessageBox.Show(this, "请输入收件人地址！", Spy.SysName_cn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				tb_to.Focus();
				return;
			}
			smtpserver = tb_smtpserver.Text.Trim();
			username = tb_user.Text.Trim();
			password = tb_pwd.Text;
			from = tb_from.Text.Trim();
			to = tb_to.Text.Trim();
			subject = tb_subject.Text;
			body = tb_body.Text;
			//保存SMTP设置，密码加密保存
			string strpwd = password;
			myIni.EncryptString(ref strpwd);
			// The ? parameters bind by position: the value first, then the setting name. UPDATE
			// changes only rows that already exist, so a missing name is not added.
			DbOper.dealdata("update setting set setting = ? where name = ?", smtpserver, "smtpserver");
			DbOper.dealdata("update setting set setting = ? where name = ?", username, "smtpuser");
			DbOper.dealdata("update setting set setting = ? where name = ?", strpwd, "password");
			DbOper.dealdata("update setting set setting = ? where name = ?", from, "smtpfrom");
			// DialogResult is set before Close so that ShowDialog returns OK and the caller knows
			// the public fields are filled.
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
			this.lb_smtpserver = new System.Windows.Forms.Label();
			this.lb_user = new System.Windows.Forms.Label();
			this.lb_pwd = new System.Windows.Forms.Label();
			this.lb_from = new System.Windows.Forms.Label();
			this.lb_to = new System.Windows.Forms.Label();
			this.lb_subject = new System.Windows.Forms.Label();
			this.lb_body = new System.Windows.Forms.Label();
			this.tb_smtpserver = new System.Windows.Forms.TextBox();
			this.tb_user = new System.Windows.Forms.TextBox();
			this.tb_pwd = new System.Windows.Forms.TextBox();
			this.tb_from = new System.Windows.Forms.TextBox();
			this.tb_to = new System.Windows.Forms.TextBox();
			this.tb_subject = new System.Windows.Forms.TextBox();
			this.tb_body = new System.Windows.Forms.TextBox();
			this.btn_ok = new System.Windows.Forms.Button();
			this.btn_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lb_smtpserver
			// 
			this.lb_smtpserver.Location = new System.Drawing.Point(16, 19);
			this.lb_smtpserver.Name = "lb_smtpserver";
			this.lb_smtpserver.Size = new System.Drawing.Size(84, 16);
			this.lb_smtpserver.TabIndex = 0;
			this.lb_smtpserver.Text = "SMTP服务器：";
			// 
			// tb_smtpserver
			// 
			this.tb_smtpserver.Location = new System.Drawing.Point(104, 16);
			this.tb_smtpserver.Name = "tb_smtpserver";
			this.tb_smtpserver.Size = new System.Drawing.Size(240, 21);
			this.tb_smtpserver.TabIndex = 1;
			this.tb_smtpserver.Text = "";
			// 
			// lb_user
			// 
			this.lb_user.Location = new System.Drawing.Point(16, 47);
			this.lb_user.Name = "lb_user";
			this.lb_user.Size = new System.Drawing.Size(84, 16);
			this.lb_user.TabIndex = 2;
			this.lb_user.Text = "用户帐号：";
			// 
			// tb_user
			// 
			this.tb_user.Location = new System.Drawing.Point(104, 44);
			this.tb_user.Name = "tb_user";
			this.tb_user.Size = new System.Drawing.Size(240, 21);
			this.tb_user.TabIndex = 3;
			this.tb_user.Text = "";
			// 
			// lb_pwd
			// 
			this.lb_pwd.Location = new System.Drawing.Point(16, 75);
			this.lb_pwd.Name = "lb_pwd";
			this.lb_pwd.Size = new System.Drawing.Size(84, 16);
			this.lb_pwd.TabIndex = 4;
			this.lb_pwd.Text = "密  码：";
			// 
			// tb_pwd
			// 
			this.tb_pwd.Location = new System.Drawing.Point(104, 72);
			this.tb_pwd.Name = "tb_pwd";
			this.tb_pwd.PasswordChar = '*';
			this.tb_pwd.Size = new System.Drawing.Size(240, 21);
			this.tb_pwd.TabIndex = 5;
			this.tb_pwd.Text = "";
			// 
			// lb_from
			// 
			this.lb_from.Location = new System.Drawing.Point(16, 103);
			this.lb_from.Name = "lb_from";
			this.lb_from.Size = new System.Drawing.Size(84, 16);
			this.lb_from.TabIndex = 6;
			this.lb_from.Text = "发件人地址：";
			// 
			// tb_from
			// 
			this.tb_from.Location = new System.Drawing.Point(104, 100);
			this.tb_from.Name = "tb_from";
			this.tb_from.Size = new System.Drawing.Size(240, 21);
			this.tb_from.TabIndex = 7;
			this.tb_from.Text = "";
			// 
			// lb_to
			// 
			this.lb_to.Location = new System.Drawing.Point(16, 131);
			this.lb_to.Name = "lb_to";
			this.lb_to.Size = new System.Drawing.Size(84, 16);
			this.lb_to.TabIndex = 8;
			this.lb_to.Text = "收件人地址：";
			// 
			// tb_to
			// 
			this.tb_to.Location = new System.Drawing.Point(104, 128);
			this.tb_to.Name = "tb_to";
			this.tb_to.Size = new System.Drawing.Size(240, 21);
			this.tb_to.TabIndex = 9;
			this.tb_to.Text = "";
			// 
			// lb_subject
			// 
			this.lb_subject.Location = new System.Drawing.Point(16, 159);
			this.lb_subject.Name = "lb_subject";
			this.lb_subject.Size = new System.Drawing.Size(84, 16);
			this.lb_subject.TabIndex = 10;
			this.lb_subject.Text = "邮件主题：";
			// 
			// tb_subject
			// 
			this.tb_subject.Location = new System.Drawing.Point(104, 156);
			this.tb_subject.Name = "tb_subject";
			this.tb_subject.Size = new System.Drawing.Size(240, 21);
			this.tb_subject.TabIndex = 11;
			this.tb_subject.Text = "";
			// 
			// lb_body
			// 
			this.lb_body.Location = new System.Drawing.Point(16, 187);
			this.lb_body.Name = "lb_body";
			this.lb_body.Size = new System.Drawing.Size(84, 16);
			this.lb_body.TabIndex = 12;
			this.lb_body.Text = "邮件内容：";
			// 
			// tb_body
			// 
			this.tb_body.Location = new System.Drawing.Point(104, 184);
			this.tb_body.Multiline = true;
			this.tb_body.Name = "tb_body";
			this.tb_body.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tb_body.Size = new System.Drawing.Size(240, 90);
			this.tb_body.TabIndex = 13;
			this.tb_body.Text = "";
			// 
			// btn_ok
			// 
			this.btn_ok.Location = new System.Drawing.Point(104, 290);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(75, 23);
			this.btn_ok.TabIndex = 14;
			this.btn_ok.Text = "确定";
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			// 
			// btn_cancel
			// 
			this.btn_cancel.Location = new System.Drawing.Point(196, 290);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_cancel.TabIndex = 15;
			this.btn_cancel.Text = "取消";
			this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
			// 
			// testmail
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btn_cancel;
			this.ClientSize = new System.Drawing.Size(362, 330);
			this.Controls.Add(this.btn_cancel);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.tb_body);
			this.Controls.Add(this.lb_body);
			this.Controls.Add(this.tb_subject);
			this.Controls.Add(this.lb_subject);
			this.Controls.Add(this.tb_to);
			this.Controls.Add(this.lb_to);
			this.Controls.Add(this.tb_from);
			this.Controls.Add(this.lb_from);
			this.Controls.Add(this.tb_pwd);
			this.Controls.Add(this.lb_pwd);
			this.Controls.Add(this.tb_user);
			this.Controls.Add(this.lb_user);
			this.Controls.Add(this.tb_smtpserver);
			this.Controls.Add(this.lb_smtpserver);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "testmail";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "邮件测试";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
