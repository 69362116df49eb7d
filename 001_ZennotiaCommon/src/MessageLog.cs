/*
 * Logs messages and exceptions for the application. Every entry is appended to a text file;
 * depending on settings read once in the static constructor, it is also passed to a replaceable
 * database delegate and sent by mail. The LogMessage and LogException overloads fill in the
 * machine and application names and funnel into the six-argument LogMessage, which does the actual
 * writing. LogHttpContext and LogWebServerExecption turn the request and session of a web call
 * into message text before logging it. Results are the text-file or database result, with -1 for
 * failure.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Windows.Forms;
using System.IO;
using Zennotia.Common.Properties;
using System.Web.UI;


namespace Zennotia.Common
{
    /// <summary>
    /// Support various message logging method. A delegate function LogDB must be 
    /// explicitly assigned to MessageLog class before calling. LogToDB is a strong
    /// type function pointer, it will deal with other 4 ways of message logging
    /// automatically.
    /// </summary>
    public class MessageLog
    {
      /// <summary>
      /// Null until a caller assigns a delegate; while it is null, the getter substitutes
      /// DefaultLogToDB.
      /// </summary>
      private static LogDelegate logToDB = null;

      public static LogDelegate LogToDB
      {
      get
        {
        // A new delegate is created on each read while unset; invoking it throws
        // NotImplementedException, which LogMessage catches and turns into -1.
        if(logToDB == null) return new LogDelegate(DefaultLogToDB);
        else return logToDB;
      }
      set{logToDB = value;}
    }

      /// <summary>
      /// The signature a database writer must match; its int return becomes the result of
      /// LogMessage when saving to the database is enabled.
      /// </summary>
      public delegate int LogDelegate(string sourceComputer, string sourceApplication, 
          LogEntryType type, LogEntryPriority priority, string message, byte[] data);

      private static string computerName;
      private static string applicationName;
      
      /// <summary>
      /// Copied from AppSettings in the static constructor, so later changes to the settings are
      /// not seen by this class.
      /// </summary>
      private static bool saveToDB;
      private static bool sendEmail;
      /// <summary>
      /// Used as a String.Format pattern, with the current local time as argument {0}.
      /// </summary>
      private static string errorLogFileName;

      /// <summary>
      /// Application specified error logging. LogToDB delegate must be assigned
      /// before calling this function.
      /// </summary>
      public static int LogException(Exception e)
      {
          // Defaults to developer interest and urgent priority.
          return LogException(e, LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Urgent);     
      }

      /// <summary>
      /// Application specified error logging. LogToDB delegate must be
      /// assigned before calling this function.
      /// </summary>
      public static int LogException(Exception e, LogEntryType type, LogEntryPriority priority)
      {
          // Uses the machine and application names captured in the static constructor.
          return LogException(e, computerName, applicationName, type, priority);
      }

      /// <summary>
      /// Application specified error logging. LogToDB delegate must be
      /// assigned before calling this function.
      /// </summary>
      public static int LogException(Exception e, string computerName, string applicationName, LogEntryType type, LogEntryPriority priority)
      {
          // Exception.ToString includes the type, message, stack trace and inner exceptions.
          string message = "Exception:\r\n" + e.ToString();

          SqlException sqlError = e as SqlException;
          // A SqlException adds one block per SqlError with server, procedure, line, severity,
          // number and state, details that ToString alone does not list.
          if (sqlError != null)
          {
              message += "\r\nMore information for SqlException:\n";
              foreach (SqlError err in sqlError.Errors)
              {
                  message = message
                      + "-----------------\r\n"
                      + "Server: " + err.Server + "\r\n"
                      + "Source: " + err.Source + "\r\n"
                      + "Procedure: " + err.Procedure + "\r\n"
                      + "Line Number: " + err.LineNumber + "\r\n"
                      + "Severity Level: " + err.Class + "\r\n"
                      + "Error Number: " + err.Number + "\r\n"
                      + "State: " + err.State + "\r\n"
                      + "Error Message: " + err.Message + "\r\n";
              }
          }

          // Exception entries carry no binary data.
          return LogMessage(computerName, applicationName, type, priority, message, null);
      }


      /// <summary>
      /// Save error log of the current HttpContext
      /// </summary>
      public static int LogHttpContext(HttpContext context, LogEntryType type, LogEntryPriority priority, int refID)
      {
          // Get the log message to inform the Admin
          StringBuilder messageBuilder = new StringBuilder();
          // refID heads the text so this entry can be matched to an earlier one;
          // LogWebServerExecption passes the result of its first log call here.
          messageBuilder.Append("Reference ID: \t");
          messageBuilder.Append(refID.ToString());
          messageBuilder.Append("\n");

          if (context != null)
          {
              messageBuilder.Append("Current HttpContext:\n");

              HttpRequest request = context.Request;
              if (request != null)
              {
                  messageBuilder.Append("\n");

                  messageBuilder.Append("Request URL:\t");
                  messageBuilder.Append(request.RawUrl);
                  messageBuilder.Append("\n");

                  messageBuilder.Append("Request Type:\t");
                  messageBuilder.Append(request.RequestType);
                  messageBuilder.Append("\n");

                  messageBuilder.Append("URL Referer:\t");
                  messageBuilder.Append(request.UrlReferrer);
                  messageBuilder.Append("\n");

                  messageBuilder.Append("Client Address:\t");
                  messageBuilder.Append(request.UserHostAddress);
                  messageBuilder.Append("\n");

                  messageBuilder.Append("Client Name:\t");
                  messageBuilder.Append(request.UserHostName);
                  messageBuilder.Append("\n");

                  messageBuilder.Append("Request.Parameters\n");
                  if (request.Params != null)
                  {
                      foreach (string key in request.Params.AllKeys)
                      {
                          messageBuilder.Append("\t");
                          messageBuilder.Append(key);
                          messageBuilder.Append(":\t");
                          messageBuilder.Append(request.Params[key]);
                          messageBuilder.Append("\n");
                      }
                      messageBuilder.Append("\n");
                  }

                  // The body is read only when the stream can seek, because it is rewound to the
                  // start. Bodies declared larger than 100000 bytes are skipped.
                  if (request.ContentEncoding != null && request.InputStream.CanSeek && request.InputStream.CanRead)
                  {
                      if (request.ContentLength > 100000)
                      {
                          messageBuilder.Append("Request Content too long. Not logged.");
                      }
                      else
                      {
                          messageBuilder.Append("Request Content\n");
                          Encoding byteEncoder = request.ContentEncoding;

                          // Rewinds so the whole body is read, wherever earlier handling left the
                          // stream position.
                          request.InputStream.Seek(0, SeekOrigin.Begin);
                          string rawInput;
                          StreamReader reader = new StreamReader(request.InputStream, byteEncoder);
                          rawInput = reader.ReadToEnd();

                          messageBuilder.Append(rawInput);
                          messageBuilder.Append("\n");
                      }
                  }
              }

              // Session is null when the request has no session state; each value is appended
              // through its ToString.
              if (context.Session != null && context.Session.Keys != null)
              {
                  messageBuilder.Append("context.Session\n");
                  foreach (string key in context.Session.Keys)
                  {
                      messageBuilder.Append("\t");
                      messageBuilder.Append(key);
                      messageBuilder.Append(":\t");
                      messageBuilder.Append(context.Session[key]);
                      messageBuilder.Append("\n");
                  }
              }
          }
          // Logged with the default machine and application names and no data.
          return LogMessage(messageBuilder.ToString(), type, priority);
      }

      /// <summary>
      /// Application specified message logging, LogToDB must be explicity assigned before calling
      /// this function.
      /// </summary>
      public static int LogMessage(string message, LogEntryType type, LogEntryPriority priority)
      {
          return LogMessage(computerName, applicationName, type, priority, message, null);
      }

      /// <summary>
      /// Application specified message logging, LogToDB must be explicity assigned before calling
      /// this function.
      /// </summary>
      public static int LogMessage(string message, LogEntryType type, LogEntryPriority priority, byte[] data)
      {
          return LogMessage(computerName, applicationName, type, priority, message, data);
      }

      /// <summary>
      /// Application specific message logging, LogToDB must be assigned before calling
      /// this function.
      /// </summary>
      public static int LogMessage(string message, LogEntryType type, LogEntryPriority priority, string sourceApplication)
      {
          // An empty name falls back to the default application name; a null name throws on
          // .Length.
          if(sourceApplication.Length == 0)
              sourceApplication = applicationName;

          return LogMessage(computerName, sourceApplication, type, priority, message, null);
      }

      /// <summary>
      /// Application specified message logging, LogToDB must be explicity assigned before calling
      /// this function.
      /// </summary>
      public static int LogWebServerExecption(HttpContext context, Exception currentError)
      {
          int result;
          if (currentError != null)
          {
              result = MessageLog.LogException(currentError, MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.High);
          }
          else
          {
              result = MessageLog.LogMessage("Exception context not available.", MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.High);
          }
          // Logs the context as a second entry whose reference ID is the first call's result, and
          // returns the second call's result.
          result = MessageLog.LogHttpContext(context, MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.High, result);

          return result;
      }

      /// <summary>
      /// Ambient message logging, LogToDB must be explicity assigned before calling
      /// this function.
      /// </summary>
      public static int LogMessage(string message)
      {
          // Defaults to administrator interest and high priority.
          return MessageLog.LogMessage(message, LogEntryType.AdministratorInterest, LogEntryPriority.High);
      }

      /// <summary>
      /// General message logging, 1. log to text file; applies email; 2. write to database.
      /// LogToDB must be explicitly assigned before calling this function.
      /// </summary>
      public static int LogMessage(string computerName, string applicationName, LogEntryType type, LogEntryPriority priority, string message, byte[] data)
      {
          try
          {
              int result = 0;
              {
                  // The text file is always written first; its 0 or -1 becomes the result unless
                  // the database step replaces it.
                  result = LogMessageToTextFile(computerName, applicationName, type, priority, message);
              }

              if(saveToDB)
              {
                  try
                  {
                      // Replaces the text-file result. A throwing delegate, including the default
                      // one, is recorded in the text file and yields -1.
                      result = MessageLog.LogToDB(computerName, applicationName, type, priority, message, data);
                  }
                  catch (Exception e)
                  {
                      LogMessageToTextFile(computerName, applicationName, LogEntryType.AdministratorInterest, LogEntryPriority.High, e.ToString());
                      result = -1;
                  }
              }

              if(sendEmail)
              {
                  try
                  {
                      string emailMessage = "Local time: " + DateTime.Now.ToString() + "\r\n"
                          + "UTC time: " + DateTime.UtcNow.ToString() + "\r\n"
                          + "Application Name: " + applicationName + "\r\n"
                          + "Computer Name: " + computerName + "\r\n"
                          + "Log Type: " + type.ToString() + "\r\n"
                          + "Log Priority: " + priority.ToString() + "\r\n"
                          + "Error Message:\r\n" + message + "\r\n";

                      // logError is false because SendEmail would otherwise call LogException,
                      // which comes back here and could try to send mail again on every failure.
                      EmailMessage.SendEmail("logadmin@mailhost.example", "logadmin@mailhost.example",
                          "Error Log at MyLocator Server", emailMessage, false);
                  }
                  catch (Exception e)
                  {
                      // A mail failure is recorded only in the text file and does not change the
                      // result.
                      LogMessageToTextFile(computerName, applicationName, LogEntryType.AdministratorInterest, LogEntryPriority.High, e.ToString());
                  }
              }

              return result;
          }
          catch
          {
              // Catches anything the inner steps did not, so this overload returns -1 instead of
              // throwing.
              return -1;
          }
      }

      public enum LogEntryType
      {
          /*0*/ //Stores entries that will be viewed by DBA to resolve database problems.
          DeveloperInterest,

          /*1*/ //Stores entries that will be viewed by the administrator of the host.
          AdministratorInterest
      };

      public enum LogEntryPriority
      {
          /*0*/ //Information
          Information,

          /*1*/ //Low priority
          Low,

          /*2*/ //Medium priority.
          Medium,

          /*3*/ //High priority.
          High,

          /*4*/ //Urgent priority.
          Urgent
      };

      #region Private Methods

      /// <summary>
      /// log message to a common text file
      /// </summary>
      private static int LogMessageToTextFile(string computerName, string applicationName, LogEntryType type, LogEntryPriority priority, string message)
      {
          try
          {
              string newMessage = "----------------------------\r\n"
                  +"Local time: " + DateTime.Now.ToString() + "\r\n"
                  +"UTC time: " + DateTime.UtcNow.ToString() + "\r\n"
                  + "Application Name: " + applicationName + "\r\n"
                  + "Computer Name: " + computerName + "\r\n"
                  + "Log Type: " + type.ToString() + "\r\n"
                  + "Log Priority: " + priority.ToString() + "\r\n"
                  + "Error Message:\r\n" + message + "\r\n";

              // Example: a pattern such as log{0:yyyyMMdd}.txt yields one file per local day;
              // AppendText creates the file if it is missing.
              string filename = String.Format(errorLogFileName, DateTime.Now);              
              using (StreamWriter writer = File.AppendText(filename))
              {
                  writer.Write(newMessage);
              }

              return 0;
          }
          catch
          {
              // Any failure, including a null or invalid pattern, yields -1 without throwing.
              return -1;
          }
      }

      #endregion

      private static int DefaultLogToDB(string computerName, string applicationName, 
          LogEntryType type, LogEntryPriority priority, string message, byte[] data)
      {
          // Returned by the LogToDB getter while no delegate is assigned; it always throws.
          throw new NotImplementedException("Log to database is not implemented for this application.");
      }


      /// <summary>
      /// Runs once, before the first use of any static member, so the names and the three settings
      /// stay fixed for the life of the AppDomain.
      /// </summary>
      static MessageLog()
      {
          computerName = SystemInformation.ComputerName;
          applicationName = AppDomain.CurrentDomain.FriendlyName;

          errorLogFileName = AppSettings.ErrorLog;
          saveToDB = AppSettings.SaveErrorLogToDB;
          sendEmail = AppSettings.EmailErrorLog;
      }
    }
}
