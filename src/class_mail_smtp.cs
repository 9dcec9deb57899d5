/*
 * Sends one mail message over SMTP using the public fields. SendMail splits an optional port off
 * Server, builds a UTF-8 message, and attaches credentials only when Esmtp is 1. Every failure
 * becomes a returned error text and an ErrLog line rather than an exception, so an empty return
 * means the send succeeded.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Spy
{
	/// <summary>
	/// 通过SMTP发送一封邮件。Server可写成"主机"或"主机:端口"（缺省端口25），
	/// Esmtp为1时用UserName和Password登录。
	/// </summary>
	public class class_mail_smtp
	{
		public string Server;	// SMTP服务器
		public string UserName;	// 用户帐号
		public string Password;	// 密码
		public string From;		// 发件人地址
		public string To;		// 收件人地址
		public string Subject;	// 标题
		public string Body;		// 正文
		public int Esmtp;		// 是否采用ESMTP（需要登录）

		//构造函数
		public class_mail_smtp()
		{
			Server = "";
			UserName = "";
			Password = "";
			From = "";
			To = "";
			Subject = "";
			Body = "";
			Esmtp = 0;
		}

		//发送邮件，成功返回空串，否则返回错误信息（在线程中调用，不抛出异常）
		public string SendMail()
		{
			try
			{
				string host = Server.Trim();
				int port = 25;
				int pos = host.LastIndexOf(':');
				// Because LastIndexOf is used and pos must be above 0, "host:587" gives host
				// "host" and port 587, while ":587" or "host:abc" keep the whole text as the host.
				if (pos > 0 && int.TryParse(host.Substring(pos + 1), out port))
				{
					host = host.Substring(0, pos);
				}
				else
				{
					// A failed TryParse leaves port at 0, so 25 has to be set again here.
					port = 25;
				}
				using (MailMessage message = new MailMessage(From, To, Subject, Body))
				using (SmtpClient client = new SmtpClient(host, port))
				{
					message.SubjectEncoding = Encoding.UTF8;
					message.BodyEncoding = Encoding.UTF8;
					if (Esmtp == 1)
					{
						client.Credentials = new NetworkCredential(UserName, Password);
					}
					client.Send(message);
				}
			}
			catch (Exception ex)
			{
				string err = ex.Message;
				if (ex.InnerException != null)
				{
					// The inner message is appended so that a wrapped cause still reaches the
					// caller and the log.
					err = err + " " + ex.InnerException.Message;
				}
				try
				{
					new ErrLog().WriteLog("错误：(邮件发送)，发送到" + To + "的邮件失败，原因：" + err);
				}
				catch (Exception)
				{
					// 日志写不成也不能让发送线程出错
				}
				return err;
			}
			return "";
		}
	}
}
