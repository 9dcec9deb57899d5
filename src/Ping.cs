using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;

namespace Spy
{
  /// <summary>
  /// Ping 功能实现
  /// </summary>
  public class Ping {
	
	const int SOCKET_ERROR = -1;
	const int ICMP_ECHO = 8;
	const int ICMP_ECHOREPLY = 0;


	public string  HostName;
	public int timeConsume;
	public int  bytescount;
	public string status;
	private ErrLog errlog;//日志



	public Ping()
	{
		HostName="";
		timeConsume=0;
		bytescount=0;
		status="";
		errlog=new ErrLog();
	}
	/// <summary>
	/// 以命令行方式实现ping
	/// -1:以状态描述，对方木有回应
	/// 0：正常
	/// </summary>
	public int PingHost2(string host)
	{
		if(host=="")
		{
			host=HostName;
		}
		foreach(char ch in host.Trim())
		{
			// The host name is pasted into a cmd.exe command line, so only letters, digits and . -
			// : _ are accepted. This keeps the name a single ping argument.
			if(!(char.IsLetterOrDigit(ch) || ch=='.' || ch=='-' || ch==':' || ch=='_'))
			{
				status="错误：无效的主机名："+host;
				return SOCKET_ERROR;
			}
		}
		string cmdstr="ping "+host.Trim()+" -n 4";
		System.Diagnostics.Process p = new System.Diagnostics.Process();
		p.StartInfo.FileName = "cmd.exe";
		p.StartInfo.UseShellExecute = false;    //是否使用操作系统shell启动
		p.StartInfo.CreateNoWindow=true; //不显示程序窗口
		p.StartInfo.RedirectStandardInput = true;
		p.StartInfo.RedirectStandardOutput = true;    //由调用程序获取输出信息
		p.StartInfo.RedirectStandardError = true; 		//重定向标准错误输出
		p.Start();
		// Sending "exit" makes cmd.exe end after ping, so ReadToEnd below returns.
		p.StandardInput.WriteLine(cmdstr);//输入命令
		p.StandardInput.WriteLine("exit");
		
		//获取命令行输出
		string	output=p.StandardOutput.ReadToEnd();
		p.Close();

//Ping 均为完成: 数据包: 已发送 = 1，已接收 = 0，丢失 = 1 (100% 丢失)，
		int   ptindex,indexstart,indexend,mylen;

		// This parsing matches only English ping output. In Chinese output the text "Received = 0"
		// is absent, so it falls through to the success path, which finds no "Average = " either.
		if(output.IndexOf("Received = 0")>0)
		{//ping 失败
			// 11 is the length of "data:\r\r\n\r\r\n". The status becomes the first line after
			// that marker.
			ptindex=output.IndexOf("data:\r\r\n\r\r\n")+11;
			indexstart=output.IndexOf("\r\r\n",ptindex,output.Length-ptindex);
			mylen=indexstart-ptindex;
			status=output.Substring(ptindex,mylen);
			return SOCKET_ERROR;
		}
		//ping 成功
		//获取时间信息  Average = 0 毫秒
		indexstart=output.IndexOf("Average = ");
		if(indexstart<0)
		{//没有平均时间：主机名无法解析、目标不可达或非英文的输出，均按失败处理
			status="主机没有反应";
			return SOCKET_ERROR;
		}
		indexstart+=10;
		indexend=output.IndexOf("ms",indexstart,output.Length-indexstart);
		mylen=indexend-indexstart;
		timeConsume=Convert.ToInt32(output.Substring(indexstart,mylen));

//		获取字节大小信息 bytes=32 
		indexstart=output.IndexOf("bytes=")+6;
		indexend=output.IndexOf(" time",indexstart,output.Length-indexstart);
		mylen=indexend-indexstart;
		bytescount=Convert.ToInt32(output.Substring(indexstart,mylen));

		status="";

		return 0;
	
	
	
	}	
	/// <summary>
	/// Returns 0 on success, -1 on a receive error, -2 when the reply takes over 1000 ms, and -3 on
	/// a lookup, serialization or send failure.
	/// </summary>
	public int PingHost(string host)
	{
		if(host=="")
		{
			host=HostName;
		}
		int nStartTime;

		IPHostEntry hostEntry,localHostEntry;
		Socket socket=new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
		// First make a host entry out of the DNS name.
		// Next, build an endpoint to that host.
		try {
			hostEntry = Dns.GetHostByName(host);
		} catch (Exception ) {
			errlog.WriteLog("错误：(ICMP)，未知的主机："+host);
			status="错误：(ICMP)，未知的主机："+host;
			socket.Close();
			return -3;
		}
		// Only the first resolved address is pinged. Port 0 is used because ICMP has no ports.
		IPEndPoint endPoint = new IPEndPoint(hostEntry.AddressList[0], 0);
		EndPoint endPointToHost =endPoint;	

		// Make a host entry out of the local DNS name.
		// We need to provide the local host endpoint to 
		// the socket as we bind it.
		// Using a local endpoint of port 0, we tell
		// the OS to make the endpoint port any available port.
		localHostEntry = Dns.GetHostByName(Dns.GetHostName()); 
		IPEndPoint localEndPoint = new IPEndPoint(localHostEntry.AddressList[0], 0);
		EndPoint endPointLocalHost = localEndPoint;

		//
		// Setup an ICMP echo packet with a fixed identifier
		// and sequence number.
		int n;
		IcmpPacket packet=new IcmpPacket();

		packet.Type=ICMP_ECHO;
		packet.SubCode=0;
		// The checksum field must be zero while the checksum is computed, so the packet is
		// serialized once with zero and then again with the result.
		packet.CheckSum=0;
		packet.Identifier=45;
		packet.SequenceNumber = 0;


		// We are going to send 32 bytes. 
		// We need to know the size of the packet as we 
		// serialize it and also as we receice a reply.
		int PingData=32;
		packet.Data = new byte[PingData];

		// Let's fill the array with some arbitrary values.
		for (n=0; n<PingData; n++)
			packet.Data[n] = (byte)'#';

		// The size of our packet will be the size of the 
		// ICMP header (8 bytes)
		// plus the size of the data we are going to send (32 bytes)
		// or just 40 bytes. if we imagine the IcmpPacket as a flat
		// structure, we are serializing it into a continuous 
		// array of bytes. however we allocate it first.

		int nPacketSize = 8 + PingData;

		// Create a buffer for the packet.
		Byte[] SendData = new Byte[nPacketSize];

		// Serialize the packet
		int nBytes=0;
		nBytes=Serialize(packet, SendData, nPacketSize, PingData);
		if(nBytes==SOCKET_ERROR)
		{
			errlog.WriteLog("错误：(ICMP)，数据包的进行字节转换出现错误，主机："+host);
			status="错误：(ICMP)，数据包的进行字节转换出现错误，主机："+host;
			socket.Close();
			return -3;
		}
		// Convert the byte array payload into 
		// an array of unsigned shorts
		// using SizeOf(UINT16) for the size of the elements
		// and dividing the packet size by the size of 
		// the UINT16, which is 2
		double dlen=Convert.ToDouble(nBytes);
		// Sums the packet as 16-bit words, so 40 bytes give 20 words.
		double dadd=Math.Ceiling(dlen/2);
		int nArrayLen=Convert.ToInt32(dadd);
		UInt16 [] Array=new UInt16[nArrayLen];

		// Copy the serialized data from the Byte[] to UInt16[]
		// since we are going to checksum it.
		for(int i=0,b=0; i<nArrayLen; i++, b+=2)
			Array[i]= BitConverter.ToUInt16(SendData,b); 

		// Calculate the checksum and store it in the packet.
		ushort NewCheckSum = checksum(Array,nArrayLen);
		packet.CheckSum=NewCheckSum;

		// serialize the whole package again
		// but now include the correct checksum.
		Byte[] ToSendData = new Byte[nPacketSize];
		nBytes=Serialize(packet,ToSendData,nPacketSize,PingData);
		if(nBytes==SOCKET_ERROR)
		{
			errlog.WriteLog("错误：(ICMP)，数据包的进行字节转换出现错误，主机："+host);
			status="错误：(ICMP)，数据包的进行字节转换出现错误，主机："+host;
			socket.Close();
			return -3;
		}
		
		nStartTime=System.Environment.TickCount;

		// The receive timeout is 5 s, but the check below treats any reply after 1000 ms as a
		// timeout.
		socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000); 
		socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);
		//  设置超时延迟为1-5秒
			
