/*
 * Tests for MessageLog and EmailMessage, run against SmtpListener and the LogToDB hook. Each test
 * sets the static LogToDB delegate itself, logs text tagged with a fresh GUID marker, and looks
 * for that marker in the error log file, the text handed to the database and the received mail.
 * The marker keeps entries from other tests or runs from matching. Putting these classes in the
 * "smtp" collection keeps them from running at the same time, since every SmtpListener binds the
 * same port.
 */
using System;
using System.IO;
using System.Web;
using Xunit;
using Zennotia.Common;

namespace Zennotia.Tests.Common
{
    /// <summary>
    /// The tests' App.config turns on database and email logging and points mail at SmtpListener.
    /// </summary>
    [Collection("smtp")]
    public class MessageLogTests
    {
        private static string LogText()
        {
            // The error log path is a format string filled with the current time, so this reads
            // the file named for the moment of the call.
            return File.ReadAllText(String.Format(AppSettings.ErrorLog, DateTime.Now));
        }

        [Fact]
        public void MessagesAndExceptionsGoToTheFileTheDatabaseAndByEmail()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                string stored = null;
                // The delegate remembers the last message handed to the database and returns 77,
                // which LogMessage and LogException pass back as their result.
                MessageLog.LogToDB = (computer, app, type, priority, message, data) => { stored = message; return 77; };
                string marker = Guid.NewGuid().ToString();

                Assert.Equal(77, MessageLog.LogMessage("message " + marker));
                Assert.Equal("message " + marker, stored);
                Assert.Equal(77, MessageLog.LogException(new InvalidOperationException("boom " + marker)));
                Assert.Contains("InvalidOperationException: boom " + marker, stored);

                string log = LogText();
                // Called with no type or priority, LogMessage records High priority; LogException
                // records DeveloperInterest and Urgent.
                Assert.Contains("Log Priority: High\r\nError Message:\r\nmessage " + marker, log);
                Assert.Contains("Log Type: DeveloperInterest\r\nLog Priority: Urgent\r\nError Message:\r\nException:\r\nSystem.InvalidOperationException: boom " + marker, log);
                // Each of the two logged entries also reaches the listener as one mail.
                Assert.Equal(2, smtp.Messages.FindAll(m => m.Contains(marker)).Count);
            }
        }

        [Fact]
        public void AFailingDatabaseGivesMinusOneAndIsLogged()
        {
            // With no delegate, logging to the database fails: the call returns -1 and the failure
            // itself is written to the file log.
            MessageLog.LogToDB = null;
            string marker = Guid.NewGuid().ToString();
            Assert.Equal(-1, MessageLog.LogMessage(marker, MessageLog.LogEntryType.AdministratorInterest, MessageLog.LogEntryPriority.Low));
            Assert.Contains("Log to database is not implemented for this application.", LogText());
        }

        [Fact]
        public void HttpContextUrlAndParametersAreLogged()
        {
            // Runs in its own domain: creating an HttpContext switches the domain's configuration
            // to web.config, which would hide App.config's mail settings from the other tests.
            AppDomain domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The callback runs in the other domain, so its results come back only through
                // that domain's data slots, read before it is unloaded.
                domain.DoCallBack(LogHttpContextInThisDomain);
                Assert.Equal(5, domain.GetData("result"));
                string stored = (string)domain.GetData("contextStored");
                Assert.StartsWith("Reference ID: \t31\nCurrent HttpContext:\n", stored);
                Assert.Contains("Request URL:\t/page.aspx?unit=VM510&rev=10589\n", stored);
                Assert.Contains("\tunit:\tVM510\n\trev:\t10589\n", stored);

                // LogWebServerExecption logs the context it is given, not HttpContext.Current.
                Assert.False((bool)domain.GetData("currentSet"));
                string webStored = (string)domain.GetData("stored");
                // Reference ID 5 matches the value the delegate returns, while the LogHttpContext
                // entry above carried the 31 it was passed.
                Assert.StartsWith("Reference ID: \t5\nCurrent HttpContext:\n", webStored);
                Assert.Contains("Request URL:\t/page.aspx?unit=VM510&rev=10589\n", webStored);
            }
            finally
            {
                // Unloading in finally discards the web configuration even when an assertion
                // fails.
                AppDomain.Unload(domain);
            }
        }

        private static void LogHttpContextInThisDomain()
        {
            MessageLog.LogToDB = (computer, app, type, priority, message, data) => { AppDomain.CurrentDomain.SetData("stored", message); return 5; };
            HttpContext context = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", "/tmp", "page.aspx", "unit=VM510&rev=10589", new StringWriter()));
            AppDomain.CurrentDomain.SetData("result", MessageLog.LogHttpContext(context, MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.High, 31));
            // The next logging call overwrites "stored", so the LogHttpContext entry is copied
            // aside first.
            AppDomain.CurrentDomain.SetData("contextStored", AppDomain.CurrentDomain.GetData("stored"));
            AppDomain.CurrentDomain.SetData("currentSet", HttpContext.Current != null);
            MessageLog.LogWebServerExecption(context, new InvalidOperationException("page failed"));
        }
    }

    [Collection("smtp")]
    public class EmailMessageTests
    {
        [Fact]
        public void SendEmailDeliversOneMessage()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                EmailMessage.SendEmail("unit@localhost", "admin@localhost", "Firmware", "VM-510 updated");
                Assert.Single(smtp.Messages);
                // The subject header is part of the DATA text the listener keeps.
                Assert.Contains("Subject: Firmware", smtp.Messages[0]);
                Assert.Contains("VM-510 updated", smtp.Messages[0]);
            }
        }
    }
}
