/*
 * Appends timestamped lines to ErrorInfo.txt in the application's startup folder.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Spy
{
	public class ErrLog
	{
		public string  LogFile; //Log文件
		public ErrLog()
		{
			LogFile = "\\ErrorInfo.txt";
		}

		//写日志文件
		public void  WriteLog(string strInfo)
		{
			// Opening with OpenOrCreate and then closing creates the file if it is absent, so
			// AppendText adds one line to it.
			FileStream fs = new FileStream(Application.StartupPath + LogFile,FileMode.OpenOrCreate);
			fs.Close();
			using (StreamWriter w = File.AppendText(Application.StartupPath + LogFile))
			{
				w.WriteLine(DateTime.Now.ToLongDateString()+" "+DateTime.Now.ToLongTimeString()+" "+ strInfo);
			}
		}
	}
}
