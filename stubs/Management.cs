// 替代品（stand-in）：Mono 下 System.Management (WMI) 不可用，这里只实现本项目调用的成员。
// 本机（localhost、127.0.0.1、. 或本机名）的查询从 /proc 和 /sys 回答；其他服务器如同 RPC 服务器不可达。
// Reboot / Shutdown 从不真的执行：只在 $STUBS_DATA/wmi.log 里追加一行 "服务器|方法"，然后返回 0。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
	public class ManagementException : SystemException
	{
		public ManagementException(string message) : base(message)
		{
		}
	}

	public class ConnectionOptions
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}

	public class ManagementScope
	{
		internal readonly string Server;
		private readonly ConnectionOptions options;
		private bool connected;

		// path 形如 \\SERVER\root\cimv2
		public ManagementScope(string path, ConnectionOptions options)
		{
			string p = (path ?? "").Replace('/', '\\').TrimStart('\\');
			int end = p.IndexOf('\\');
			Server = end < 0 ? p : p.Substring(0, end);
			this.options = options;
		}

		public void Connect()
		{
			if (!IsLocal(Server))
			{
				throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
			}
			if (options != null && !string.IsNullOrEmpty(options.Username))
			{
				// This text is always English here, while the Windows message follows the system
				// language, so comparisons against a localized message never match under this
				// stub.
				throw new ManagementException("User credentials cannot be used for local connections");
			}
			connected = true;
		}

		internal void EnsureConnected()
		{
			if (!connected)
			{
				Connect();
			}
		}

		private static bool IsLocal(string server)
		{
			string s = server.Trim();
			return s == "." || s == "127.0.0.1"
				|| string.Equals(s, "localhost", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(s, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(s, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
		}
	}

	public class ObjectQuery
	{
		internal readonly string Text;

		public ObjectQuery(string query)
		{
			Text = query ?? "";
		}
	}

	public class ManagementObject
	{
		private readonly string server;
		private readonly Dictionary<string, object> props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal ManagementObject(string server)
		{
			this.server = server;
		}

		public object this[string propertyName]
		{
			get
			{
				object value;
				if (!props.TryGetValue(propertyName, out value))
				{
					throw new ManagementException("Not found");
				}
				return value;
			}
			internal set
			{
				props[propertyName] = value;
			}
		}

		// 只认 Reboot 和 Shutdown，且只记入 wmi.log，不动这台机器
		public object InvokeMethod(string methodName, object[] args)
		{
			if (methodName != "Reboot" && methodName != "Shutdown")
			{
				throw new ManagementException("Invalid method");
			}
			string dir = Environment.GetEnvironmentVariable("STUBS_DATA");
			if (string.IsNullOrEmpty(dir))
			{
				dir = Directory.GetCurrentDirectory();
			}
			File.AppendAllText(Path.Combine(dir, "wmi.log"), server + "|" + methodName + "\n");
			return (uint)0;
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		private readonly List<ManagementObject> items;

		internal ManagementObjectCollection(List<ManagementObject> items)
		{
			this.items = items;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class ManagementObjectSearcher
	{
		private readonly ManagementScope scope;
		private readonly ObjectQuery query;

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this.scope = scope;
			this.query = query;
		}

		// 只看 FROM 后的类名，WHERE 子句忽略
		public ManagementObjectCollection Get()
		{
			scope.EnsureConnected();
			// The SELECT list is ignored as well: every row gets all the properties set below. WMI
			// returns only the selected ones, so reading an unselected property works here but not
			// on Windows.
			Match m = Regex.Match(query.Text, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase);
			string cls = m.Success ? m.Groups[1].Value.ToLowerInvariant() : "";
			var rows = new List<ManagementObject>();
			switch (cls)
			{
				case "win32_processor":
					// There is always exactly one Win32_Processor row, whereas Windows returns one
					// per processor, so an average over rows sees only this machine-wide figure.
					ManagementObject cpu = NewRow(rows);
					cpu["LoadPercentage"] = CpuLoad();
					// Built from family, model and stepping (12 hex digits), not the CPUID-derived
					// value Windows reports.
					cpu["ProcessorId"] = ProcessorId();
					break;
				case "win32_operatingsystem":
					Dictionary<string, ulong> mem = MemInfo();
					ManagementObject os = NewRow(rows);
					os["TotalVisibleMemorySize"] = Get(mem, "MemTotal");
					os["FreePhysicalMemory"] = mem.ContainsKey("MemAvailable") ? mem["MemAvailable"] : Get(mem, "MemFree");
					break;
				case "win32_process":
					AddProcesses(rows);
					break;
				case "win32_diskdrive":
					AddDisks(rows);
					break;
				default:
					throw new ManagementException("Invalid class");
			}
			return new ManagementObjectCollection(rows);
		}

		private ManagementObject NewRow(List<ManagementObject> rows)
		{
			var mo = new ManagementObject(scope.Server);
			rows.Add(mo);
			return mo;
		}

		// 两次读 /proc/stat 的 "cpu" 行，间隔 200 毫秒，算出忙碌百分比
		private static ushort CpuLoad()
		{
			ulong idle1, total1, idle2, total2;
			ReadCpu(out idle1, out total1);
			Thread.Sleep(200);
			ReadCpu(out idle2, out total2);
			if (total2 <= total1)
			{
				return 0;
			}
			double busy = 1.0 - (double)(idle2 - idle1) / (total2 - total1);
			return (ushort)Math.Max(0, Math.Min(100, Math.Round(busy * 100)));
		}

		private static void ReadCpu(out ulong idle, out ulong total)
		{
			idle = 0;
			total = 0;
			foreach (string line in File.ReadAllLines("/proc/stat"))
			{
				if (!line.StartsWith("cpu "))
				{
					continue;
				}
				string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 1; i < f.Length; i++)
				{
					ulong v = ulong.Parse(f[i]);
					total += v;
					if (i == 4 || i == 5)   // idle 和 iowait
					{
						idle += v;
					}
				}
				return;
			}
		}

		// cpu family、model、stepping 的十六进制；/proc/cpuinfo 里没有时为 ""
		private static string ProcessorId()
		{
			var info = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
			{
				int colon = line.IndexOf(':');
				if (colon < 0)
				{
					if (info.Count > 0)
					{
						break;   // 只看第一颗 CPU
					}
					continue;
				}
				string key = line.Substring(0, colon).Trim();
				if (!info.ContainsKey(key))
				{
					info[key] = line.Substring(colon + 1).Trim();
				}
			}
			int family, model, stepping;
			if (info.ContainsKey("cpu family") && int.TryParse(info["cpu family"], out family)
				&& info.ContainsKey("model") && int.TryParse(info["model"], out model)
				&& info.ContainsKey("stepping") && int.TryParse(info["stepping"], out stepping))
			{
				return string.Format("{0:X4}{1:X4}{2:X4}", family, model, stepping);
			}
			return "";
		}

		// /proc/meminfo，单位 KB
		private static Dictionary<string, ulong> MemInfo()
		{
			var mem = new Dictionary<string, ulong>();
			foreach (string line in File.ReadAllLines("/proc/meminfo"))
			{
				string[] f = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				ulong v;
				if (f.Length >= 2 && ulong.TryParse(f[1], out v))
				{
					mem[f[0]] = v;
				}
			}
			return mem;
		}

		private static ulong Get(Dictionary<string, ulong> d, string key)
		{
			ulong v;
			d.TryGetValue(key, out v);
			return v;
		}

		// 每个 /proc/[pid]：名字取自 comm，工作集取自 statm 的常驻页数
		private void AddProcesses(List<ManagementObject> rows)
		{
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				uint pid;
				if (!uint.TryParse(Path.GetFileName(dir), out pid))
				{
					continue;
				}
				try
				{
					string name = File.ReadAllText(Path.Combine(dir, "comm")).Trim();
					string[] statm = File.ReadAllText(Path.Combine(dir, "statm")).Split(' ');
					var mo = new ManagementObject(scope.Server);
					mo["Name"] = name;
					mo["ProcessId"] = pid;
					mo["WorkingSetSize"] = ulong.Parse(statm[1]) * (ulong)Environment.SystemPageSize;
					rows.Add(mo);
				}
				catch (IOException)
				{
					// 进程刚好退出了
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}

		// /sys/block 下有 device 的块设备各一行，序列号取自 device/serial，没有则为 ""
		private void AddDisks(List<ManagementObject> rows)
		{
			if (!Directory.Exists("/sys/block"))
			{
				return;
			}
			foreach (string dir in Directory.GetDirectories("/sys/block"))
			{
				string device = Path.Combine(dir, "device");
				if (!Directory.Exists(device))
				{
					continue;
				}
				string serialFile = Path.Combine(device, "serial");
				var mo = NewRow(rows);
				mo["SerialNumber"] = File.Exists(serialFile) ? File.ReadAllText(serialFile).Trim() : "";
			}
		}
	}
}

// src/IniFile.cs 有 using System.Management.Instrumentation;，这个空命名空间让它能编译
namespace System.Management.Instrumentation
{
}
