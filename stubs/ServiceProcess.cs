// 替代品（stand-in）：Mono 下 System.ServiceProcess.ServiceController 不可用，这里只实现本项目调用的成员。
// 服务表是文本文件 $STUBS_DATA/services.txt（UTF-8），每行一个服务："名称|显示名称|Running" 或 "...|Stopped"；
// Start / Stop 改写该行的状态。只认本机（localhost、127.0.0.1、. 或本机名）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending = 2,
		StopPending = 3,
		Running = 4,
		ContinuePending = 5,
		PausePending = 6,
		Paused = 7
	}

	public class ServiceController
	{
		private readonly string name;
		private readonly string machine;

		public ServiceController(string name) : this(name, ".")
		{
		}

		/// <summary>
		/// An empty or null name or machine name is accepted here and fails only on first use,
		/// whereas the framework constructor throws ArgumentException.
		/// </summary>
		public ServiceController(string name, string machineName)
		{
			this.name = name;
			machine = machineName;
		}

		public string MachineName
		{
			get { return machine; }
		}

		// 找到时是文件里的服务名（按显示名构造时也一样），否则是构造时给的名字
		public string ServiceName
		{
			get
			{
				string[] f = FindLine(false);
				return f != null ? f[0] : name;
			}
		}

		public string DisplayName
		{
			get { return FindLine(true)[1]; }
		}

		// 每次都从文件读，所以 Start()/Stop() 之后立即可见
		public ServiceControllerStatus Status
		{
			// Only Running or Stopped is ever reported, never a pending state. Start and Stop
			// complete at once, so a polling loop sees the target state on its first check.
			get { return IsRunning(FindLine(true)) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
		}

		public bool CanStop
		{
			get { return IsRunning(FindLine(true)); }
		}

		// 状态总是现读的，无缓存可刷新
		public void Refresh()
		{
		}

		public void Start()
		{
			SetState(true);
		}

		public void Stop()
		{
			SetState(false);
		}

		public static ServiceController[] GetServices()
		{
			return GetServices(".");
		}

		public static ServiceController[] GetServices(string machineName)
		{
			CheckMachine(machineName);
			var list = new List<ServiceController>();
			foreach (string line in ReadTable())
			{
				string[] f = line.Split('|');
				if (f.Length >= 3)
				{
					list.Add(new ServiceController(f[0], machineName));
				}
			}
			return list.ToArray();
		}

		private void SetState(bool running)
		{
			FindLine(true);
			string[] lines = ReadTable();
			for (int i = 0; i < lines.Length; i++)
			{
				string[] f = lines[i].Split('|');
				if (Matches(f))
				{
					if (IsRunning(f) == running)
					{
						throw new InvalidOperationException("Cannot " + (running ? "start" : "stop") + " service " + f[0] + " on computer '" + machine + "'.");
					}
					f[2] = running ? "Running" : "Stopped";
					lines[i] = string.Join("|", f);
					break;
				}
			}
			File.WriteAllLines(TablePath(), lines, new UTF8Encoding(false));
		}

		// 返回本服务那一行的各字段；找不到时 mustExist 为真则抛异常，否则返回 null
		private string[] FindLine(bool mustExist)
		{
			CheckMachine(machine);
			foreach (string line in ReadTable())
			{
				string[] f = line.Split('|');
				if (Matches(f))
				{
					return f;
				}
			}
			if (mustExist)
			{
				throw new InvalidOperationException("Service " + name + " was not found on computer '" + machine + "'.");
			}
			return null;
		}

		private bool Matches(string[] f)
		{
			return f.Length >= 3
				&& (string.Equals(f[0], name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(f[1], name, StringComparison.OrdinalIgnoreCase));
		}

		private static bool IsRunning(string[] f)
		{
			return string.Equals(f[2].Trim(), "Running", StringComparison.OrdinalIgnoreCase);
		}

		private static string TablePath()
		{
			string dir = Environment.GetEnvironmentVariable("STUBS_DATA");
			if (string.IsNullOrEmpty(dir))
			{
				dir = Directory.GetCurrentDirectory();
			}
			return Path.Combine(dir, "services.txt");
		}

		private static string[] ReadTable()
		{
			string path = TablePath();
			return File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0];
		}

		private static void CheckMachine(string machineName)
		{
			string s = (machineName ?? "").Trim();
			bool local = s == "." || s == "127.0.0.1"
				|| string.Equals(s, "localhost", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(s, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(s, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
			if (!local)
			{
				throw new InvalidOperationException("Cannot open Service Control Manager on computer '" + machineName + "'. This operation might require other privileges.");
			}
		}
	}
}
