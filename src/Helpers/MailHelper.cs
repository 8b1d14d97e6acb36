using System;
using System.Net.Mail;
using System.Threading.Tasks;

namespace LANRENEX.Helpers
{
    public class MailHelper
    {
        /// <summary>
        /// Sends the message on a background task through the SMTP server of the mailSettings in
        /// Web.config. The site name is the sender's display name.
        /// </summary>
        public static Task QueueSendMail(string site, string to, string from, string subject, string body)
        {
            var message = new MailMessage(new MailAddress(from, site), new MailAddress(to))
            {
                Subject = subject,
                Body = body
            };

            return Task.Run(() =>
            {
                using (var client = new SmtpClient())
                {
                    try
                    {
                        client.Send(message);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError("Mail to {0} failed: {1}", to, ex.Message);
                    }
                }
            });
        }
    }
}
