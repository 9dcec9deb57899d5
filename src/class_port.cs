namespace Spy
{
	/// <summary>
	/// 端口监控：一台服务器的一个TCP端口。
	/// </summary>
	public class class_port
	{
		public string svrname;	// 服务器名
		public string ipadd;	// IP地址
		public int port;		// 端口
		public string status;	// 状态（"正常"或错误信息）

		//构造函数
		public class_port()
		{
			svrname = "";
			ipadd = "";
			port = 0;
			status = "";
		}
	}
}
