/*
 * Samples one server's CPU load and memory use over WMI and keeps running statistics on the
 * instance. Each get_per_value call connects afresh, averages LoadPercentage across processors,
 * and converts the operating system's KB figures to MB and percent. It then raises the peaks and
 * bumps the over-limit counter. These are never lowered in this class, so they accumulate across
 * calls. reset_machine connects the same way and invokes Reboot. Both methods return an empty
 * string on success and the exception text on failure.
 */
using System;
using System.Management;

namespace Spy
{
	/// <summary>
	/// 服务器性能监控：通过WMI读取一台服务器的CPU使用率和内存使用量，记录峰值和CPU超限次数，
	/// 也能通过WMI重启该服务器。
	/// </summary>
	public class class_per
	{
		public string svrname;			// 服务器名
		public string users;			// 用户名
		public string pwd;				// 密码
		public bool checkcpu;			// 是否监控CPU
		public bool checkmem;			// 是否监控内存
		public double cpuup;			// CPU使用率上限(%)
		public double memup;			// 内存使用上限(M)
		public int cpucount;			// CPU超限次数上限
		public double cpu_usage_per;		// CPU使用率(%)
		public double cpu_usage_per_peak;	// CPU使用率峰值(%)
		public double mem_usage;		// 内存使用量(M)
		public double mem_usage_per;		// 内存使用率(%)
		public double mem_usage_peak;	// 内存使用量峰值(M)
		public int cpu_overup_count;		// CPU超限次数
		public string TimerHandle;		// 定时操作（"服务器定时重启"或空）
		public DateTime Timer;			// 定时操作的时间

		//构造函数
		public class_per()
		{
			svrname = "";
			users = "";
			pwd = "";
			TimerHandle = "";
			Timer = DateTime.Now;
		}

		//连接服务器的WMI，失败时抛出异常
		public ManagementScope ConnectScope()
		{
			ConnectionOptions options = new ConnectionOptions();
			// 本机连接不能使用用户凭证，所以只有填了用户名时才设置
			if (users != null && users != "")
			{
				options.Username = users;
				options.Password = pwd;
			}
			// With svrname "srv1" the path becomes \\srv1\root\cimv2.
			ManagementScope msc = new ManagementScope("\\\\" + svrname + "\\root\\cimv2", options);
			msc.Connect();
			return msc;
		}

		//查询WMI类
		private static ManagementObjectCollection Query(ManagementScope msc, string wql)
		{
			ManagementObjectSearcher mosearcher = new ManagementObjectSearcher(msc, new ObjectQuery(wql));
			return mosearcher.Get();
		}

		//读取性能参数，成功返回空串，否则返回错误信息
		public string get_per_value()
		{
			try
			{
				ManagementScope msc = ConnectScope();

				//CPU使用率：各处理器LoadPercentage的平均值
				double cpusum = 0;
				// Processors whose LoadPercentage is null are left out of both the sum and the
				// divisor, so 30, 50 and a null give 40, and no usable rows give 0.
				int cpus = 0;
				foreach (ManagementObject mo in Query(msc, "SELECT LoadPercentage FROM Win32_Processor"))
				{
					if (mo["LoadPercentage"] != null)
					{
						cpusum += Convert.ToDouble(mo["LoadPercentage"]);
						cpus++;
					}
				}
				cpu_usage_per = (cpus > 0) ? cpusum / cpus : 0;

				//内存：WMI给出的单位是KB
				foreach (ManagementObject mo in Query(msc, "SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem"))
				{
					double total = Convert.ToDouble(mo["TotalVisibleMemorySize"]);
					double free = Convert.ToDouble(mo["FreePhysicalMemory"]);
					// Example: total 8388608 KB and free 2097152 KB give 6291456 KB used, which is
					// 6144 MB and 75 percent; only the first returned row is used because of the
					// break.
					mem_usage = (total - free) / 1024;
					mem_usage_per = (total > 0) ? (total - free) * 100 / total : 0;
					break;
				}

				//峰值和超限次数
				if (cpu_usage_per > cpu_usage_per_peak) cpu_usage_per_peak = cpu_usage_per;
				if (mem_usage > mem_usage_peak) mem_usage_peak = mem_usage;
				// The counter rises once per sample strictly above cpuup and is never reset in
				// this class, so it counts every such sample since the instance was created.
				if (cpu_usage_per > cpuup) cpu_overup_count++;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			return "";
		}

		//重启服务器，成功返回空串，否则返回错误信息
		public string reset_machine()
		{
			ManagementScope msc;
			try
			{
				msc = ConnectScope();
			}
			catch (Exception ex)
			{
				// 与SvrReBoot相同：本机连接使用了用户凭证
				if (ex.Message.Trim() == "无法为本地连结使用用户凭证")
				{
					return "不能重启本地计算机";
				}
				return ex.Message;
			}
			try
			{
				// Reboot is invoked on every returned operating system object, and the first
				// exception stops the loop and is returned.
				foreach (ManagementObject mo in Query(msc, "SELECT * FROM Win32_OperatingSystem"))
				{
					mo.InvokeMethod("Reboot", new object[] { });
				}
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			return "";
		}
	}
}
