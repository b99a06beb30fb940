/*
 * Starts a local SMTP capture server on the port that App.config names, sends one exception mail
 * and checks what arrived.
 */
using System;
using System.IO;
using System.Text;
using Common.Net;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace Common.Tests
{
    public class EmailTests
    {
        [Fact]
        public void ExceptionMailReachesTheConfiguredServer()
        {
            // App.config points SmtpServer at 127.0.0.1 and the port at 2526.
            using (var server = SimpleSmtpServer.Start(2526))
            {
                Email.SendExceptionMail("user@mail.example", new InvalidOperationException("drawing failed"));

                // Exactly one mail must arrive. Its subject must carry the address and its HTML
                // body the exception message.
                Assert.Equal(1, server.ReceivedEmailCount);
                var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(server.ReceivedEmail[0].Data)));
                Assert.Contains("user@mail.example", mail.Subject);
                Assert.Contains("drawing failed", mail.HtmlBody);
            }
        }
    }
}
