/*
 * Checks one URL with a single GET and a ten-second timeout, writing the verdict to status and the
 * reason to msg. Get_http never throws, so callers read those two fields after each call.
 */
using System;
using System.Net;

namespace Spy
{
	/// <summary>
	/// 网站监控：访问一个网址，记录是否正常和原因。
	/// </summary>
	public class class_web
	{
		public string url;		// 网址
		public string status;	// 状态（"正常"或"错误"）
		public string msg;		// 说明（HTTP状态描述或错误信息）

		//构造函数
		public class_web()
		{
			url = "";
			status = "";
			msg = "";
		}

		//访问网址，结果放在status和msg中
		public void Get_http()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "GET";
				request.Timeout = 10000;	// 10秒超时
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					int code = (int)response.StatusCode;
					// Codes 200 to 399 count as up; any other code that arrives here is reported
					// with its number in front, e.g. "503 Service Unavailable".
					if (code >= 200 && code < 400)
					{
						status = "正常";
						msg = response.StatusDescription;
					}
					else
					{
						status = "错误";
						msg = code + " " + response.StatusDescription;
					}
				}
			}
			catch (WebException ex)
			{
				// 4xx、5xx也以WebException的形式返回，需释放其中的响应
				if (ex.Response != null)
				{
					ex.Response.Close();
				}
				status = "错误";
				msg = ex.Message;
			}
			catch (Exception ex)
			{
				status = "错误";
				msg = ex.Message;
			}
		}
	}
}
