/*
 * Dialog that picks the time of day for a scheduled operation on a service. The constructor shows
 * the server, service and operation as read-only labels and preloads the picker from the given
 * time string. OK stores the picked time in the public time field as a long time string. Cancel
 * leaves time exactly as it was passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 定时操作时间设置窗体
	/// </summary>
	public class SetTimerHandle : Form
	{
		private Label lb_server_t;
		private Label lb_server;
		private Label lb_service_t;
		private Label lb_service;
		private Label lb_operation_t;
		private Label lb_operation;
		private Label lb_time_t;
		private DateTimePicker dtp_time;
		private Button btn_ok;
		private Button btn_cancel;
		private string connstr;

		// 确定后为所选时间（长时间格式）
		public string time;

		public SetTimerHandle(string connstr, string server, string service, string operation, string time)
		{
			InitializeComponent();
			this.connstr = connstr;
			this.time = time;
			lb_server.Text = server;
			lb_service.Text = service;
			lb_operation.Text = operation;
			this.Text = operation + "时间设置";
			// 只取时间部分，日期用今天；不能识别时用当前时间
			DateTime dt;
			if (DateTime.TryParse(time, out dt))
			{
				// For example, "23:30:00" parses to today at 23:30. Only the clock part of the
				// picker matters, so the date is always today.
				dtp_time.Value = DateTime.Today.Add(dt.TimeOfDay);
			}
			else
			{
				dtp_time.Value = DateTime.Now;
			}
		}

		private void btn_ok_Click(object sender, System.EventArgs e)
		{
			// ToLongTimeString follows the current culture, so the stored text uses that culture's
			// time format.
			this.time = dtp_time.Value.ToLongTimeString();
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
			this.lb_server_t = new System.Windows.Forms.Label();
			this.lb_server = new System.Windows.Forms.Label();
			this.lb_service_t = new System.Windows.Forms.Label();
			this.lb_service = new System.Windows.Forms.Label();
			this.lb_operation_t = new System.Windows.Forms.Label();
			this.lb_operation = new System.Windows.Forms.Label();
			this.lb_time_t = new System.Windows.Forms.Label();
			this.dtp_time = new System.Windows.Forms.DateTimePicker();
			this.btn_ok = new System.Windows.Forms.Button();
			this.btn_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lb_server_t
			// 
			this.lb_server_t.Location = new System.Drawing.Point(20, 20);
			this.lb_server_t.Name = "lb_server_t";
			this.lb_server_t.Size = new System.Drawing.Size(72, 16);
			this.lb_server_t.TabIndex = 0;
			this.lb_server_t.Text = "服务器：";
			// 
			// lb_server
			// 
			this.lb_server.Location = new System.Drawing.Point(96, 20);
			this.lb_server.Name = "lb_server";
			this.lb_server.Size = new System.Drawing.Size(170, 16);
			this.lb_server.TabIndex = 1;
			this.lb_server.Text = "";
			// 
			// lb_service_t
			// 
			this.lb_service_t.Location = new System.Drawing.Point(20, 46);
			this.lb_service_t.Name = "lb_service_t";
			this.lb_service_t.Size = new System.Drawing.Size(72, 16);
			this.lb_service_t.TabIndex = 2;
			this.lb_service_t.Text = "服务名：";
			// 
			// lb_service
			// 
			this.lb_service.Location = new System.Drawing.Point(96, 46);
			this.lb_service.Name = "lb_service";
			this.lb_service.Size = new System.Drawing.Size(170, 16);
			this.lb_service.TabIndex = 3;
			this.lb_service.Text = "";
			// 
			// lb_operation_t
			// 
			this.lb_operation_t.Location = new System.Drawing.Point(20, 72);
			this.lb_operation_t.Name = "lb_operation_t";
			this.lb_operation_t.Size = new System.Drawing.Size(72, 16);
			this.lb_operation_t.TabIndex = 4;
			this.lb_operation_t.Text = "定时操作：";
			// 
			// lb_operation
			// 
			this.lb_operation.Location = new System.Drawing.Point(96, 72);
			this.lb_operation.Name = "lb_operation";
			this.lb_operation.Size = new System.Drawing.Size(170, 16);
			this.lb_operation.TabIndex = 5;
			this.lb_operation.Text = "";
			// 
			// lb_time_t
			// 
			this.lb_time_t.Location = new System.Drawing.Point(20, 101);
			this.lb_time_t.Name = "lb_time_t";
			this.lb_time_t.Size = new System.Drawing.Size(72, 16);
			this.lb_time_t.TabIndex = 6;
			this.lb_time_t.Text = "执行时间：";
			// 
			// dtp_time
			// 
			this.dtp_time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtp_time.Location = new System.Drawing.Point(96, 98);
			this.dtp_time.Name = "dtp_time";
			this.dtp_time.ShowUpDown = true;
			this.dtp_time.Size = new System.Drawing.Size(120, 21);
			this.dtp_time.TabIndex = 7;
			// 
			// btn_ok
			// 
			this.btn_ok.Location = new System.Drawing.Point(64, 138);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(75, 23);
			this.btn_ok.TabIndex = 8;
			this.btn_ok.Text = "确定";
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			// 
			// btn_cancel
			// 
			this.btn_cancel.Location = new System.Drawing.Point(156, 138);
			this.btn_cancel.Name = "btn_cancel";
			this.btn_cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_cancel.TabIndex = 9;
			this.btn_cancel.Text = "取消";
			this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
			// 
			// SetTimerHandle
			// 
			this.AcceptButton = this.btn_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btn_cancel;
			this.ClientSize = new System.Drawing.Size(294, 180);
			this.Controls.Add(this.btn_cancel);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.dtp_time);
			this.Controls.Add(this.lb_time_t);
			this.Controls.Add(this.lb_operation);
			this.Controls.Add(this.lb_operation_t);
			this.Controls.Add(this.lb_service);
			this.Controls.Add(this.lb_service_t);
			this.Controls.Add(this.lb_server);
			this.Controls.Add(this.lb_server_t);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetTimerHandle";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "定时操作设置";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
