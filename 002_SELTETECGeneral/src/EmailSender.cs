using System;
using System.Net.Mail;


namespace SELTETEC.General
{
    /// <summary>
    /// A static class to send emails.
    /// </summary>
    public static class EmailSender
    {
        /// <summary>
        /// Sends an email to the specified list of recipients.
        /// </summary>
        /// <exception cref="SmtpException">
        /// SmtpException is the exception that is thrown when the email message 
        /// could not be sent to the SMTP (Simple Mail Transport Protocol) server 
        /// for delivery; or when the sender's account credentials are not accepted 
        /// by the SMTP host server. 
        /// </exception>
        /// <exception cref="SmtpFailedRecipientsException">
        /// SmtpFailedRecipientsException is the exception thrown when the email message 
        /// cannot be delivered to one or more of the recipients in an email.
        /// </exception>
        /// <param name="pstrSubject">The subject of the email</param>
        /// <param name="pstrBody">The content of the email</param>
        /// <param name="pblnIsHtml">Behaviour for defining if the body is html</param>
        /// <param name="pstrTo">The list of emails to which the message will be delivered</param>
        /// <returns>True if the email is send. Ohterwise False.</returns>
        public static bool Send(string pstrSubject, string pstrBody, bool pblnIsHtml, params string[] pstrTo)
        {
            // Sends without writing a success entry to the log.
            return EmailSender.Send(pstrSubject, pstrBody, pblnIsHtml, false, pstrTo);
        }

        /// <summary>
        /// Sends an email to the specified list of recipients, and if required tracks the true delivery to server as a log.
        /// </summary>
        /// <exception cref="SmtpException">
        /// SmtpException is the exception that is thrown when the email message 
        /// could not be sent to the SMTP (Simple Mail Transport Protocol) server 
        /// for delivery; or when the sender's account credentials are not accepted 
        /// by the SMTP host server. 
        /// </exception>
        /// <exception cref="SmtpFailedRecipientsException">
        /// SmtpFailedRecipientsException is the exception thrown when the email message 
        /// cannot be delivered to one or more of the recipients in an email.
        /// </exception>
        /// <param name="pstrSubject">The subject of the email</param>
        /// <param name="pstrBody">The content of the email</param>
        /// <param name="pblnIsHtml">Behaviour for defining if the body is html</param>
        /// <param name="pstrTo">The list of emails to which the message will be delivered</param>
        /// <param name="pCopyToLog"> True/False if the function should paste the resulting message to the defaults Log.</param>
        /// <returns>True if the email is send. Ohterwise False.</returns>
        public static bool Send(string pstrSubject, string pstrBody, bool pblnIsHtml, bool pCopyToLog, params string[] pstrTo)
        {
            MailMessage message = new MailMessage();

            // A recipient list for which IsEmpty() holds throws an exception instead of returning
            // false.
            if (pstrTo.IsEmpty())
            {
                throw new ArgumentException("Must not be empty", "pstrTo");
            }

            foreach (string email in pstrTo)
            {
                try
                {
                    // The first address that MailAddressCollection rejects is logged, with the
                    // address stored under Data["To"]. The method then returns false and nothing
                    // is sent.
                    message.To.Add(email);
                }
                catch (Exception oEx)
                {
                    oEx.Data.Add("To", email);

                    Log.Error(oEx);

                    return false;
                }
            }

            message.Subject = pstrSubject;
            message.Body = pstrBody;
            message.IsBodyHtml = pblnIsHtml;


            // Send failures never throw through this overload; they come back as false.
            return EmailSender.Send(message, pCopyToLog, false);
        }





        /// <summary>
        /// Sends a given Email Message-
        /// </summary>
        public static bool Send(MailMessage pMessage)
        {
            return EmailSender.Send(pMessage, false, false);
        }


        /// <summary>
        /// Sends a given Email Message-
        /// </summary>
        public static bool Send(MailMessage pMessage, bool pCopyToLog, bool pThrowException)
        {
            // The parameterless SmtpClient takes host, port and credentials from the application
            // configuration. Any error from here on, including a missing host, goes through the
            // catch block.
            SmtpClient smtp = new SmtpClient();

            try
            {
                // Hosts ending in ".gmail.com" get SSL turned on; other hosts keep the configured
                // EnableSsl setting.
                if (smtp.Host.ToLower().EndsWith(".gmail.com"))
                {
                    smtp.EnableSsl = true;
                }

                smtp.Send(pMessage);


                // The log entry is written only after Send succeeds, and it names only the first
                // recipient.
                if (pCopyToLog)
                {
                    Log.WriteStartHistory(String.Format("The email with subject: '{0}' to email {1} using host {2} (usessl={3} port={4}) was send",
                    pMessage.Subject, pMessage.To[0], smtp.Host, smtp.EnableSsl, smtp.Port));
                }

                return true;
            }
            catch (Exception ex)
            {
                if (pThrowException)
                {
                    throw ex;
                }
                

                // The failure entry records the subject, the first recipient, the host, SSL and
                // the port. The method then returns false.
                Log.Error(String.Format("The email with subject: '{0}' to email {1} using host {2} (usessl={3} port={4}) was not send",
                pMessage.Subject, pMessage.To[0], smtp.Host, smtp.EnableSsl, smtp.Port), ex);


                return false;
            }
        }



    }




}
