/*
 * Shared static helpers for the transport agents. They stop and start the MSExchangeTransport
 * service, and they decide whether a mail item gets processed. BackupAndProcessMessage asks
 * GetProcessMode for a mode. The mode is None when the object cache holds the mail's key with
 * status Unknown, or when the item already carries the EstProcessing property; otherwise it is
 * EncryptSign plus Classify. A mode other than None goes to ESTClientCannel.ProcessMessage, and
 * the item is then tagged so that later passes skip it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Runtime.CompilerServices;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;
using Cysaren.Diagnostics;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Agent.Properties;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.IO;
using Cysaren.ServiceProcess;

namespace Cysaren.ExchangeServerToolbox.Agent
{
    public static class AngentsShared
    {
        public  const string cRemoteEndPoint = "RemoteEndPoint";
        /// <summary>
        /// Mail item property key: if it is present, GetProcessMode returns None, and
        /// BackupAndProcessMessage adds it after ProcessMessage succeeds.
        /// </summary>
        private const string cEstProcessingPropertyFlag = "EstProcessing";

        /// <summary>
        /// Runs once, before any member of the class is used, so the resolve handler and debug mode
        /// are set first.
        /// </summary>
        static AngentsShared()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ESTUtils.CurrentDomain_EstAssemblyResolve);
            ESTMailMessage.DebugMode = ESTCommonUtils.DebugMode;
        }

        internal static void StopMSExchangeTransportService()
        {
            Console.WriteLine(Resources.StopTransportService);
            try
            {
                Service.StopService("MSExchangeTransport");
            }
            catch (Exception)
            {
                Processes.Kill("edgetransport");
                Service.StopService("MSExchangeTransport");
            }
        }

        internal static void StartMSExchangeTransportService()
        {
            Console.WriteLine(Resources.StartTransportService);
            Service.StartService("MSExchangeTransport");
        }

        /// <summary>
        /// Synchronized static methods all lock on the type object, so the mode decision and the
        /// cache checks never overlap; the nested IsMailDuplicate call is allowed because the lock
        /// is reentrant.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static ProcessMode GetProcessMode(Exchange2007Message exchMsg)
        {
            ProcessMode retval = ProcessMode.None;
            if (!IsMailDuplicate(exchMsg.MailCacheData) && !exchMsg.MailItem.Properties.ContainsKey(cEstProcessingPropertyFlag))
            {
                try
                {
                    retval |= ProcessMode.EncryptSign;
                    retval |= ProcessMode.Classify;
                }
                finally
                {
                	ESTMailMessage.WriteSimpleEventLogEntry("Processmode: " + retval.ToString(), EventLogEntryType.Information, true);
                }
            }
            else
            {
                ESTMailMessage.WriteSimpleEventLogEntry("Mailprocessing skipped because this mail has previously been processed.", EventLogEntryType.Information, true);

            }
            return retval;
        }

        internal static void BackupAndProcessMessage (Exchange2007Message pMsg)
        {
            try
            {
                ESTMailMessage.WriteSimpleEventLogEntry("BackupAndProcessMessage: " + pMsg.Rfc822MsgSubject, EventLogEntryType.Information, true);
                ProcessMode processMode = GetProcessMode(pMsg);

                if (processMode != ProcessMode.None)
                {
                    ESTClientCannel.ProcessMessage(pMsg, processMode);
                    // Reached only when ProcessMessage returns normally, so a failed item stays
                    // untagged.
                    pMsg.MailItem.Properties.Add(cEstProcessingPropertyFlag, "Done");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; a thread id of 7 is written as 0007.
                ESTMailMessage.WriteSimpleEventLogEntry(String.Format(CultureInfo.CurrentCulture, "Error creating mail backup: {0}: \r\n{1}\r\nThreadID:{2}", pMsg.Rfc822MsgSubject, ex.ToString(), Thread.CurrentThread.ManagedThreadId.ToString("D4", CultureInfo.InvariantCulture)), EventLogEntryType.Error);
            }
        }

        
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void AddMailToCache(Exchange2007Message pMsg)
        {
            ObjectCache.AddItemToCache(pMsg.MailCacheData.Key, pMsg.MailCacheData);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static bool IsMailDuplicate(MailObjectCacheData pMsgCacheData)
        {
            MailObjectCacheData cacheData = ObjectCache.GetObject<MailObjectCacheData>(pMsgCacheData.Key);

            if (cacheData == null)
            {
                return false;
            }
            // A cached entry counts as a duplicate only while its status is Unknown; any other
            // status lets the mail be processed.
            return cacheData.MessageStatus == ExchangeMessageStatus.Unknown;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static bool IsMailDuplicate(Exchange2007Message pMsg)
        {
            return IsMailDuplicate(pMsg.MailCacheData);
        }
    }
}
