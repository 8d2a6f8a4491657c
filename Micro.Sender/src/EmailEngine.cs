/*
 * Sends e-mail through SMTP using settings from appSettings. The constructor loads the host, port,
 * credentials, SSL flag and sender once. The Bcc and log-location switches are read from
 * configuration each time they are used. Send takes one or many requests, may write each one to a
 * JSON file, and then hands it to SendAsyncSmtpEmail. That method builds a MailMessage and starts
 * a non-blocking send on a new SmtpClient. Results arrive later in Client_SendComplete, so the
 * Response from Send only says every message was queued, not delivered.
 */
using Micro.Common.Log;
using Micro.Common.Model;
using Micro.Sender.Request;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using Newtonsoft.Json;

namespace Micro.Sender
{
    public class EmailEngine
    {
        string SMTP_Host = "";
        int SMTP_Port = 25;
        string SMTP_UserName = "";
        string SMTP_Password = "";
        int GrabFailedCount = 3;
        int MaxGrabCount = 10;
        string SMTP_From = "";
        /// <summary>
        /// Defaults to false; the constructor sets it only from a value bool.TryParse accepts, so
        /// "true" turns SSL on but "1" leaves it off.
        /// </summary>
        bool SMTP_EnableSSL;
        string defaultEmailToBcc = "";
        /// <summary>
        /// Records errors met while building or finishing a send; these never reach the caller's
        /// Response.
        /// </summary>
        ILogEngine logEngine = new LogEngine();
        public bool AuthDebug
        {
            get
            {
                // Defaults to true when the AuthDebug key is absent; any present value other than
                // "1" gives false.
                var result = true;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("AuthDebug")).Count() > 0)
                {
                    result = ConfigurationManager.AppSettings["AuthDebug"] == "1";
                }
                return result;
            }
        }
        public bool EnableEmailToBcc
        {
            get
            {
                // Unlike SMTP_EnableSSL, this switch is on only for the exact string "1", and a
                // missing key means off.
                var result = false;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("EnableEmailToBcc")).Count() > 0)
                {
                    result = ConfigurationManager.AppSettings["EnableEmailToBcc"] == "1";
                }
                return result;
            }
        }
        /// <summary>
        /// Folder for the per-message JSON copies; it is null when the key is absent, which turns
        /// that logging off in Send.
        /// </summary>
        string EmailLogLocation
        {
            get
            {
                string result = null;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("EmailLogLocation")).Count() > 0)
                {
                    result = ConfigurationManager.AppSettings["EmailLogLocation"];
                }
                return result;
            }
        }
        /// <summary>
        /// Semicolon-separated addresses added to the Bcc of every message, but only while
        /// EnableEmailToBcc is on.
        /// </summary>
        string EmailToBcc
        {
            get
            {
                string result = null;
                if (ConfigurationManager.AppSettings.AllKeys.Where(x => x.Equals("EmailToBcc")).Count() > 0)
                {
                    result = ConfigurationManager.AppSettings["EmailToBcc"];
                }
                return result;
            }
        }
        public EmailEngine()
        {
            // Each setting replaces its field default only when the key exists, and numeric or
            // boolean settings only when they also parse.
            if (ConfigurationManager.AppSettings["SMTP_Host"] != null)
            {
                SMTP_Host = ConfigurationManager.AppSettings["SMTP_Host"];
            }
            if (ConfigurationManager.AppSettings["SMTP_Port"] != null)
            {
                var port = 0;
                // A non-numeric port such as "abc" fails TryParse, so SMTP_Port stays 25.
                if (int.TryParse(ConfigurationManager.AppSettings["SMTP_Port"], out port))
                {
                    SMTP_Port = port;
                }
            }

            if (ConfigurationManager.AppSettings["SMTP_UserName"] != null)
            {
                SMTP_UserName = ConfigurationManager.AppSettings["SMTP_UserName"];
            }

            if (ConfigurationManager.AppSettings["SMTP_Password"] != null)
            {
                SMTP_Password = ConfigurationManager.AppSettings["SMTP_Password"];
            }

            if (ConfigurationManager.AppSettings["SMTP_EnableSSL"] != null)
            {
                var enableSSL = false;
                if (bool.TryParse(ConfigurationManager.AppSettings["SMTP_EnableSSL"], out enableSSL))
                {
                    SMTP_EnableSSL = enableSSL;
                }
            }

            if (ConfigurationManager.AppSettings["GrabFailedCount"] != null)
            {
                var count = 0;
                if (int.TryParse(ConfigurationManager.AppSettings["GrabFailedCount"], out count))
                {
                    GrabFailedCount = count;
                }
            }

            if (ConfigurationManager.AppSettings["MaxGrabCount"] != null)
            {
                var count = 0;
                if (int.TryParse(ConfigurationManager.AppSettings["MaxGrabCount"], out count))
                {
                    MaxGrabCount = count;
                }
            }

            if (ConfigurationManager.AppSettings["SMTP_From"] != null)
            {
                SMTP_From = ConfigurationManager.AppSettings["SMTP_From"];
            }
        }

        public Response<bool> Send(EmailRequest request)
        {
            // Wraps the single request in a one-item list so both overloads share one path.
            return Send(new List<EmailRequest>() { request });
        }

        public Response<bool> Send(IEnumerable<EmailRequest> request)
        {
            Response<bool> response = new Response<bool>();
            var result = false;
            // Starts as Fail and becomes Success only after every item has been queued; an
            // exception turns it into Error and leaves Data false.
            response.Status = (int)Status.Fail;
            var log = new LogModel<object, object>();
            log.Input = request;
            log.Output = response;
            log.BeginLog();
            try
            {
                // Because & binds tighter than |, this clears SSL 3, TLS 1.0 and TLS 1.1 from the
                // process-wide setting and then adds TLS 1.2, which affects every connection the
                // process opens, not just SMTP.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Ssl3 & ~SecurityProtocolType.Tls & ~SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // Read once per call, so every item in this batch uses the same folder.
                var emailLogLocation = EmailLogLocation;
                foreach (var item in request)
                {
                    if (!string.IsNullOrWhiteSpace(emailLogLocation))
                    {
                        if (!Directory.Exists(emailLogLocation))
                        {
                            Directory.CreateDirectory(emailLogLocation);
                        }
                        // A GUID name gives each item its own file, written before the send
                        // starts, so a copy exists even when the send later fails.
                        string filename = Path.Combine(emailLogLocation, Guid.NewGuid().ToString() + ".txt");
                        var logEmail = new { Email = item, OnProcessTime = DateTime.UtcNow };
                        var jsonLog = JsonConvert.SerializeObject(logEmail);
                        System.IO.File.AppendAllText(filename, jsonLog);
                    }
                    // Errors inside this call are caught and logged there, so they never reach the
                    // catch below and the batch still reports Success; an exception from the file
                    // logging does end the loop, and earlier items stay queued.
                    SendAsyncSmtpEmail(item);
                }
                result = true;
                response.Data = result;
                response.Status = (int)Status.Success;
            }
            catch (Exception ex)
            {
                response.Status = (int)Status.Error;
                log.ExceptionLog(ex);
            }
            finally
            {
                log.EndLog();
                // With no message set, the status name is used, so Status.Success becomes
                // "Success".
                if (string.IsNullOrWhiteSpace(response.Message)) { response.Message = ((Status)response.Status).ToString(); }
            }
            return response;
        }

        void SendAsyncSmtpEmail(EmailRequest Email)
        {
            try
            {
                // Every message is marked as HTML, so a plain-text body is still sent as HTML.
                MailMessage MailMessage = new MailMessage(SMTP_From, Email.EmailTo, Email.Subject, Email.Body);
                MailMessage.IsBodyHtml = true;

                if (!string.IsNullOrWhiteSpace(Email.ReplyTo))
                {
                    // Each ';'-separated piece is added as it stands; a trailing or doubled ';'
                    // yields an empty piece, which MailAddressCollection.Add rejects, and the
                    // catch below then logs it and this message is not sent.
                    foreach (
                        var replyTo in Email.ReplyTo.Split(';'))
                    {
                        MailMessage.ReplyToList.Add(replyTo);
                    }
                }

                if (!string.IsNullOrWhiteSpace(Email.Cc))
                {
                    foreach (
                        var cc in Email.Cc.Split(';'))
                    {
                        MailMessage.CC.Add(cc);
                    }
                }
                if (!string.IsNullOrWhiteSpace(Email.Bcc))
                {
                    foreach (
                        var cc in Email.Bcc.Split(';'))
                    {
                        MailMessage.Bcc.Add(cc);
                    }
                }
                // Needs both the "1" switch and a non-blank list; these addresses are added after
                // any Bcc the request itself gave.
                if (EnableEmailToBcc && !string.IsNullOrWhiteSpace(EmailToBcc))
                {
                    foreach (var cc in EmailToBcc.Split(';'))
                    {
                        MailMessage.Bcc.Add(cc);
                    }
                }

                if (!string.IsNullOrWhiteSpace(defaultEmailToBcc))
                {
                    MailMessage.Bcc.Add(defaultEmailToBcc);
                }


                // A new client per message lets sends overlap, since one SmtpClient allows only
                // one pending SendAsync at a time.
                SmtpClient client = new SmtpClient();
                client.SendCompleted -= Client_SendComplete;
                // Handlers run in the order they were added, so any error is logged before the
                // message and client are disposed.
                client.SendCompleted += Client_SendComplete;
                // Once the send has completed, the message and the client are released.
                client.SendCompleted += (sender, e) => { MailMessage.Dispose(); client.Dispose(); };

                // Explicit credentials are used only when both user name and password are
                // non-blank; otherwise the process's default credentials are offered.
                if (!string.IsNullOrWhiteSpace(SMTP_UserName) && !string.IsNullOrWhiteSpace(SMTP_Password))
                {
                    client.UseDefaultCredentials = false;
                    client.Credentials = new System.Net.NetworkCredential(SMTP_UserName, SMTP_Password);
                }
                else
                {
                    client.UseDefaultCredentials = true;
                }

                client.EnableSsl = SMTP_EnableSSL;
                client.Port = SMTP_Port;
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.Host = SMTP_Host;
                // Returns before delivery; the request is passed as user state so
                // Client_SendComplete can get it back.
                client.SendAsync(MailMessage, Email);
            }
            catch (Exception ex)
            {
                logEngine.OnException(ex);
            }
        }

        /// <summary>
        /// Runs once per send when it finishes, whether it succeeded or failed.
        /// </summary>
        void Client_SendComplete(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                EmailRequest Email = (EmailRequest)e.UserState;
                if (e.Error != null)
                {
                    logEngine.OnException(e.Error);
                    // On failure the error is logged and its text overwrites the request body, so a
                    // caller still holding this request sees the error in place of its content.
                    Email.Body = e.Error.ToString();
                }
            }
            catch (Exception ex)
            {
                logEngine.OnException(ex);
            }
        }
    }
}
