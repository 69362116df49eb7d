using System;
using System.Configuration;
using System.IO;

namespace Zennotia.Common
{
    /// <summary>
    /// Logging and mail settings from the config file's appSettings; a missing key gives its
    /// default.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>SmtpClient timeout in milliseconds.</summary>
        public static int SMTPTimeout
        {
            get { return Int32.Parse(Read("SMTPTimeout", "100000")); }
        }

        /// <summary>Error log file name, a format string with DateTime.Now as {0}.</summary>
        public static string ErrorLog
        {
            get { return Read("ErrorLog", Path.Combine(Path.GetTempPath(), "ZennotiaErrorLog_{0:yyyyMMdd}.txt")); }
        }

        public static bool SaveErrorLogToDB
        {
            get { return Boolean.Parse(Read("SaveErrorLogToDB", "false")); }
        }

        public static bool EmailErrorLog
        {
            get { return Boolean.Parse(Read("EmailErrorLog", "false")); }
        }

        private static string Read(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
