/*
 * Borderless splash window that reports startup progress. Callers set the step text with SetInfo
 * and the bar with SetValue; each call repaints and pumps pending messages at once, so the window
 * updates during long synchronous startup work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spy
{
	/// <summary>
	/// 系统启动进度窗体（主窗体初始化时显示）
	/// </summary>
	public class InitProc : Form
	{
		private Label lb_title;
		private Label lb_info;
		private ProgressBar pgb_proc;

		public InitProc()
		{
			InitializeComponent();
		}

		// 显示当前初始化步骤，立即刷新
		public void SetInfo(string info)
		{
			this.lb_info.Text = info;
			this.lb_info.Refresh();
			Application.DoEvents();
		}

		// 设置进度（0～100），立即刷新
		public void SetValue(int value)
		{
			// Out-of-range values are clamped, so 120 shows as 100 and -5 as 0, because
			// ProgressBar.Value throws outside Minimum..Maximum.
			if (value < this.pgb_proc.Minimum)
			{
				value = this.pgb_proc.Minimum;
			}
			if (value > this.pgb_proc.Maximum)
			{
				value = this.pgb_proc.Maximum;
			}
			this.pgb_proc.Value = value;
			this.pgb_proc.Refresh();
			Application.DoEvents();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lb_title = new System.Windows.Forms.Label();
			this.lb_info = new System.Windows.Forms.Label();
			this.pgb_proc = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lb_title
			// 
			this.lb_title.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.lb_title.Location = new System.Drawing.Point(16, 14);
			this.lb_title.Name = "lb_title";
			this.lb_title.Size = new System.Drawing.Size(328, 24);
			this.lb_title.TabIndex = 0;
			this.lb_title.Text = Spy.SysName_cn + " 正在启动……";
			// 
			// lb_info
			// 
			this.lb_info.Location = new System.Drawing.Point(16, 46);
			this.lb_info.Name = "lb_info";
			this.lb_info.Size = new System.Drawing.Size(328, 18);
			this.lb_info.TabIndex = 1;
			this.lb_info.Text = "系统初始化……";
			// 
			// pgb_proc
			// 
			this.pgb_proc.Location = new System.Drawing.Point(16, 70);
			this.pgb_proc.Minimum = 0;
			this.pgb_proc.Maximum = 100;
			this.pgb_proc.Name = "pgb_proc";
			this.pgb_proc.Size = new System.Drawing.Size(328, 18);
			this.pgb_proc.TabIndex = 2;
			// 
			// InitProc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(360, 104);
			this.Controls.Add(this.pgb_proc);
			this.Controls.Add(this.lb_info);
			this.Controls.Add(this.lb_title);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "InitProc";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Spy.SysName_cn;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
