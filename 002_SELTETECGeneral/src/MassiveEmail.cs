/*
 * Sends one email per record of a data source, with the subject, body and recipient each taken
 * from that record. The two simpler overloads wrap their fixed strings in lambdas that ignore the
 * record and forward to the fully general overload, which does the sending.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante de email mediante SMTP
    /// </summary>
    public static class MassiveEmail
    {
        public static void SendEmail<O>(IEnumerable<O> pDataSource, string pSubject, string pBody, Func<O, string> pToGetter, bool pIsHTML = false, bool pCopyToLog = false)
        {
            SendEmail(pDataSource, (pRecord) => pSubject, (pRecord) => pBody, pToGetter, pIsHTML, pCopyToLog);
        }

        public static void SendEmail<O>(IEnumerable<O> pDataSource, string pSubject, Func<O, string> pBodyMaker, Func<O, string> pToGetter, bool pIsHTML = false, bool pCopyToLog = false)
        {
            SendEmail(pDataSource, (pRecord) => pSubject, pBodyMaker, pToGetter, pIsHTML, pCopyToLog);
        }

        public static void SendEmail<O>(IEnumerable<O> pDataSource, Func<O, string> pSubjectMaker, Func<O, string> pBodyMaker, Func<O, string> pToGetter, bool pIsHTML = false, bool pCopyToLog = false)
        {
            // Records are sent concurrently and in no set order, so the subject maker, body maker
            // and recipient getter may run on several threads at once. Each message goes to the
            // single address the getter returns.
            Parallel.ForEach(pDataSource, pRecord =>
            {
                EmailSender.Send(pSubjectMaker(pRecord), pBodyMaker(pRecord), pIsHTML, pCopyToLog, new string[] { pToGetter(pRecord) });
            });
        }
    }
}
