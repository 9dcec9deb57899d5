/*
 * Tracks one Windows service on a named server. get_service refreshes status and displayname from
 * a new ServiceController. service_lists fills servicelists. reset_service stops and then starts
 * the service, polling until each state is reached or a timeout passes. get_service and
 * reset_service replace the service field and WaitStatus reads it, so WaitStatus only works after
 * one of them. Failures come back as message strings, and get_service also writes the message into
 * status.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace Spy
{
	/// <summary>
	/// 服务器服务监控：一台服务器上的一个Windows服务，读取它的状态，列出服务器上的服务，重启服务。
	/// </summary>
	public class class_ser
	{
		public string svrname;			// 服务器名
		public string users;			// 用户名
		public string pwd;				// 密码
		public string servicename;		// 服务名
		public string displayname;		// 服务显示名
		public string status;			// 状态（"Running"、"Stopped"……，出错时为错误信息）
		public ServiceController service;		// 服务
		public ServiceController[] servicelists;	// 服务器上的服务列表
		public string TimerHandle;		// 定时操作（"服务定时重启"等或空）
		public DateTime Timer;			// 定时操作的时间

		//构造函数
		public class_ser()
		{
			svrname = "";
			users = "";
			pwd = "";
			servicename = "";
			displayname = "";
			status = "";
			servicelists = new ServiceController[0];
			TimerHandle = "";
			Timer = DateTime.Now;
		}

		//读取服务状态，成功返回空串，否则返回错误信息（状态也设为错误信息）
		public string get_service()
		{
			try
			{
				service = new ServiceController(servicename, svrname);
				status = service.Status.ToString();
				displayname = service.DisplayName;
			}
			catch (Exception ex)
			{
				status = ex.Message;
				return ex.Message;
			}
			return "";
		}

		//读取服务器上的服务列表，成功返回空串，否则返回错误信息
		public string service_lists()
		{
			try
			{
				servicelists = ServiceController.GetServices(svrname);
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			return "";
		}

		//重启服务：先停止（最多等3秒），再启动（最多等6秒），成功返回空串，否则返回错误信息
		public string reset_service()
		{
			string err = "";
			try
			{
				service = new ServiceController(servicename, svrname);
				if (service.Status != ServiceControllerStatus.Stopped)
				{
					if (!service.CanStop)
					{
						// The status is refreshed before returning, so status and displayname
						// match the service that refused to stop.
						get_service();
						return "此服务不能停止，请与管理员联系！";
					}
					service.Stop();
					// WaitStatus returns silently on timeout, so Start is attempted whatever state
					// the stop reached.
					WaitStatus(ServiceControllerStatus.Stopped, 3);
				}
				service.Start();
				WaitStatus(ServiceControllerStatus.Running, 6);
			}
			catch (Exception ex)
			{
				err = ex.Message;
			}
			// This runs after both success and failure, so the fields show the state after the
			// attempt, while the returned text stays the restart error.
			get_service();
			return err;
		}

		//每半秒查询一次，等待服务到达指定状态，最多等seconds秒
		private void WaitStatus(ServiceControllerStatus wanted, int seconds)
		{
			// This makes seconds*2 checks 500 ms apart, so 3 gives six checks over about three
			// seconds; Refresh is needed because ServiceController caches Status between reads.
			for (int i = 0; i < seconds * 2; i++)
			{
				service.Refresh();
				if (service.Status == wanted)
				{
					return;
				}
				Thread.Sleep(500);
			}
		}
	}
}
