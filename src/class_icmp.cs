namespace Spy
{
	/// <summary>
	/// 主机连接监控：用ping检查一台服务器是否连通。
	/// </summary>
	public class class_icmp
	{
		public string svrname;	// 服务器名
		public string ipadd;	// IP地址
		public Ping ping;		// ping操作类，结果在ping.status、timeConsume、bytescount中

		//构造函数
		public class_icmp()
		{
			svrname = "";
			ipadd = "";
			ping = new Ping();
		}
	}
}
