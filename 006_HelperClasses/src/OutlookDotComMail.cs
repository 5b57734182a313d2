namespace HelperClasses
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Mail;
    using System.DirectoryServices.AccountManagement;

    /// <summary>
    /// Defines the <see cref="OutlookDotComMail" />.
    /// </summary>
    public class OutlookDotComMail
    {
        /// <summary>
        /// Defines the _sender.
        /// </summary>
        private string _sender = "";

        /// <summary>
        /// Defines the _password.
        /// </summary>
        private string _password = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookDotComMail"/> class.
        /// </summary>
        /// <param name="sender">The sender<see cref="string"/>.</param>
        /// <param name="password">The password<see cref="string"/>.</param>
        public OutlookDotComMail(string sender, string password)
        {
            _sender = sender;
            _password = password;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookDotComMail"/> class.
        /// </summary>
        public OutlookDotComMail()
        {
        }

        /// <summary>
        /// The SendMail.
        /// </summary>
        /// <param name="recipient">The recipient<see cref="string"/>.</param>
        /// <param name="subject">The subject<see cref="string"/>.</param>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void SendMail(string recipient, string subject, string message)
        {
            SmtpClient client = new SmtpClient("smtp.live.com");

            // Both the sender and the body prefix come from the current domain user, so this
            // overload only works when the process runs under a directory account that has an
            // e-mail address.
            var mail = new MailMessage(UserPrincipal.Current.EmailAddress, recipient);

            mail.Subject = subject;
            mail.IsBodyHtml = true;   
            
            var usrEmailAddress = UserPrincipal.Current.EmailAddress;
            // A bare carriage return inside an HTML body doesn't render as a line break, so the
            // address and the message show on one line.
            mail.Body = usrEmailAddress + "\r" + message;

            // Port 587 with EnableSsl uses STARTTLS on the submission port.
            client.Port = 587;
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential("<outlook-username>", "<outlook-password>");
            client.EnableSsl = true;

            client.Send(mail);
        }

        /// <summary>
        /// The SendMail.
        /// </summary>
        /// <param name="sender">The sender<see cref="string"/>.</param>
        /// <param name="recipient">The recipient<see cref="string"/>.</param>
        /// <param name="subject">The subject<see cref="string"/>.</param>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void SendMail(string sender, string recipient, string subject, string message)
        {
            // No credentials are set here, and UseDefaultCredentials is false, so the send goes
            // out unauthenticated.
            SmtpClient client = new SmtpClient("smtp.live.com");

            var mail = new MailMessage(sender, recipient);

            mail.Subject = subject;
            mail.IsBodyHtml = true;

            mail.Body = message;

            client.Port = 587;
            client.UseDefaultCredentials = false;
            client.EnableSsl = true;

            client.Send(mail);
        }


        /// <summary>
        /// The SendMailFenveRia.
        /// </summary>
        /// <param name="recipient">The recipient<see cref="string"/>.</param>
        /// <param name="subject">The subject<see cref="string"/>.</param>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void SendMailFenveRia(string recipient, string subject, string message, System.Collections.Generic.List<string> attachmentFileNames = null)
        {
            // Any failure, including a missing attachment file, is passed on to the caller.
            try
            {
                using (SmtpClient client = new SmtpClient("mail.support.example"))
                using (var mail = new MailMessage("support@support.example", recipient))
                {

                mail.Subject = subject;
                mail.IsBodyHtml = false;

                mail.Body = message;

                client.Port = 703;
                client.EnableSsl = true;
                client.UseDefaultCredentials = false;
                client.Credentials = new NetworkCredential("<smtp-username>", "<smtp-password>");

                if(attachmentFileNames != null)
                {
                    // Each path is opened as a file when the attachment is created; the handles
                    // are released when the message is disposed.
                    attachmentFileNames.ForEach(x => mail.Attachments.Add(new Attachment(x)));
                }

                client.Send(mail);
                }
            }
            catch (Exception ex)
            {
                var str = ex.Message;
                throw;
            }
        }
    }
}
