/*
 * Wraps the AscendSMS native calls for the rest of the program, passing each raw status code back
 * through out iRet and turning known codes into a Chinese message string; a code without a case
 * yields an empty string. The buffer-reading calls share one path: ReadString pins a 200-byte
 * array and lets the native function fill it through a ReadBuffer delegate, and GetString then
 * decodes the bytes up to the first zero.
 */
using System;
using System.Diagnostics;

namespace Spy
{
	public class SendSms
	{
		private Process ProcessErrFile=new Process();

		public SendSms()
		{
		}
		public string OpenComm(int ComIndex,out int iRet)
		{
			string StrRet="";
			iRet =AscendSMS.OpenComm(ComIndex);
			switch(iRet)
			{
				case 0:  //成功
					StrRet="打开成功";
					return  StrRet;
				case -5:
					StrRet="模块注册失败";
					return  StrRet;  
				case -6:
					StrRet="打开COM端口失败";
					return  StrRet;    
				case -9:
					StrRet="未检测到GSM模块";
					return  StrRet;
				case -10:
					StrRet="设置模块参数失败";
					return  StrRet;
				case -11:
					StrRet="保存模块参数失败";
					return  StrRet;
			}
			return StrRet;
		}
		public string CloseComm(int ComIndex,out int iRet)    //关闭端口
		{
			string StrRet="";
			iRet =AscendSMS.CloseComm(ComIndex);
			switch(iRet)
			{
				case 0:  //成功
					StrRet="成功";
					break;
				case -1:
					StrRet="发送队列中还有未发消息待发";
					break;  
				case -7:
					StrRet="关闭COM端口失败";
					break;    
				case -8:
					StrRet="模块未打开";
					break;
			}
			return StrRet;
		}

		public string ForceCloseComm(int ComIndex,out int iRet)  //强制关闭端口
		{
			string MessageString="";
			
			iRet =AscendSMS.ForceCloseComm(ComIndex);
			switch(iRet)
			{
				case 0:    //成功
					MessageString="成功";
					break; 
				case -7:
					MessageString="关闭COM端口失败";
					break;    
				case -8:
					MessageString="模块未打开";
					break;
			}
			return MessageString;
		}


		public string SendMsg(int ComIndex,string Msg,string Mobile,int Msg_Index,bool Chinese,out int iRet)   //发送SMS并返回结果
		{
			string MessageString="";

			iRet =AscendSMS.SendMsg( ComIndex,  Msg,  Mobile,  Msg_Index, Chinese);
			switch(iRet)
			{
				case 0:   //成功
					MessageString="消息成功插入发送队列";
					break; 
				case -2:
					MessageString="消息长度超过最大长度";
					break;    
				case -3:
					MessageString="手机号码不正确";
					break;
				case -4:
					MessageString="发送队列已满";
					break;  
				case -8:
					MessageString="模块未打开";
					break;  
    
			}
			return MessageString;
		}



		public bool SetSCA(int ComIndex,string SCA)
		{
			return AscendSMS.SetSCA(ComIndex,SCA);
		}

		/// <summary>
		/// Copies bytes until the first zero or until iRun bytes, then decodes only those with the
		/// system ANSI code page. Example: bytes 'A','B',0 give i=2 and the string "AB"; with no
		/// zero in 200 bytes, all 200 are decoded.
		/// </summary>
		private unsafe string GetString(byte *pByte,int iRun)
		{
			string StrRet="";
			byte[] ByteA=new Byte[iRun];
			int  i;
			for(i=0;i<iRun;i++)
			{
				if(pByte[i]==0)
				{
					break;
				}
				ByteA[i]=pByte[i];
			}
			StrRet=System.Text.Encoding.Default.GetString(ByteA,0,i);
			return StrRet;
		}

		/// <summary>
		/// Matches the GetSCA, GetNewMsg and GetFailedMsg externs, so each of them can be passed to
		/// ReadString as a method group.
		/// </summary>
		private unsafe delegate bool ReadBuffer(int ComIndex,char* Buffer);

		/// <summary>
		/// Lets the driver fill a 200-byte buffer and hands back its text through GetString.
		/// </summary>
		private unsafe bool ReadString(ReadBuffer Read,int ComIndex,out string StrRet)
		{
			bool bRet;
			byte[] ByteA=new Byte[200];
			// fixed keeps the array from moving while native code writes to it, and because a new
			// array starts zero-filled, a call that writes nothing decodes to an empty string.
			fixed(byte* pByte=ByteA)
			{
				bRet=Read(ComIndex,(char*)pByte);
				// Decoded whether or not the call succeeded, so StrRet is always assigned; check
				// bRet before using it.
				StrRet=GetString(pByte,200);
			}
			return bRet;
		}

		public unsafe bool GetSCA(int ComIndex,out string SCA)    //得到短信中心号
		{
			return ReadString(AscendSMS.GetSCA,ComIndex,out SCA);
		}

		public unsafe bool GetNewMsg(int ComIndex,out string NewMsg)    //读新短信：手机号|时间|内容
		{
			return ReadString(AscendSMS.GetNewMsg,ComIndex,out NewMsg);
		}

		public unsafe bool GetFailedMsg(int ComIndex,out string Msg)    //读发送失败的短信：序号|手机号|内容
		{
			return ReadString(AscendSMS.GetFailedMsg,ComIndex,out Msg);
		}

        public int GetUnSendCount(int ComIndex)
        {
            return  AscendSMS.GetUnSendCount(ComIndex);
        }
		

	}
}
