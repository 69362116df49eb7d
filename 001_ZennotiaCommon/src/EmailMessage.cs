using System;
using System.Net.Mail;

namespace Zennotia.Common
{
    /// <summary>
    /// Supports sending of email messages using SmtpClient class in Framework 2.0.
    /// The SMTP server name used in this class was defined as: 
    /// smtpclient's new configuration element in 2.0
    ///  <system.net>
    /// <mailSettings>
    /// <smtp from="somebody@contoso.com">
    /// <network host="mysmtpserver" port="25" />
    /// </smtp>
    /// </mailSettings>
    /// </system.net>
    /// </summary>
    public class EmailMessage
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EmailMessage()
        {
        }

        /// <summary>
        /// A simple shared routine to send email. Message object will be created in this routine.
        /// </summary>
        public static void SendEmail(string from, string to, string subject, string body)
        {
            // Failures are logged before being rethrown.
            SendEmail(from, to, subject, body, true);
        }

        /// <summary>
        /// A simple shared routine to send email. Message object will be created in this routine.
        /// </summary>
        /// <param name="logError">Apply system log if error</param>
        public static void SendEmail(string from, string to, string subject, string body, bool logError)
        {
            try
            {
                using (MailMessage message = new MailMessage(from, to, subject, body))
                {
                    SmtpClient sender = new SmtpClient();
                    // SmtpClient.Timeout is in milliseconds. Host, port and sender defaults come
                    // from the system.net mailSettings section of the config file.
                    sender.Timeout = AppSettings.SMTPTimeout;
                    sender.Send(message);
                }
            }
            catch (Exception error)
            {
                // The exception is always rethrown; logError only decides whether it is logged
                // first. MessageLog passes false so that a failed log email does not re-enter
                // logging.
                if (logError) MessageLog.LogException(error);

                throw;
            }
        }
    }
}
