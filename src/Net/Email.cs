/*
 * Builds an HTML error report from an exception and mails it over SMTP to one fixed recipient.
 * SendExceptionMail assembles the body from the assembly version, the OS description, the
 * exception text and the local time. It then hands the body to SendEmail, which builds the
 * message, optionally attaches a file and sends it. Any exception raised while building or sending
 * is caught and discarded in SendExceptionMail, so reporting never throws to its caller.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace Common.Net
{
    public class Email
    {
        static Email()
        { }
        //签名部分
        private static readonly string _SmtpServer = ConfigurationManager.AppSettings["SmtpServer"] ?? "smtp.163.com";
        /// <summary>
        /// Every report is sent to this address.
        /// </summary>
        private static readonly string _ReceiveName = "errors@mail.example";
        private static readonly string _SendName = "sender@mail.example";//邮箱的账号名
        private static readonly string _SendPwd = "YOUR_SMTP_PASSWORD";//邮箱的账号密码

        /// <summary>
        /// 发送异常邮件
        /// </summary>
        /// <param name="userEmail">用户邮箱</param>
        /// <param name="ex">异常</param>
        public static void SendExceptionMail(string userEmail, Exception ex)
        {
            try
            {
                StringBuilder msgBody = new StringBuilder();
                // Version? gives null when no version is set, and concatenating null adds empty
                // text, so the label line is still written.
                msgBody.Append("<b>[版本号]: </b> " + Assembly.GetExecutingAssembly().GetName().Version?.ToString() + "<br/>");
                msgBody.Append("<b>[用户昵称]:</b>未指定<br/>");
                msgBody.Append("<b>[操作系统]:</b>");
                string osVersion = Consts.GetOSVersion();
                msgBody.Append(osVersion + "<br/>");
                msgBody.Append("<b>[异常摘要]:</b>");
                msgBody.Append(ex.ToString() + "<br/>");
                msgBody.Append("<b>[异常信息]:</b>");
                msgBody.Append(ex.Message);
                msgBody.Append("<br/><b>[异常详情]:</b>");
                msgBody.Append(ex.StackTrace);
                msgBody.Append("<br/>");
                msgBody.Append(DateTime.Now);
                // A null userEmail also concatenates as empty text; no attachment path is passed,
                // so SendEmail skips the attachment block.
                SendEmail(_ReceiveName, "神贴本地版出现客户端异常,用户邮箱：" + userEmail + "", msgBody.ToString(), null);
            }
            catch (Exception)
            {
                //doNothing
            }
        }

        /// <summary>
        /// 发送邮件方法
        /// </summary>
        /// <param name="to">收件人</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="bodyString">邮件内容</param>
        /// <param name="attach">附件路径</param>
        private static void SendEmail(string to, string subject, string bodyString, string attach)
        {
            MailMessage msg = new MailMessage();
            msg.From = new MailAddress(_SendName.Trim());//发件人地址
            msg.To.Add(to.Trim());//收件人
            msg.Subject = subject;//邮件标题
            msg.SubjectEncoding = Encoding.UTF8;//邮件标题的编码
            msg.Body = bodyString; //邮件内容
            msg.IsBodyHtml = true;//邮件内容是否为Html格式
            msg.BodyEncoding = Encoding.UTF8;//邮件内容的编码

            //在这里添加附件
            if (attach != null)
            {
                // Attachment opens the file at this path right away, so a missing or locked file
                // throws before anything is sent.
                Attachment attachment = new Attachment(attach);//添加附件
                attachment.Name = Path.GetFileName(attach);
                attachment.NameEncoding = Encoding.UTF8;
                attachment.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;
                attachment.ContentDisposition.Inline = true;
                attachment.ContentDisposition.DispositionType = "attachment";
                msg.Attachments.Add(attachment);//添加附件
            }

            // The port comes from the system.net/mailSettings setting, else the client's default;
            // no SSL is set. Send is synchronous and blocks the calling thread.
            SmtpClient smtp = new SmtpClient
            {
                Host = _SmtpServer,//信任授权的发邮件服务器地址
                Credentials = new NetworkCredential(_SendName, _SendPwd) // 认证授权
            };
            // Disposing the message also disposes its attachments, releasing any attachment file;
            // disposing the client closes its server connection.
            using (msg)
            using (smtp)
            {
                // Send throws SmtpException on a server or authentication failure; when called
                // from SendExceptionMail, that exception is swallowed.
                smtp.Send(msg);
            }
        }
    }
}