		// Send the ICMP packet to the server
		// Return error if we can't.
		try
		{
			bytescount= socket.SendTo(ToSendData,nPacketSize,0,endPointToHost);
		}
		catch(SocketException)
		{//无法到达的网络等发送错误
			bytescount=SOCKET_ERROR;
		}
		if(bytescount==SOCKET_ERROR)
		{
			errlog.WriteLog("错误：(ICMP)，不正确的建立Socket服务，主机："+host);
			status="错误：(ICMP)，不正确的建立Socket服务，主机："+host;
			socket.Close();
			return -3;
		}

		// A reply includes the IP header: 20 + 8 + 32 = 60 bytes, so 256 bytes is enough.
		Byte[] ReceiveData = new Byte[256];
		// bytescount first holds the bytes sent. It is reset so that it holds only the bytes
		// received.
		bytescount = 0;

		// Wait for a reply.
		// Again in .Net we will always receive the iphdr as well.
		do 
		{
			try
			{bytescount = socket.ReceiveFrom(ReceiveData, 256, //256 bytes is plenty for the reply
				//a 32 byte ping echo request will return a 60 byte reply
				0, ref endPointLocalHost);
			}
			catch(Exception e)
			{
				status=e.Message;
				socket.Close();
				return SOCKET_ERROR;
			}
			if(bytescount==SOCKET_ERROR)
			{
				status="主机没有反应";
				socket.Close();
				return SOCKET_ERROR;
			}
			// TickCount is in milliseconds, so timeConsume is the round trip in ms.
			timeConsume=System.Environment.TickCount-nStartTime;
			if(timeConsume>1000)
			{
				status="超时，时间为："+timeConsume.ToString();
				socket.Close();
				return -2;
			}
			// 只认本机发出的回显应答（类型0、同一标识），其他ICMP包（如回环上自己的请求）不算
		}  while (bytescount <= 0 || ReceiveData[(ReceiveData[0]&0x0F)*4]!=ICMP_ECHOREPLY || BitConverter.ToUInt16(ReceiveData,(ReceiveData[0]&0x0F)*4+4)!=packet.Identifier);
		status="正常";
		socket.Close();
		return 0;
	}	
	
	public static int Serialize(IcmpPacket packet, 
		Byte[] Buffer, int PacketSize, int PingData)
	{
		int cbReturn = 0;

		// serialize the struct into the array
		int nIndex = 0;

		Byte[] b_type = new byte[1];
		b_type[0] = (packet.Type);

		Byte[] b_code = new byte[1];
		b_code[0] = (packet.SubCode);

		// BitConverter writes in machine byte order. The checksum words are read back from the
		// same bytes with BitConverter, so both sides use one order.
		Byte[] b_cksum = BitConverter.GetBytes(packet.CheckSum);
		Byte[] b_id = BitConverter.GetBytes(packet.Identifier);
		Byte[] b_seq = BitConverter.GetBytes(packet.SequenceNumber);
       
		
		//根据ICMP数据包的规格对数组进行赋值
		Array.Copy(b_type,0, Buffer, nIndex, b_type.Length );
		nIndex += b_type.Length;
        
		Array.Copy(b_code,0, Buffer, nIndex, b_code.Length );
		nIndex += b_code.Length;
		
		Array.Copy(b_cksum,0, Buffer, nIndex, b_cksum.Length );
		nIndex += b_cksum.Length;
		
		Array.Copy(b_id,0, Buffer, nIndex, b_id.Length );
		nIndex += b_id.Length;
		
		Array.Copy(b_seq,0, Buffer, nIndex, b_seq.Length );
		nIndex += b_seq.Length;
		

		Array.Copy(packet.Data,0, Buffer, nIndex, PingData );
		nIndex += PingData;
	 

		// Header fields plus payload must fill the buffer exactly (1+1+2+2+2+32 = 40); any other
		// total returns SOCKET_ERROR.
		if (nIndex != PacketSize)
		{
			cbReturn = SOCKET_ERROR;
			return cbReturn;
		}

		cbReturn = nIndex;
		return cbReturn;
	}

	public static ushort checksum (UInt16 [] buffer, int size ) 
	{
		int cksum =0;
		int _i=0;
		for (; size > 0; size--)
		{
			cksum+=Convert.ToInt32(buffer[_i]);
			_i++;
		}

		// Folds carries into the low 16 bits, as the one's complement sum requires. For example
		// 0x1FFFE becomes 0x1 + 0xFFFE = 0xFFFF, and the next line adds any carry this fold
		// produces.
		cksum = (cksum >> 16) + (cksum & 0xffff);
		cksum += (cksum >> 16);
	
		// Only the low 16 bits of the inverted sum are kept.
		return (ushort) ~cksum;
	}
}
	public class IcmpPacket
	{ 
		public byte Type;
		public byte SubCode;
		public UInt16 CheckSum;
		public UInt16 Identifier;
		public UInt16 SequenceNumber;
		public byte[] Data;
	}
}
