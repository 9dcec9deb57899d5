/*
 * Declares the native entry points of AscendSMS.dll as static P/Invoke methods so the SendSms
 * wrapper can drive a GSM module on a numbered COM port. Most calls return an int status code,
 * while the char* readers need a buffer that the caller pins and the library writes into.
 */
using System.Runtime.InteropServices;

public class AscendSMS
{
	#region 导出外部函数

	[DllImport("AscendSMS.dll",EntryPoint="OpenComm")]
	public static extern int OpenComm(int x);   // x = 1,表示 COM1 
	/// <summary>
	/// Windows matches DLL names case-insensitively, so "AscendSMS.Dll" loads the same library as
	/// the OpenComm declaration above.
	/// </summary>
	[DllImport("AscendSMS.Dll",EntryPoint="CloseComm")]
	public static extern int CloseComm(int x);   // x = 1，表示关闭 COM 1
	[DllImport("AscendSMS.Dll",EntryPoint="SendMsg")]
	public static extern int SendMsg(int ComIndex,string Msg,string Mobile,int Msg_Index,bool Chinese);
	[DllImport("AscendSMS.Dll",EntryPoint="GetSCA")]
	public static extern unsafe bool GetSCA(int ComIndex,char* SCA);
	[DllImport("AscendSMS.Dll",EntryPoint="GetNewMsg")]
	public static extern unsafe bool GetNewMsg(int ComIndex, char *NewMsg);
	[DllImport("AscendSMS.Dll",EntryPoint="GetUnSendCount")]
	public static extern int GetUnSendCount(int ComIndex); 
	[DllImport("AscendSMS.Dll",EntryPoint="SetSCA")]
	public static extern bool SetSCA(int ComIndex,string SCA);
	[DllImport("AscendSMS.Dll",EntryPoint="GetFailedMsg")]
	public static extern unsafe bool GetFailedMsg(int ComIndex, char *Msg);
	[DllImport("AscendSMS.Dll",EntryPoint="GetNextSendMsg")]
	public static extern unsafe bool GetNextSendMsg(int ComIndex, char *Msg,bool DeleteAfterRead);
	[DllImport("AscendSMS.Dll",EntryPoint="ForceCloseComm")]
	public static extern int ForceCloseComm(int ComIndex);
	[DllImport("AscendSMS.Dll",EntryPoint="GetSerialNo")]
	public static extern unsafe bool GetSerialNo(int ComIndex,char* SerialNo);

	#endregion

}
