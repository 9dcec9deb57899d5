/*
 * Login dialog that checks the typed user number and password against the users table through
 * DBOperate, using the connection string passed in. On a match it sets isLogin and closes with OK.
 * Otherwise it shows either the database error or a wrong-credentials message, and the dialog
 * stays open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 系统用户登录窗体
	/// </summary>
	public class Login : Form
	{
		private Label lb_user;
		private Label lb_pwd;
		private TextBox tb_user;
		private TextBox tb_pwd;
		private Button btn_ok;
		private Button btn_cancel;
		private DBOperate DbOper;

		// 用户名和密码与 users 表匹配后为 true
		public bool isLogin = false;

		public Login(string connstr)
		{
			InitializeComponent();
			DbOper = new DBOperate();
			DbOper.mcnStr = connstr;
		}

		private void btn_ok_Click(object sender, System.EventArgs e) //登录验证
		{
			string strErr = "";
			string user = tb_user.Text.Trim();
			string pwd = tb_pwd.Text;
			// A name that is empty after trimming is rejected before any database call is made.
			if (user == "")
			{
				MessageBox.Show(this, "请输入用户名！", Spy.SysName_cn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				tb_user.Focus();
				return;
			}
			// 用户名和密码作为参数传给查询
			if (DbOper.recordexist("select * from users where userno = ? and password = ?", ref strErr, user, pwd))
			{
				isLogin = true;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				// 查询失败时 strErr 不为空，说明原因
				if (strErr != "")
				{
					MessageBox.Show(this, "登录验证失败，原因：" + strErr, Spy.SysName_cn, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					MessageBox.Show(this, "用户名或密码错误！", Spy.SysName_cn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Focus returns to the password with its text selected, so the next attempt
				// overwrites it directly.
				tb_pwd.Focus();
				tb_pwd.SelectAll();
			}
		}

		private void btn_cancel_Click(object sender, System.EventArgs e) //取消登录
		{
			isLogin = false;
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lb_user = new System.Windows.Forms.Label();
			this.lb_pwd = new System.Windows.Forms.Label();
			this.tb_user = new System.Windows.Forms.TextBox();
			this.tb_pwd = new System.Windows.Forms.TextBox();
			this.btn_ok = new System.Windows.Forms.Button();
			this.btn_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lb_user
			// 
			this.lb_user.Location = new System.Drawing.Point(24, 27);
			this.lb_user.Name = "lb_user";
			this.lb_user.Size = new System.Drawing.Size(60, 16);
			this.lb_user.TabIndex = 0;
			this.lb_user.Text = "用户名：";
			// 
			// tb_user
			// 
			this.tb_user.Location = new System.Drawing.Point(88, 24);
			this.tb_user.Name = "tb_user";
			this.tb_user.Size = new System.Drawing.Size(150, 21);
			this.tb_user.TabIndex = 1;
			this.tb_user.Text = "";
			// 
			// lb_pwd
			// 
			this.lb_pwd.Location = new System.Drawing.Point(24, 60);
			this.lb_pwd.Name = "lb_pwd";
			this.lb_pwd.Size = new System.Drawing.Size(60, 16);
			this.lb_pwd.TabIndex = 2;
			this.lb_pwd.Text = "密  码：";
			// 
			// tb_pwd
			// 
			this.tb_pwd.Location = new System.Drawing.Point(88, 57);
			this.tb_pwd.Name = "tb_pwd";
			this.tb_pwd.PasswordChar = '*';
			this.tb_pwd.Size = new System.Drawing.Size(150, 21);
			this.tb_pwd.TabIndex = 3;
			this.tb_pwd.Text = "";
			// 
			// btn_ok
			// 
			this.btn_ok.Location = new System.Drawing.Point(56, 98);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(75, 23);
			this.btn_ok.TabIndex = 4;
			this.btn_ok.Text = "确定";
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			// 
			// btn_cancel
			// 
			this.btn_cancel.Location = new System.Drawing.Point(148, 98);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_cancel.TabIndex = 5;
			this.btn_cancel.Text = "取消";
			this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
			// 
			// Login
			// 
			this.AcceptButton = this.btn_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btn_cancel;
			this.ClientSize = new System.Drawing.Size(272, 138);
			this.Controls.Add(this.btn_cancel);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.tb_pwd);
			this.Controls.Add(this.lb_pwd);
			this.Controls.Add(this.tb_user);
			this.Controls.Add(this.lb_user);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Login";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Spy.SysName_cn + " - 用户登录";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
